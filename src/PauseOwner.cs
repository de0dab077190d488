/*
 * Keeps a single instance, set in Awake, that shows or hides the pause button object on request.
 */
using UnityEngine;

public class PauseOwner : MonoBehaviour {
    public static PauseOwner instance;

    public GameObject go_pause;

    private void Awake()
    {
        instance = this;
    }

    private void Start () {
	}

    public void ShowButton()
    {
        go_pause.SetActive(true);
    }

    public void HideButton()
    {
        go_pause.SetActive(false);
    }
}

/*
 * Shows the credit count on a text mesh and plays a rising or falling sound when the value
 * changes. A single instance is set in Awake, and Show and Hide toggle the panel.
 */
using UnityEngine;

public class Credits : MonoBehaviour {
    public static Credits instance;
    public GameObject go_credits;
    public tk2dTextMesh tm_credits;

    private int prevValue = 0;

    private void Awake()
    {
        instance = this;
    }
    
    private void Start () {
	
	}

    public void Show()
    {
        go_credits.SetActive(true);
    }

    public void Hide()
    {
        go_credits.SetActive(false);
    }

    public void UpdateValue(int credits)
    {
        tm_credits.text = credits.ToString();
        tm_credits.Commit();

        // Equal values stay silent, for example a first call with zero, since prevValue starts at
        // zero.
        if (prevValue != credits)
        {
            if (prevValue > credits)
                SoundController.instance.PlaySound(SoundsEnum.CreditDown);
            else
               SoundController.instance.PlaySound(SoundsEnum.CreditUp);
                
        }
        prevValue = credits;
    }
}

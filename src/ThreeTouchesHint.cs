/*
 * Shows a hint and fades its text and finger sprite to fully transparent over ten seconds of real
 * time, then destroys the hint object.
 */
using UnityEngine;
using System.Collections;

public class ThreeTouchesHint : MonoBehaviour
{
    public GameObject go_this;
    public GameObject go_content;
    public tk2dTextMesh tm_hint;
    public tk2dSprite fingers;

    // Use this for initialization
    void Start()
    {
    }

    public void ShowAndHide()
    {
        go_content.SetActive(true);
        Hide();
    }

    private void Hide()
    {
        // Stopping by name before starting means a repeated call restarts the fade instead of
        // running two fades at once.
        StopCoroutine("HideEn");
        StartCoroutine("HideEn");
    }

    IEnumerator HideEn()
    {
        float time = 10f;
        // Real time since startup is used, so the fade continues even when the game's time scale
        // is zero.
        float savedTime = Time.realtimeSinceStartup;

        float fromAlphaText = tm_hint.color.a;
        float toAlphaText = 0f;
        float fromAlphaSprite = fingers.color.a;
        float toAlphaSprite = 0f;

        while (Time.realtimeSinceStartup - savedTime < time)
        {
            // Progress runs from 0 to 1 over ten seconds; after 5 s each alpha is halfway between
            // its starting value and zero. The colour's RGB is forced to white.
            float progress = (Time.realtimeSinceStartup - savedTime) / time;
            tm_hint.color = new Color(1, 1, 1, Mathf.Lerp(fromAlphaText, toAlphaText, progress));
            fingers.color = new Color(1, 1, 1, Mathf.Lerp(fromAlphaSprite, toAlphaSprite, progress));
            yield return 0f;
        }

        // Zero alpha is set after the loop because the last loop step stops just short of progress
        // 1.
        tm_hint.color = new Color(1, 1, 1, toAlphaText);
        fingers.color = new Color(1, 1, 1, toAlphaSprite);

        Destroy(go_this);
    }
}

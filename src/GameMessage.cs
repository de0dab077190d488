/*
 * Shows a short message and hides it three seconds later. The message is either free text or one
 * of two presets. The single instance is set in Awake. Hide clears the text and turns off every
 * part, and both Show overloads call it first.
 */
using UnityEngine;
using System.Collections;

public class GameMessage : MonoBehaviour {
    public static GameMessage instance;
    public enum Messages { LowPower, LowCredits };

    public GameObject go_this;
    public GameObject go_text;
    public GameObject go_sprite;
    public tk2dTextMesh tm_text;
    public tk2dSprite spriteText;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {

    }

    public void Hide()
    {
        tm_text.text = string.Empty;
        tm_text.Commit();

        go_text.SetActive(false);
        go_sprite.SetActive(false);
        go_this.SetActive(false);
    }
    
    public void Show(string text)
    {
        Hide();
        go_this.SetActive(true);
        go_text.SetActive(true);

        tm_text.text = text;
        tm_text.Commit();

        // Stopping the running HideEn first restarts the three-second timer. So a message shown
        // two seconds after another still stays a full three seconds.
        this.StopCoroutine("HideEn");
        this.StartCoroutine("HideEn");

    }

    public void Show(Messages message)
    {
        Hide();

        switch (message)
        {
            case Messages.LowCredits:
                go_this.SetActive(true);
                go_sprite.SetActive(true);
                // LowCredits is drawn with a sprite rather than the text mesh, so only the sprite
                // object is switched on.
                spriteText.SetSprite("Credits low");
                break;
            case Messages.LowPower:
                go_this.SetActive(true);
                go_text.SetActive(true);
                tm_text.text = "LOW POWER";
                tm_text.Commit();
                break;
            default:
                Debug.LogWarning("Unknown message: " + message);
                break;
        }
        this.StopCoroutine("HideEn");
        this.StartCoroutine("HideEn");

    }

    private IEnumerator HideEn()
    {
        yield return new WaitForSeconds(3);
        Hide();
    }
}

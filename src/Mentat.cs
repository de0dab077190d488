/*
 * Plays a talking advisor screen: it reads the saved "Load Level" preference, picks the faction
 * that prefixes every eye and mouth sprite name, and in the Introduction scene starts the
 * faction's music and the mission briefing. DoSpeachEn fetches the lines from Speaches, has
 * MentatAnimationSeqences build a timed frame list, then steps through it, swapping sprites,
 * word-wrapping text and waiting each frame's duration. Update lets a key press or touch skip
 * ahead by moving the shared frame cursor and zeroing the shared duration field that the wait
 * reads. When the frames run out, control passes to EndGame, Donations or one of two button groups
 * whose handlers load scenes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class Mentat : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake, so it points to the most recently awakened Mentat.
    /// </summary>
    public static Mentat instance;

    public enum SpeachType { Mission, Completed, Failed, Advise, Support }

    public GameObject go_mentat;
    public tk2dCamera cam_camera;
    public GameObject go_ProceedAdviceButtons;
    public GameObject go_yesNoButtons;
    public tk2dSprite sp_eyes;
    public tk2dSprite sp_mouth;
    public tk2dTextMesh tm_text;

    /// <summary>
    /// Read by DoSpeachEn only after its one-second delay, so a second DoSpeach call during that
    /// delay changes which speech plays.
    /// </summary>
    private SpeachType speach;

    /// <summary>
    /// Sprite name prefix, e.g. "Atreides" + " " + "eyes 1" gives "Atreides eyes 1".
    /// </summary>
    private string currentMentatStr;

    /// <summary>
    /// Written by the coroutine for each frame and zeroed by Update, so input can end the current
    /// wait early.
    /// </summary>
    private float duration;

    void Awake()
    {
        System.GC.Collect();
        instance = this;
    }

    void Start()
    {
        // "NO LEVEL" is the sentinel for a missing preference and is checked again below.
        string level = PlayerPrefs.GetString("Load Level", "NO LEVEL");

        if (SceneManager.GetActiveScene().name == "Introduction")
        {
            switch (LevelParser.GetFraction(level))
            {
                case "Atreides":
                    {
                        MusicMainMenu.instance.PlayMusic(MusicMainMenu.MusicEnum.CyrilsCouncil);
                        break;
                    }
                case "Ordos":
                    {
                        MusicMainMenu.instance.PlayMusic(MusicMainMenu.MusicEnum.AmmonsAdvice);
                        break;
                    }
                case "Harkonnen":
                    {
                        MusicMainMenu.instance.PlayMusic(MusicMainMenu.MusicEnum.RadnorsScheme);
                        break;
                    }
                default:
                    {
                        Debug.LogWarning("[Mentat] Unknown fraction: " + LevelParser.GetFraction(level));
                        break;
                    }
            }
        }

        // Main Menu always uses the "Atreides" prefix; other scenes take it from the level name,
        // and the switch only logs unknown names while keeping the value.
        if (SceneManager.GetActiveScene().name != "Main Menu")
        {
            if (level != "NO LEVEL")
            {
                currentMentatStr = LevelParser.GetFraction(level);
                switch (currentMentatStr)
                {
                    case "Atreides":
                        {
                            break;
                        }
                    case "Ordos":
                        {
                            break;
                        }
                    case "Harkonnen":
                        {
                            break;
                        }
                    default:
                        {
                            Debug.LogWarning("[Mentat] Unknown mentat: " + currentMentatStr);
                            break;
                        }
                }
            }
            else
            {
                Debug.LogError("[Mentat] level = NO LEVEL");
            }
        }
        else
        {
            currentMentatStr = "Atreides";
        }

        // Only the Introduction scene starts a speech by itself; elsewhere DoSpeach must be
        // called.
        if (SceneManager.GetActiveScene().name == "Introduction")
        {
            DoSpeach(SpeachType.Mission);
        }

        
    }

	public void Show () {
        go_mentat.SetActive(true);
    }

    public void Hide() {
        go_mentat.SetActive(false);
    }

    /// <summary>
    /// Restarts by string name because Unity's StopCoroutine(string) only stops coroutines started
    /// with the string overload, so any speech in progress is cut off.
    /// </summary>
    public void DoSpeach(SpeachType speach)
    {
        this.speach = speach;

        StopCoroutine("DoSpeachEn");

        StartCoroutine("DoSpeachEn");
    }

    IEnumerator DoSpeachEn()
    {
        // Cleared before the one-second pause so the previous speech's text does not stay on
        // screen.
        tm_text.text = string.Empty;

        tm_text.Commit();

        yield return new WaitForSeconds(1);

        Debug.Log("Animation Start");

        // Support speeches are looked up under the fixed key "Support" rather than the level name.
        string level = speach == SpeachType.Support ? "Support" : PlayerPrefs.GetString("Load Level", "NO LEVEL");

        string[] speaches = Speaches.GetTextOfSpeach(speach, level);

        // Also resets the shared cursor, so GetNextFrame starts from the first frame.
        MentatAnimationSeqences.CreateAnimation(speaches);

        FrameInfo currentFrame;

        while ((currentFrame = MentatAnimationSeqences.GetNextFrame()) != null)
        {
            string eyes = currentFrame.eyes;
            string mouth = currentFrame.mouth;

            duration = currentFrame.duration;

            int textID = currentFrame.textID;

            sp_eyes.SetSprite(currentMentatStr + " " + eyes);
            sp_mouth.SetSprite(currentMentatStr + " " + mouth);

            // A textID of -1 marks frames that leave the current text unchanged.
            if (textID != -1)
            {
                string curText = Speaches.GetMessage(speach, level, textID);

                Bounds textSize = tm_text.GetEstimatedMeshBoundsForString(curText);
                float TextLength = textSize.size.magnitude;

                // Greedy word wrap when the estimated bounds' diagonal exceeds the screen width.
                // With words A B C, if adding C overflows, C is cut from the line, "A B \n" is
                // kept and C starts the next line; the last word appends whatever line remains.
                if (TextLength > cam_camera.ScreenExtents.width)
                {
                    string[] strWords = curText.Split(' ');
                    curText = string.Empty;
                    string curStr = string.Empty;

                    for (int i = 0; i < strWords.Length; i++)
                    {
                        curStr += strWords[i] + " ";

                        float text_length = tm_text.GetEstimatedMeshBoundsForString(curStr).size.magnitude;

                        if (text_length > cam_camera.ScreenExtents.width)
                        {
                            // LastIndexOf finds the copy of the word that was just appended, not
                            // an earlier occurrence.
                            curStr = curStr.Remove(curStr.LastIndexOf(strWords[i] + " "), (strWords[i] + " ").Length);
                            curText += curStr + "\n";

                            curStr = strWords[i] + " ";
                        }

                        if (i == strWords.Length - 1)
                        {
                            curText += curStr;
                        }
                    }
                }

                tm_text.text = curText;

                tm_text.Commit();
            }

            // A skip zeroes duration, which ends this wait on the next frame.
            for (float waitUntil = Time.time + duration; Time.time < waitUntil && duration > 0;) yield return null;
        }

        Debug.Log("Animation Stop");

        // With an EndGame present it waits 2 s and notifies it; otherwise Main Menu waits 1 s and
        // shows donations, and other scenes show buttons.
        if (EndGame.instance != null)
        {
            yield return new WaitForSeconds(2f);
            EndGame.instance.OnEndSpeach();
        }

        else
        {
            if (SceneManager.GetActiveScene().name == "Main Menu")
            {
                yield return new WaitForSeconds(1.0f);
                ShowDonations();
            }
            else
            {
                ShowButtons();
            }
        }
    }

    void ShowDonations()
    {
        Hide();
        Donations.instance.Show();
    }

    void ShowButtons()
    {
        // Introduction level names get yes/no buttons; every other level gets proceed/advice.
        if (PlayerPrefs.GetString("Load Level", "NO LEVEL").Contains("Introduction"))
        {
            go_yesNoButtons.SetActive(true);
        }
        else
        {
            go_ProceedAdviceButtons.SetActive(true);
        }
    }

    void OnProceedButton()
    {
        string levelName = PlayerPrefs.GetString("Load Level", "NO LEVEL");
        // Relies on the saved level name also being a scene name.
        SceneManager.LoadScene(levelName);
    }

    /// <summary>
    /// Hides the buttons and replays the advice speech; ShowButtons brings them back when it ends.
    /// </summary>
    void OnAdviceButton()
    {
        SoundMainMenu.instance.PlayPositiveSelect();
        go_ProceedAdviceButtons.SetActive(false);

        DoSpeach(SpeachType.Advise);
    }

    /// <summary>
    /// Reloading Introduction makes Start play the mission briefing for "Atreides Level 1".
    /// </summary>
    void OnYesButton()
    {
        SoundMainMenu.instance.PlayPositiveSelect();
        PlayerPrefs.SetString("Load Level", "Atreides Level 1");

        SceneManager.LoadScene("Introduction");
    }

    void OnNoButton()
    {
        SoundMainMenu.instance.PlayPositiveSelect();
        PlayerPrefs.SetString("Load Level", "NO LEVEL");

        SceneManager.LoadScene("Main Menu");
    }

    /// <summary>
    /// Escape and 3 are checked first, so those keys never also skip a phrase.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Time.timeScale is global and persists across scene loads, so it is restored before
            // leaving.
            Time.timeScale = 1;
            SceneManager.LoadScene("Main Menu");
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            PlayerPrefs.SetString("Load Level", "Atreides Level 3");
            SceneManager.LoadScene("Atreides Level 3");
        }
        else if (Input.anyKeyDown || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
        {
            // Jumps the shared sequence to the next phrase; zeroing duration ends the current
            // frame's wait.
            MentatAnimationSeqences.GoToNextFrase();

            duration = 0;
        }
    }
}

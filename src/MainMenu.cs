/*
 * Runs the main menu screen, where each of three buttons, pressed directly or through
 * PushButtonByIndex from Arrow, plays a sound, moves the cursor and then starts the game, opens
 * options or shows the support speech. The menu deactivates itself while options are open and
 * reactivates when the "On Options Closed Void" message arrives through Messenger. The saved "Load
 * Level" preference decides which scene a new game starts in, and a branch in Update gated by
 * isDebug can overwrite it and jump straight to a level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake; Arrow reaches PushButtonByIndex through it.
	/// </summary>
	public static MainMenu instance;
	public GameObject go_this;
	public GameObject go_buttons;
	public GameObject go_arrow;

	private bool isDebug;

	private void Awake()
	{
		instance = this;
		System.GC.Collect();
	}

	private void Start()
	{
		// These messages toggle go_this: the opened message hides the menu and the closed message
		// shows it again.
		Messenger.AddListener("On Options Opened Void", OnOptionsOpened);
		Messenger.AddListener("On Options Closed Void", OnOptionsClosed);

		if(isDebug)
		{
			Debug.LogWarning("[MainMenu] Debug on");
		}
	}

	public void OnOptionsOpened()
	{
		Close();
	}

	public void OnOptionsClosed()
	{
		Open();
	}

	public void Open()
	{
		go_this.SetActive(true);
	}

	public void Close()
	{
		go_this.SetActive(false);
	}

	public void ShowButtonsAndArrow()
	{
		go_buttons.SetActive(true);
		go_arrow.SetActive(true);
	}

	public void HideButtonsAndArrow()
	{
		go_buttons.SetActive(false);
		go_arrow.SetActive(false);
	}

	public void OnStartGameButton()
	{
		SoundMainMenu.instance.PlayPositiveSelect();
		Arrow.instance.MoveToPosition(0);
		// "NO LEVEL" is both the default and the value the debug Delete key writes back, so with
		// no saved level the player goes to house selection; any other saved string, e.g.
		// "Atreides Level 3" from a debug key, sends them to the Introduction scene.
		string check = PlayerPrefs.GetString("Load Level", "NO LEVEL");
		if(check == "NO LEVEL")
		{
			SceneManager.LoadScene("Select Your House");
		}
		else
		{
			SceneManager.LoadScene("Introduction");
		}
	}

	public void OnOptionsButton()
	{
		SoundMainMenu.instance.PlayPositiveSelect();
		// Index 1 matches the Options case in PushButtonByIndex, so pressing the button directly
		// leaves the cursor on the button that was used.
		Arrow.instance.MoveToPosition(1);
		Close();
		Options.instance.Open();
	}

	public void OnSupportButton()
	{
		SoundMainMenu.instance.PlayPositiveSelect();
		Arrow.instance.MoveToPosition(2);
		Close();
		Mentat.instance.Show();
		Mentat.instance.DoSpeach(Mentat.SpeachType.Support);
	}

	/// <summary>
	/// Cases 0, 1 and 2 must stay in step with Arrow's slots (maxIndex 3 by default) and the order
	/// of the on-screen buttons; any other index only logs an error.
	/// </summary>
	public void PushButtonByIndex(int index)
	{
		switch(index)
		{
			case 0:
			OnStartGameButton();
			break;
			case 1:
			OnOptionsButton();
			break;
			case 2:
			OnSupportButton();
			break;
			default:
			Debug.LogError("Unknown button index: " + index);
			break;
		}
	}

	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape quits from this screen in a built player; in the editor Application.Quit has
			// no effect.
			Application.Quit();
		}
		
		if(isDebug)
		{
			// Debug level selection
			if(Input.GetKeyDown(KeyCode.Delete) || Input.touchCount == 3) 
			{
				PlayerPrefs.SetString("Load Level", "NO LEVEL");
			}
			else if(Input.GetKeyDown(KeyCode.Alpha1)) 
			{		
				// Digits 1 to 9 save the matching level name and load that level scene directly,
				// without the introduction.
				PlayerPrefs.SetString("Load Level", "Atreides Level 1");
				SceneManager.LoadScene("Atreides Level 1"); 
			}
			else if(Input.GetKeyDown(KeyCode.Alpha2)) 
			{		
				PlayerPrefs.SetString("Load Level", "Atreides Level 2");
				SceneManager.LoadScene("Atreides Level 2"); 
			}
			else if(Input.GetKeyDown(KeyCode.Alpha3)) 
			{		
				PlayerPrefs.SetString("Load Level", "Atreides Level 3");
				SceneManager.LoadScene("Atreides Level 3"); 
			}
			else if(Input.GetKeyDown(KeyCode.Alpha4)) 
			{		
				PlayerPrefs.SetString("Load Level", "Atreides Level 4");
				SceneManager.LoadScene("Atreides Level 4"); 
			}
			else if(Input.GetKeyDown(KeyCode.Alpha5)) 
			{		
				PlayerPrefs.SetString("Load Level", "Atreides Level 5");
				SceneManager.LoadScene("Atreides Level 5"); 
			}
			else if(Input.GetKeyDown(KeyCode.Alpha6)) 
			{		
				PlayerPrefs.SetString("Load Level", "Atreides Level 6");
				SceneManager.LoadScene("Atreides Level 6"); 
			}
			else if(Input.GetKeyDown(KeyCode.Alpha7)) 
			{		
				PlayerPrefs.SetString("Load Level", "Atreides Level 7");
				SceneManager.LoadScene("Atreides Level 7"); 
			}
			else if(Input.GetKeyDown(KeyCode.Alpha8)) 
			{		
				PlayerPrefs.SetString("Load Level", "Atreides Level 8");
				SceneManager.LoadScene("Atreides Level 8"); 
			}
			else if(Input.GetKeyDown(KeyCode.Alpha9)) 
			{		
				PlayerPrefs.SetString("Load Level", "Atreides Level 9");
				SceneManager.LoadScene("Atreides Level 9"); 
			}

			// Debug intro
			if(Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha1)) 
			{
				PlayerPrefs.SetString("Load Level", "Atreides Level 1");
				SceneManager.LoadScene("Introduction"); 
			}
			else if(Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha2)) 
			{
				PlayerPrefs.SetString("Load Level", "Atreides Level 2");
				SceneManager.LoadScene("Introduction"); 
			}
			else if(Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha3)) 
			{
				PlayerPrefs.SetString("Load Level", "Atreides Level 3");
				SceneManager.LoadScene("Introduction"); 
			}
			else if(Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha4)) 
			{
				PlayerPrefs.SetString("Load Level", "Atreides Level 4");
				SceneManager.LoadScene("Introduction"); 
			}
			else if(Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha5)) 
			{
				PlayerPrefs.SetString("Load Level", "Atreides Level 5");
				SceneManager.LoadScene("Introduction"); 
			}
			else if(Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha6)) 
			{
				PlayerPrefs.SetString("Load Level", "Atreides Level 6");
				SceneManager.LoadScene("Introduction"); 
			}
			else if(Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha7)) 
			{
				PlayerPrefs.SetString("Load Level", "Atreides Level 7");
				SceneManager.LoadScene("Introduction"); 
			}
			else if(Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha8)) 
			{
				PlayerPrefs.SetString("Load Level", "Atreides Level 8");
				SceneManager.LoadScene("Introduction"); 
			}
			else if(Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha9)) 
			{
				PlayerPrefs.SetString("Load Level", "Atreides Level 9");
				SceneManager.LoadScene("Introduction"); 
			}               
		}
	}
}

/*
 * Runs the options window: Escape or Open/Close toggle it, and each change broadcasts an opened or
 * closed message. While the window is visible, it draws an IMGUI password field placed between two
 * marker transforms. OnOptionButtonClicked either checks the password through Cheats and then
 * loads a level, sets credits or clears fog, or, in a level scene only, returns to house selection
 * or reloads the scene. Scene loads pass their target mission through the "Load Level" PlayerPrefs
 * key.
 */
using UnityEngine;

public class Options : MonoBehaviour {
	
	public static Options instance;
	public tk2dCamera cam_camera;
	public GameObject go_this;
	
	public GameObject go_pickHouse;
	public GameObject go_restartMission;
	
	public tk2dTextMesh tm_pickHouse;
	public tk2dTextMesh tm_restartMission;
	
	public Transform tr_LeftUpField;
	public Transform tr_RightDownField;
	
	public Rect passwordRect;
	public string password = "";
	
	/// <summary>
	/// Set in Start from the scene name. Any scene other than the main menu counts as a level,
	/// which enables the house and restart options and opening with Escape.
	/// </summary>
	bool isLevelScene = false;
	
	void Awake()
	{
		instance = this;
	}
	
	void Start () 
	{
		string activeSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		
		if (activeSceneName == "Main Menu")
		{
			// Half-transparent text marks the two level-only options as unavailable in the main
			// menu.
			tm_pickHouse.color = new Color(1, 1, 1, 0.5f);
			tm_restartMission.color = new Color(1, 1, 1, 0.5f);
			
			isLevelScene = false;
		}
		else
		{
			tm_pickHouse.color = new Color(1, 1, 1, 1.0f);
			tm_restartMission.color = new Color(1, 1, 1, 1.0f);
			
			isLevelScene = true;
		}
	}
	
	public void Open()
	{
		SoundMainMenu.instance.PlayPositiveSelect();
		
		Messenger.Broadcast("On Options Opened Void");
		
		go_this.SetActive(true);
	}
	
	/// <summary>
	/// Passing false still broadcasts the close message but leaves the window visible; this is used
	/// just before a scene load.
	/// </summary>
	public void Close(bool isHideWindow = true)
	{
		SoundMainMenu.instance.PlayPositiveSelect();
		
		Messenger.Broadcast("On Options Closed Void");
		
		if (isHideWindow)
		{
			go_this.SetActive(false);
		}
	}
	
	void OnBackButton()
	{
		Close(true);
	}	
	
	public void OnOptionButtonClicked(OptionButtons option)
	{
		if (option == OptionButtons.EnterPassword)
		{
			Debug.Log("pass: " + password);
			
			// With an empty password, both strings stay empty and Cheats is only asked whether the
			// password is valid.
			string action = !string.IsNullOrEmpty(password) ? Cheats.GetAction(password) : string.Empty;
			string actionPostfix = !string.IsNullOrEmpty(password) ? Cheats.GetActionPostfix(action) : string.Empty;
			
			if (!Cheats.IsCheatOk(password)) 
			{
				SoundMainMenu.instance.PlayRandomInvalidSelect();
				return;	
			}
			
			if (action.Contains(Cheats.AddCreditsAction)) 
			{
				SoundMainMenu.instance.PlayRandomInvalidSelect();
			}
			
			// LEVEL
			if (action.Contains(Cheats.LoadLevelAction))
			{
				Close(false);
				
				string loadLevel = actionPostfix;
				PlayerPrefs.SetString("Load Level", loadLevel);
				UnityEngine.SceneManagement.SceneManager.LoadScene("Introduction");
			}
			
			// CREDITS
			else if (action.Contains(Cheats.AddCreditsAction))
			{
				// Works only inside a level with a Player. It sets, rather than adds to, the
				// credits of the controller named "Atreides 1". A non-numeric postfix makes
				// int.Parse throw.
				if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Main Menu") return;
				
				if (Player.instance == null) return;
				
				ICredits credits = World.world.GetCreditsController("Atreides 1");
				credits.SetCredits(int.Parse(actionPostfix));
			}
			
			// CLEAR WORLD
			else if (action.Contains(Cheats.ClearFogAction))
			{
				// Fog clearing likewise needs a level scene with a Player present.
				if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Main Menu") return;
				
				if (Player.instance == null) return;
				
				SoundMainMenu.instance.PlayRandomInvalidSelect();
				World.world.ClearFog();
			}
		}
		else if (option == OptionButtons.PickAnotherHouse && isLevelScene)
		{
			Close(false);
			
			// Overwrites any mission name left in the "Load Level" key before leaving the level.
			PlayerPrefs.SetString("Load Level", "NO LEVEL");
			UnityEngine.SceneManagement.SceneManager.LoadScene("Select Your House");
		}
		else if (option == OptionButtons.RestartMission && isLevelScene)
		{
			Close(false);
			
			string secneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
			
			// Reloading the active scene by its own name restarts the mission.
			UnityEngine.SceneManagement.SceneManager.LoadScene(secneName);
		}
	}
	
	void Update ()
	{
		// Escape closes an open window in any scene but opens it only in a level scene.
		if (Input.GetKeyDown(KeyCode.Escape) && go_this.activeSelf)
		{
			Close(true);
		}
		else if (Input.GetKeyDown(KeyCode.Escape) && !go_this.activeSelf && isLevelScene)
		{
			Open();
		}
	}
	
	void OnGUI()
	{
		if (go_this.activeSelf)
		{
			// LEFT UP
			Vector3 fieldPosition1 = cam_camera.ScreenCamera.WorldToScreenPoint(new Vector3(tr_LeftUpField.position.x, 
			                                                                         tr_LeftUpField.position.y, 
			                                                                         tr_LeftUpField.position.z));
		
			// RIGHT DOWN
			Vector3 fieldPosition2 = cam_camera.ScreenCamera.WorldToScreenPoint(new Vector3(tr_RightDownField.position.x, 
			                                                                         tr_RightDownField.position.y, 
			                                                                         tr_RightDownField.position.z));		
			
			// Size comes from two marker transforms turned into screen points. GUI space has y
			// pointing down while WorldToScreenPoint has y pointing up, so the rect's top edge is
			// the left-up point's y measured from the top of the screen.
			float width = Mathf.Abs(Mathf.Abs(fieldPosition1.x) - Mathf.Abs(fieldPosition2.x));
			float height = Mathf.Abs(Mathf.Abs(fieldPosition1.y) - Mathf.Abs(fieldPosition2.y));
			
			// Input is capped at 20 characters and upper-cased on each GUI event, so typed text is
			// stored in upper case.
			password = GUI.TextField(	new Rect(fieldPosition1.x, Screen.height - fieldPosition1.y, width, height), 
										password, 
										20).ToUpper();
		}
	}
}

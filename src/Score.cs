/*
 * ShowScore fills in the mission number and password text, then slides the text block to a target
 * position over two seconds of real time. After the slide, any key or a new touch loads a level
 * through the Introduction scene and the "Load Level" key: the next mission after a victory, or
 * the same one after a defeat. Past the final level it returns to the main menu instead.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// End-of-mission screen showing the mission number and the password for the next level (after a
/// defeat, for the same level, which the key then loads again).
/// </summary>
public class Score : MonoBehaviour {
	
	public GameObject go_text1;
	public GameObject go_text2;
	
	public Transform tr_text2;
	public Transform tr_textMoveTo;
	
	public tk2dTextMesh tm_missionNumber;
	public tk2dTextMesh tm_password;
	
	public bool isText1Uped;
	public bool isText2Uped;
	
	void Start () 
	{
	}
	
	public void ShowScore()
	{
		// Stopping first means a repeated call restarts the slide from the text's current position
		// instead of running two slides at once.
		StopCoroutine("Text2UpEn");
		StartCoroutine("Text2UpEn");
	}

	IEnumerator Text1UpEn()
	{
		go_text1.SetActive(true);
		
		float time = 2;
		float savedTime = Time.realtimeSinceStartup;
		Vector3 savedPosition = tr_text2.position;
		
		while (Time.realtimeSinceStartup < savedTime + time)
		{
			tr_text2.position = Vector3.Lerp(savedPosition, 
			                                 tr_textMoveTo.position, 
			                                 (Time.realtimeSinceStartup - savedTime) / time);
			
			yield return 0;
		}
		
		tr_text2.position = tr_textMoveTo.position;
		
		isText1Uped = true;
	}
	
	IEnumerator Text2UpEn()
	{
		go_text2.SetActive(true);
		
		string activeLevelName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		
		// MISSION NUMBER
		tm_missionNumber.text = Levels.GetLevelNumber(activeLevelName).ToString();
		tm_missionNumber.Commit();
		
		// PASSWORD
		string nextLevel = EndGame.instance.isVictory ? Levels.GetNextLevel(activeLevelName) : activeLevelName;
		// The last level has no next password and shows a closing message instead; the first has none.
		string password = nextLevel == Levels.ATREIDES_LEVEL_1 ? string.Empty : nextLevel != "End Game No Level" ? Cheats.GetLevelPassword(nextLevel) : "\nTHE END.\nTHANKS FOR PLAYING!";
		
		tm_password.text = password;
		tm_password.Commit();
		
		float time = 2;
		float savedTime = Time.realtimeSinceStartup;
		Vector3 savedPosition = tr_text2.position;
		
		// The lerp factor runs from 0 to 1 over 2 seconds, so after 1 second the text is halfway.
		// Real time keeps the slide moving even when the time scale is 0.
		while (Time.realtimeSinceStartup < savedTime + time)
		{
			tr_text2.position = Vector3.Lerp(savedPosition, 
			                                 tr_textMoveTo.position, 
			                                 (Time.realtimeSinceStartup - savedTime) / time);
			
			yield return 0;
		}
		
		// Snaps to the target, because the last frame's factor stays below 1.
		tr_text2.position = tr_textMoveTo.position;
		
		isText2Uped = true;
	}
	
	void Update () 
	{
	     if (Input.anyKeyDown || 
		     (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
		{
			// Input is ignored until the slide has finished.
			if (isText2Uped)
			{
				string currentLevelName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
				// This must match the choice made in Text2UpEn, so that the loaded level is the
				// one whose password was shown.
				string nextLevel = EndGame.instance.isVictory ? Levels.GetNextLevel(currentLevelName) : currentLevelName;
				
				if (nextLevel != "End Game No Level")
				{
					PlayerPrefs.SetString("Load Level", nextLevel);
					UnityEngine.SceneManagement.SceneManager.LoadScene("Introduction");
				}
				else
				{
					PlayerPrefs.SetString("Load Level", "NO LEVEL");
					UnityEngine.SceneManagement.SceneManager.LoadScene("Main Menu");
				}
			}
		}
	}
}

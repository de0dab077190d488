/*
 * Runs the end-of-mission sequence. PerformEnd starts the outcome music and a carryall fly-over.
 * The coroutine then stops sounds, resets the time scale and has the Mentat speak. OnEndSpeach
 * finally hides the in-game UI and shows the score screen. isVictory carries the outcome from
 * PerformEnd to the speech choice.
 */
using UnityEngine;
using System.Collections;

public class EndGame : MonoBehaviour
{
	public static EndGame instance;
	public GameObject go_mentat;
	public GameObject go_score;
	public GameObject go_flyingCarryalls;
	public Transform tr_flyingCarryalls;
	public Transform tr_flyTo;
	public bool isVictory = false;
	
	void Awake()
	{
		instance = this;
	}
	
	void Start()
	{
		
	}
	
	public void PerformEnd(bool isVictory)
	{
		this.isVictory = isVictory;
		//music
		go_flyingCarryalls.SetActive(true);
		MusicEnum music = isVictory ? MusicEnum.VictoryByTheHouseAtreides : MusicEnum.DefeatAndFinalCalamityFadesToBlackness;
		MusicController.instance.PLayLoop(music);
		PauseOwner.instance.HideButton();
		Messenger.Broadcast("On End Game Void");
		// Restarting by name means a second call replaces a running fly-over instead of running
		// two.
		StopCoroutine("PerformEndEn");
		StartCoroutine("PerformEndEn");
	}
	
	private IEnumerator PerformEndEn()
	{
		float time = 3;
		// Real time ignores Time.timeScale, so the 3-second flight finishes even if the game is
		// paused or sped up; at 1.5 s the carryalls are halfway to tr_flyTo.
		float savedTime = Time.realtimeSinceStartup;
		Vector3 startPosition = tr_flyingCarryalls.position;
		
		while(Time.realtimeSinceStartup < savedTime + time)
		{
			tr_flyingCarryalls.position = Vector3.Lerp(startPosition, tr_flyTo.position, (Time.realtimeSinceStartup - savedTime)/time);
			yield return 0;
		}
		tr_flyingCarryalls.position = tr_flyTo.position;
		SoundController.instance.Off();
		World.world.DeselectMapItems();
		Time.timeScale = 1;
		
		//do speaches
		Mentat.SpeachType speach = isVictory ? Mentat.SpeachType.Completed : Mentat.SpeachType.Failed;
		go_mentat.SetActive(true);
		go_mentat.GetComponent<Mentat>().DoSpeach(speach);
	}
	
	public void OnEndSpeach()
	{
		Debug.Log("[End Game] OnEndSpeach");
		World.world.Hide();
		PauseOwner.instance.HideButton();
		Information.instance.Hide();
		Credits.instance.Hide();
		
		go_mentat.SetActive(false);
		GameCamera.instance.cam_camera.ZoomFactor = 3.0f;
		go_score.SetActive(true);
		go_score.GetComponent<Score>().ShowScore();
	}

	void Update () 
	{
		//debug
		
		if (World.world.isDebug)
		{
			if(Input.GetKeyDown(KeyCode.X) || (Input.touchCount == 5 && Input.GetTouch(0).phase == TouchPhase.Began))
			{
				PerformEnd(true);
				// Returning keeps a frame with both X and Z pressed from also triggering a defeat.
				return;
			}
		}
		if (World.world.isDebug)
		{
			if(Input.GetKeyDown(KeyCode.Z) || (Input.touchCount == 6 && Input.GetTouch(0).phase == TouchPhase.Began))
			{
				PerformEnd(false);
			}
		}
	}
}

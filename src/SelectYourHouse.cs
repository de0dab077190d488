/*
 * Drives the house-selection screen. The cursor reports each slot it reaches, which shows a
 * coming-soon note for the other houses. Picking Atreides loads its introduction after 0.2
 * seconds. Escape or the back button returns to the main menu.
 */
using UnityEngine;
using System.Collections;

public class SelectYourHouse : MonoBehaviour {
	
	public static SelectYourHouse instance;
	
	public tk2dTextMesh message;
	
	public bool isPerformedDblClick;
	
	void Awake()
	{
		instance = this;
		
		// ### CALL GC!
		System.GC.Collect();
	}
	
	void Start () 
	{
	}
	
	void OnBackButton()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("Main Menu");
	}	
	
	IEnumerator WaitAndLoad(string house)
	{
		yield return new WaitForSeconds(0.2f);
		
		if (house == "Atreides")
		{
			// set load level
			PlayerPrefs.SetString("Load Level", "Atreides Introduction");
			
			// load first house
			UnityEngine.SceneManagement.SceneManager.LoadScene("Introduction");
		}
	}
	
	public void OnHouseButtonDuobleCliked(string house)
	{
		// The flag lets the pick happen once, so repeated picks during the delay start no second
		// load. Other houses are ignored.
		if (!isPerformedDblClick && house == "Atreides")
		{
			SoundMainMenu.instance.PlayPositiveSelect();
			isPerformedDblClick = true;
						
			StartCoroutine(WaitAndLoad(house));
		}
	}
	
	public void CursorMoved(string house)
	{
		message.text = house == "Ordos" || house == "Harkonnen" ? "Comming soon" : string.Empty;
		message.Commit();
	}
	
	void Update () 
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene("Main Menu");
		}
	}
}

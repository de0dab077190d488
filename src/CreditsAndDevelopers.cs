/*
 * Fades a credits panel in over the main menu and back out again. The credits and back button
 * handlers toggle the back button and call ShowCredits or HideCredits. Each of those first stops
 * all four fade coroutines, then starts one background fade and one text fade. The background hide
 * fade is the step that finally deactivates go_content and brings the main menu buttons back, so
 * the menu only returns once that 2-second fade completes.
 */
using UnityEngine;
using System.Collections;

public class CreditsAndDevelopers : MonoBehaviour
{
	public GameObject go_content;
	public GameObject go_backButton;
	public tk2dSprite backGround;
	public tk2dTextMesh[] tm_credits;
	void Start ()
	{
		// Every text fade coroutine reads tm_credits[0] as its start alpha, so the array needs at
		// least one entry; this check only logs and does not disable the component.
		if(tm_credits.Length == 0)
		{
			Debug.LogError("[CreditsAndDevelopers] tm_credits.Length = 0");
		}
	}
	
	private void OnBackButton()
	{
		SoundMainMenu.instance.PlayPositiveSelect();
		go_backButton.SetActive(false);
		HideCredits();
	}

	private void OnCreditsButton()
	{
		SoundMainMenu.instance.PlayPositiveSelect();
		go_backButton.SetActive(true);
		ShowCredits();
	}

	private void ShowCredits()
	{
		MainMenu.instance.HideButtonsAndArrow();
		go_content.SetActive (true);
		// The coroutines are started by name so these by-name stops can cancel them. Stopping both
		// directions lets a show interrupt a running hide, so the hide never later disables
		// go_content.
		StopCoroutine("ShowBackGroundEn");
		StopCoroutine("HideBackGroundEn");
		StopCoroutine("ShowTextEn");
		StopCoroutine("HideTextEn");
		StartCoroutine("ShowBackGroundEn");
		StartCoroutine("ShowTextEn");
	}

	private void HideCredits()
	{
		StopCoroutine("ShowBackGroundEn");
		StopCoroutine("HideBackGroundEn");
		StopCoroutine("ShowTextEn");
		StopCoroutine("HideTextEn");
		StartCoroutine("HideBackGroundEn");
		StartCoroutine("HideTextEn");
	}

	private IEnumerator ShowBackGroundEn()
	{
		float time = 2.0f;
		float savedTime = Time.timeSinceLevelLoad;
		// Starting from the current alpha keeps an interrupted fade continuous. For example, if a
		// hide is stopped at alpha 0.25, this fade runs from 0.25 to 0.5 over the full 2 seconds
		// instead of jumping.
		float fromAlpha = backGround.color.a;
		float toAlpha = 0.5f;
		
		while(Time.timeSinceLevelLoad - savedTime < time)
		{
			backGround.color = new Color(1.0f, 1.0f, 1.0f, Mathf.Lerp(fromAlpha, toAlpha, (Time.timeSinceLevelLoad - savedTime) / time));
			yield return 0;
		}
		backGround.color = new Color(1.0f, 1.0f, 1.0f, toAlpha);		
	}

	private IEnumerator HideBackGroundEn()
	{
		float time = 2.0f;
		float savedTime = Time.timeSinceLevelLoad;
		float fromAlpha = backGround.color.a;
		float toAlpha = 0f;
		
		while(Time.timeSinceLevelLoad - savedTime < time)
		{
			backGround.color = new Color(1.0f, 1.0f, 1.0f, Mathf.Lerp(fromAlpha, toAlpha, (Time.timeSinceLevelLoad - savedTime) / time));
			yield return 0;
		}
		backGround.color = new Color(1.0f, 1.0f, 1.0f, toAlpha);
		
		go_content.SetActive (false);
		MainMenu.instance.ShowButtonsAndArrow();	
	}

	private IEnumerator ShowTextEn()
	{
		float time = 1.0f;
		float savedTime = Time.timeSinceLevelLoad;
		float fromAlpha = tm_credits[0].color.a;
		float toAlpha = 1.0f;
		
		while(Time.timeSinceLevelLoad - savedTime < time)
		{
			for (int i = 0; i < tm_credits.Length; i++)
			{
				tm_credits[i].color = new Color(1.0f, 1.0f, 1.0f, Mathf.Lerp(fromAlpha, toAlpha, (Time.timeSinceLevelLoad - savedTime) / time));
				
			}
			yield return 0;
		}
		for (int i = 0; i < tm_credits.Length; i++)
		{
			tm_credits[i].color = new Color(1.0f, 1.0f, 1.0f, toAlpha);
		}		
	}
	
	private IEnumerator HideTextEn()
	{
		float time = 1.0f;
		float savedTime = Time.timeSinceLevelLoad;
		float fromAlpha = tm_credits[0].color.a;
		float toAlpha = 0f;
		
		while(Time.timeSinceLevelLoad - savedTime < time)
		{
			for (int i = 0; i < tm_credits.Length; i++)
			{
				tm_credits[i].color = new Color(1.0f, 1.0f, 1.0f, Mathf.Lerp(fromAlpha, toAlpha, (Time.timeSinceLevelLoad - savedTime) / time));
				
			}
			yield return 0;
		}
		for (int i = 0; i < tm_credits.Length; i++)
		{
			tm_credits[i].color = new Color(1.0f, 1.0f, 1.0f, toAlpha);
		}			
	}
}

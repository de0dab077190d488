/*
 * Handles a house-selection button. A click on another slot moves the shared cursor there. A
 * second click within 0.3 seconds on the slot where the cursor already rests chooses that house.
 */
using UnityEngine;

public class HouseButtonHandler : MonoBehaviour {
	
	public int position;
	float time;
	public string house = "Atreides";
	
	void Start () {
	}
	
	void OnButtonClicked()
	{
		int hcPosition = HouseCursor.instance.GetPosition();
		
		if (Time.realtimeSinceStartup - time <= 0.3f && !HouseCursor.instance.isMoving && hcPosition == position)
		{			// double click
			
			SelectYourHouse.instance.OnHouseButtonDuobleCliked(house);
		}
		else 
		if (hcPosition != position && !HouseCursor.instance.isMoving)
		{			
			SoundMainMenu.instance.PlayMenuSelect();
			HouseCursor.instance.MoveTo(position); 										// move cursor
		}
		
		time = Time.realtimeSinceStartup;
	}
}

/*
 * Turns presses on a build-menu button into store calls: a single press shows the building's
 * description, and a quick second press buys it.
 */
using UnityEngine;

public class BuildingButtonHandler : MonoBehaviour {
	
	public MainStore store;
	public string buildingName = "Concrete2x2";

	public int selectionCount;

	float time;

	void Start () {
	
		if (store == null)
		{
			Debug.LogWarning("store = null");
		}
	}
	
	void OnBuildingButton()
	{
		// Real time is used, so the 0.3-second double-press window doesn't depend on the game's
		// time scale.
		if (Time.realtimeSinceStartup - time <= 0.3f)
		{
			SoundController.instance.PlaySound(SoundsEnum.PositiveSelect);

			store.BuyItem(buildingName);
		}
		else
		{
            SoundController.instance.PlaySound(SoundsEnum.MenuSelect);
			store.ShowDescription(buildingName);
		}
		
		time = Time.realtimeSinceStartup;
	}
}

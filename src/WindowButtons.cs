/*
 * Keeps the store window's fix and stop buttons in step with the building MainStore controls,
 * switching each between its active sprite and a "2" variant, and sends clicks back to the store.
 * The current sprite name doubles as the enabled flag for clicks.
 */
using UnityEngine;

public class WindowButtons : MonoBehaviour {

	public MainStore store;
	public tk2dButton exitBtn;
	public tk2dButton fixBtn;
	public tk2dButton stopBtn;

	public tk2dSprite exitSprite;
	public tk2dSprite fixSprite;
	public tk2dSprite stopSprite;
	
	

	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// Refreshes as soon as the window is shown.
	/// </summary>
	private void OnEnable() {
		UpdateButtons();
	}

	// removes the fixing problems if armor is full
	public void UpdateButtons() {
		// The store must already hold a building, since both views of it are used below.
		IActionObject actionObject = store.GetBuilding() as IActionObject;
		IBuilding building = store.GetBuilding();
		// Full health is looked up by the type name from the tag, e.g. "WindTrap red 1" gives
		// "WindTrap".
		int maxHealth = ActionObjectInformation.GetHealth(TagParser.GetObjectName(actionObject.GetTag()));



		// if health is not full then enable fix button, else disable it
		if (actionObject.GetHealth() < maxHealth) {
			fixBtn.buttonDownSprite = "Fix";
			fixBtn.buttonUpSprite = "Fix";
			fixBtn.buttonPressedSprite = "Fix";
			fixSprite.SetSprite("Fix");
		} else {
			fixBtn.buttonDownSprite = "Fix 2";
			fixBtn.buttonUpSprite = "Fix 2";
			fixBtn.buttonPressedSprite = "Fix 2";
			fixSprite.SetSprite("Fix 2");
		}

		// update stop button
		if (building.IsDoingTask()) {
			stopBtn.buttonDownSprite = "Stop";
			stopBtn.buttonUpSprite = "Stop";
			stopBtn.buttonPressedSprite = "Stop";
			stopSprite.SetSprite("Stop");
		} else {
			stopBtn.buttonDownSprite = "Stop 2";
			stopBtn.buttonUpSprite = "Stop 2";
			stopBtn.buttonPressedSprite = "Stop 2";
			stopSprite.SetSprite("Stop 2");
		}
    }

	// calbacks for window buttons
	private void OnExitButton() {
		SoundController.instance.PlaySound(SoundsEnum.PositiveSelect);
		store.CloseStore();
	}

	private void OnFixButton() {
		// A greyed "Fix 2" sprite means the click is ignored.
		if (fixBtn.buttonDownSprite != "Fix 2") {
			SoundController.instance.PlaySound(SoundsEnum.PositiveSelect);
			store.FixBuilding();
			store.CloseStore();
		}
	}

	private void OnStopButton() {
		// Stop is honored only while the building is doing a task.
		if (stopBtn.buttonDownSprite != "Stop 2") {
			SoundController.instance.PlaySound(SoundsEnum.PositiveSelect);
			store.StopBuilding();
		}
	}

	// Update is called once per frame
	void Update () {
		// Refreshed every frame, so damage or a finished task shows while the window is open.
		UpdateButtons();
	}
}

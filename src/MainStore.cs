/*
 * Runs the in-game build store for one building at a time: opening pauses the game, fills a
 * three-wide grid of buttons with the items that building offers and the player has unlocked, and
 * shows a description panel. Buying, fixing or stopping forwards the order to the controlled
 * building and then closes the store, which resumes time. Building-in-progress state is shared
 * with WindowButtons and cleared by the building-placed message. A keyboard cursor moves over the
 * grid while the store is open.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainStore : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so other scripts can reach the store only after this object has woken.
	/// </summary>
	public static MainStore intstance;

	// stire objects
	public GameObject go_store;
	/// <summary>
	/// Matched to item names by GameObject name; a button named "Upgrade" is reused for upgrade
	/// offers.
	/// </summary>
	public GameObject[] go_itemButtons;
	public WindowButtons windowButtons;
	public tk2dSprite backGround;
	public tk2dSprite preView;

	public tk2dTextMesh tm_credits;
	public tk2dTextMesh tm_text;
	public tk2dTextMesh tm_price;
	/// <summary>
	/// Shows damage for units and energy for buildings.
	/// </summary>
	public tk2dTextMesh tm_energyOrDamage;
	public tk2dTextMesh tm_armor;

	public Transform tr_cursor;
	public Transform tr_cursorUpLeftClamp;
	public Transform tr_cursorDownRightClamp;
	public Transform tr_startBuildingButtons;

	// store data
	public int coursorPosition;
	public bool isUsingKeyboard = true;
	public bool isCreatingBuilding = false;
	public string creatingBuildingName;
	/// <summary>
	/// Set through SetBuilding, or defaulted to the player's center by CollectInformation.
	/// </summary>
	private IBuilding controlledBuilding;
	private const int STORE_WIDTH = 3;
	private const int STORE_HEIGHT = 5;
	private Vector3 startCursorPos;

	// ***************************** Private Methods ******************************

	private void Awake() {
		intstance = this;
	}

	void Start() {
		// Clears the creating state when a placed building is reported.
		Messenger.AddListener<string, Vector3>("On Building Placed String Vector3", OnBuildingPlaced);

		// Without keyboard control the cursor is hidden and Update never moves it.
		if (!isUsingKeyboard) {
			tr_cursor.gameObject.SetActive(false);
		}
	}

	// hides all item buttons on store window
	private void HideAllItemButtons() {
		for (int i = 0; i < go_itemButtons.Length; i++) {
			go_itemButtons[i].SetActive(false);
		}
	}

	// gets the buildings gameobject store reference by its name
	private GameObject GetItemButton(string name) {
		for (int i = 0; i < go_itemButtons.Length; i++) {
			if (go_itemButtons[i].name == name) {
				return go_itemButtons[i];
			}
		}
		Debug.Log("[MainStore] Building GO not found: " + name);
		return null;
	}

	// finds the controlled building and sets its items images to the store
	private bool CollectInformation() {
		// try find center if not dedicated building and not find dedicated city building
		if (controlledBuilding == null && World.world.IsActionObjectExists(Player.instance.center)) {
			// With no building chosen, the player's center becomes the controlled building if it
			// still exists.
			controlledBuilding = Player.instance.center;
		}
		// try find next related building if not find center
		else if (!World.world.IsActionObjectExists(controlledBuilding as IActionObject)) {
			// A chosen building that no longer exists makes OpenStore abort.
			return false;
		}

		// set players credits
		int credits = World.world.GetCreditsController(TagParser.GetFractionAndNumber((controlledBuilding as IActionObject).GetTag())).GetCredits();
		tm_credits.text = credits.ToString();
		tm_credits.Commit();

		// get names of all units and buildings that can be built from controlled building order
		List<string> unlockedItemsNames;
		List<string> wantedItemsNames;

		// if building is Center then show all buildings available from center
		if (controlledBuilding as Center != null) {
			unlockedItemsNames = Player.instance.unlockedBuildings;
			wantedItemsNames = Buildings.strongOrder;
		}
		// if not center then buildings that building can build
		else {
			unlockedItemsNames = Player.instance.unlockedUnits;
			wantedItemsNames = ActionObjectInformation.GetUnitsFor(controlledBuilding);
		}



		List<string> toBuyList = new List<string>();
		int row = 0;
		int column = 0;
		int position = 0;
		// Looping over the wanted list first keeps buttons in that list's order, filtered by what
		// is unlocked.
		for (int i = 0; i < wantedItemsNames.Count; i++) {
			for (int j = 0; j < unlockedItemsNames.Count; j++) {
				// if item in acceptable list than set the store button to that story
				if (unlockedItemsNames[j] == wantedItemsNames[i]) {

					GameObject button = GetItemButton(unlockedItemsNames[j]);

					// Fills the grid row by row: position 4 gives row 1, column 1, placed one unit
					// right and 0.76 down from the start marker.
					row = position / STORE_WIDTH;
					column = position % STORE_WIDTH;
					position++;

					Vector3 startPosition = tr_startBuildingButtons.position;
					toBuyList.Add(unlockedItemsNames[j]);
					button.transform.position = new Vector3(startPosition.x + column, startPosition.y - 0.76f * row, startPosition.z);
					button.SetActive(true);
				}
			}
		}

		// try to show upgrade button
		if (!Buildings.IsUnlockedAll(controlledBuilding, toBuyList)) {
			string nextBlockedItem = Buildings.GetNextBlockedItem(controlledBuilding, toBuyList);
			if (!string.IsNullOrEmpty(nextBlockedItem)) {
				GameObject buttonToUpgrade = GetItemButton("Upgrade");
				Vector3 startPosition = tr_startBuildingButtons.position;

				row = position / STORE_WIDTH;
				column = position % STORE_WIDTH;
				buttonToUpgrade.transform.position = new Vector3(startPosition.x + column, startPosition.y - 0.76f * row, startPosition.z);

				// The button carries "Upgrade <item>", which BuyItem and ShowDescription split on
				// the space to recover the item.
				buttonToUpgrade.GetComponent<BuildingButtonHandler>().buildingName = "Upgrade " + nextBlockedItem;
				buttonToUpgrade.SetActive(true);
			}
		}

		// show description of controlled building
		ShowDescription(TagParser.GetObjectName((controlledBuilding as IActionObject).GetTag()));
		return true;
	}

	// shows the information about current item
	public void ShowDescription(string item) {
		// verify name
		bool isUpgrade = false;
		// "Upgrade X" becomes X, and the upgrade price is half the item's price, e.g. 300 becomes
		// 150 by integer division.
		if (item.Contains("Upgrade")) {
			item = item.Split(' ')[1];
			isUpgrade = true;
		}
		// set image
		preView.SetSprite(ActionObjectInformation.GetBigIconName(item));
		// set text values
		bool isUnit = World.world.GetGameObject(item).GetComponent<IActionObject>().GetUnit() != null ? true : false;
		int price = isUpgrade ? ActionObjectInformation.GetPrice(item) / 2 : ActionObjectInformation.GetPrice(item);
		int energy = !isUnit ? ActionObjectInformation.GetEnergy(item) : 0;
		int damage = isUnit ? ActionObjectInformation.GetDamage(item) : 0;
		int armor = ActionObjectInformation.GetHealth(item);
		// final name editing
		item = item == "Concrete2x2" ? "Concrete" : item;
		item = item == "WallPoint" ? "Wall" : item;
		item = isUpgrade ? "Upgrade" : item;
		// show vales
		tm_text.text = item.ToUpper();
		tm_price.text = price.ToString();
		tm_energyOrDamage.text = isUnit ? damage.ToString() : energy.ToString();
		tm_armor.text = armor.ToString();
		tm_text.Commit();
		tm_price.Commit();
		tm_energyOrDamage.Commit();
		tm_armor.Commit();
	}

	// handler for messenger
	private void OnBuildingPlaced(string building, Vector3 position) {
		// Arguments are ignored; any placement ends the creating state and refreshes the window
		// buttons.
		isCreatingBuilding = false;
		creatingBuildingName = string.Empty;
		windowButtons.UpdateButtons();
	}


	// ***************************** Public Methods ******************************

	public void SetBuilding(IBuilding building) {
		controlledBuilding = building;
	}

	public IBuilding GetBuilding() {
		return controlledBuilding;
	}

	public void OpenStore() {
		// Time stops before collecting, and is restored only if collection fails.
		Time.timeScale = 0;
		if (CollectInformation()) {
			go_store.SetActive(true);
			Messenger.Broadcast("On Store Opened Void");
		} else  {
			Debug.Log("CollectInformation = false");
			Time.timeScale = 1;
		}
	}

	public void CloseStore() {
		// Resumes time and hides every item button, so the next opening rebuilds the grid from
		// scratch.
		Time.timeScale = 1.0f;
		HideAllItemButtons();
		go_store.SetActive(false);
		Messenger.Broadcast("On Store Closed Void");
	}

	// buys the item (IUnit or IBuilding)
	public void BuyItem(string item) {
		// For upgrades the cursor moves to the base item's button.
		GameObject button = GetItemButton(item.Contains("Upgrade") ? item.Split(' ')[1] : item);
		tr_cursor.position = button.transform.position;

		// Creating state is set and the buttons refreshed before the order, so the stop button
		// reflects the new task.
		isCreatingBuilding = true;
		creatingBuildingName = item;
		windowButtons.UpdateButtons();

		controlledBuilding.BuildItem(item, null);
		// Closing last restores time scale.
		CloseStore();
	}

	public void FixBuilding() {
		// The repair order goes to the controlled building before the store closes.
		controlledBuilding.Fix();
		CloseStore();
	}

	public void StopBuilding() {
		// Clears the creating state before telling the building to stop, then refreshes the window
		// buttons.
		isCreatingBuilding = false;
		creatingBuildingName = string.Empty;

		controlledBuilding.StopTask();
		windowButtons.UpdateButtons(); 
		CloseStore();
	}

	// ***************************** Unity Methods ******************************

	private void Update() {
		// open and close store with Q button
		if (Input.GetKeyDown(KeyCode.Q)) {
			// Q toggles the store open or shut.
			if (!go_store.activeSelf) {
				OpenStore();
			} else {
				CloseStore();
			}
		}
		// hardcode for mobile option of store 
		else if (Input.touchCount == 4 && Input.touches[0].phase == TouchPhase.Began) {
			// Four touches starting together toggle the store on touch devices.
			if (!go_store.activeSelf) {
				OpenStore();
			} else {
				CloseStore();
			}
		}

		// if store is open and keyboard enabled than process keyboard
		if (go_store.activeSelf && isUsingKeyboard) {

			// MOVE UP
			if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow)) {

				// Up and down move a whole row: the index by three and the cursor by 0.76, the row
				// spacing; the transform is clamped between the two corner markers.
				coursorPosition = Mathf.Clamp(coursorPosition - STORE_WIDTH, 0, STORE_WIDTH * STORE_HEIGHT);

				Vector3 newPosition = tr_cursor.position + Vector3.up * 0.76f;
				newPosition.x = Mathf.Clamp(newPosition.x, tr_cursorUpLeftClamp.position.x, tr_cursorDownRightClamp.position.x);
				newPosition.y = Mathf.Clamp(newPosition.y, tr_cursorDownRightClamp.position.y, tr_cursorUpLeftClamp.position.y);
				tr_cursor.position = newPosition;

				SoundController.instance.PlaySound(SoundsEnum.MenuSelect);
			}
			// MOVE DOWN
			else if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow)) {

				coursorPosition = Mathf.Clamp(coursorPosition + STORE_WIDTH, 0, STORE_WIDTH * STORE_HEIGHT);

				Vector3 newPosition = tr_cursor.position + Vector3.down * 0.76f;
				newPosition.x = Mathf.Clamp(newPosition.x, tr_cursorUpLeftClamp.position.x, tr_cursorDownRightClamp.position.x);
				newPosition.y = Mathf.Clamp(newPosition.y, tr_cursorDownRightClamp.position.y, tr_cursorUpLeftClamp.position.y);
				tr_cursor.position = newPosition;

				SoundController.instance.PlaySound(SoundsEnum.MenuSelect);
			}
			// MOVE RIGHT
			else if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow)) {

				// Left and right move one column: the index by one and the cursor by one unit, the
				// column spacing.
				coursorPosition = Mathf.Clamp(coursorPosition += 1, 0, STORE_WIDTH * STORE_HEIGHT);

				Vector3 newPosition = tr_cursor.position + Vector3.right;
				newPosition.x = Mathf.Clamp(newPosition.x, tr_cursorUpLeftClamp.position.x, tr_cursorDownRightClamp.position.x);
				newPosition.y = Mathf.Clamp(newPosition.y, tr_cursorDownRightClamp.position.y, tr_cursorUpLeftClamp.position.y);
				tr_cursor.position = newPosition;

				SoundController.instance.PlaySound(SoundsEnum.MenuSelect);
			}
			// MOVE LEFT
			else if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow)) {

				coursorPosition = Mathf.Clamp(coursorPosition -= 1, 0, STORE_WIDTH * STORE_HEIGHT);

				Vector3 newPosition = tr_cursor.position + Vector3.left;
				newPosition.x = Mathf.Clamp(newPosition.x, tr_cursorUpLeftClamp.position.x, tr_cursorDownRightClamp.position.x);
				newPosition.y = Mathf.Clamp(newPosition.y, tr_cursorDownRightClamp.position.y, tr_cursorUpLeftClamp.position.y);
				tr_cursor.position = newPosition;

				SoundController.instance.PlaySound(SoundsEnum.MenuSelect);
			}
			// BUY
			else if ((Input.GetKeyDown(KeyCode.Return)) || (Input.GetKeyDown(KeyCode.Space))|| (Input.GetKeyDown(KeyCode.E))) {
				SoundController.instance.PlaySound(SoundsEnum.PositiveSelect);
			}
		}
	}

	// for debug
	private void onGUI() {

	}
}

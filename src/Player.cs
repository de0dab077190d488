/*
 * Holds the local player's state: credits, building count, power and the unlocked and available
 * buildings and units. Awake registers the player with World. Start subscribes to Messenger
 * events, loads credits and availability from the level data, and starts coroutines that watch for
 * a credit-goal win on levels 1 and 2, low credits and low power. Creation and destruction events
 * for objects whose tag contains the player's name keep the building count and power in step.
 * Destroying the last counted building ends the game as a defeat.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Player : MonoBehaviour, ICredits {
	
	public static Player instance;
	
	public string name = "Atreides 1";
	public int credits;
	/// <summary>
	/// Starts at 1, and concrete slabs and wall points are never counted. A destroy that brings it
	/// to 0 or below triggers defeat.
	/// </summary>
	public int buildingCount = 1;
	
	/// <summary>
	/// totallPower sums only positive energy values, while currentPower sums all of them. For
	/// example, buildings with energy 100 and -30 give 100 and 70.
	/// </summary>
	public int totallPower;
	public int currentPower;
	public int unitCount;
	
	public World.FractionsEnum fraction;	
	public Center center;
	
	bool isDebug;
	
	public List<string> friends = new List<string>();
	public List<string> unlockedBuildings = new List<string>() { "Concrete2x2", "Windtrap" };
	public List<string> unlockedUnits = new List<string>();
		
	List<string> availableBuildings = new List<string>();
	List<string> availableUnits = new List<string>();
	
	// MONOBEHAVIOUR METHODS ----------------------------------------------------------------
	
	void Awake()
	{
		instance = this;
		
		if (center == null) Debug.LogError("[Player] Center is not assigned");
				
		// World.world must already exist at Awake, since registration happens here rather than in
		// Start.
		World.world.AddPlayer(this);
	}
	
	void Start()
	{
		Messenger.AddListener<string, Vector3>	("On Building Placed String Vector3", OnBuildingPlaced);
		
		Messenger.AddListener<IActionObject>	("On IAction Object Created", OnActionObjectCreated);
		Messenger.AddListener<IActionObject>	("On IAction Object Destroyed", OnActionObjectDestroy);
		
		BaseLevel level = LevelFactory.GetLevelInformation(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, false);
		
		availableBuildings.AddRange(level.GetPlayerAvailableBuildings());
		availableUnits.AddRange(level.GetPlayerAvailableUnits());
		
		unlockedUnits.AddRange(level.GetPlayerUnlockedUnits());
		
		// Levels 1 and 2 always take the level's credits, since they are won by reaching 1000 and
		// 2700 credits respectively.
		if (!level.GetTag().Contains("Level 1") && !level.GetTag().Contains("Level 2"))
		{
			credits = isDebug ? 1000000 : level.playerCredits;	
		}
		else
		{
			credits = level.playerCredits;
		}
		
		Credits.instance.UpdateValue(credits);		
		
		if (isDebug) Debug.LogWarning("[Player] Debug on");
		
		if (level.GetTag().Contains("Level 1") || 
			level.GetTag().Contains("Level 2")) StartCoroutine("CheckEndGameFor1And2LevelEn");
		
		StartCoroutine("CheckCreditsEn");
		StartCoroutine("CheckPowerEn");
	}
	
	// ICREDITS ------------------------------------------------------------------------------
	
	public int GetCredits()
	{
		return credits;
	}

	public void SetCredits(int value)
	{
		credits = value;
		
		Credits.instance.UpdateValue(credits);
	}
		
	// FRACTIONS -------------------------------------------------------------------------------
	
	void OnBuildingPlaced(string building, Vector3 position)
	{
		if (center != null)
		{
			center.CreateBuilding(building, position);
		}
		
		building = string.Empty;
	}
	
	public void AddUlockedUnit(string unit)
	{
		// Upgrades are rejected. A unit is added only once, and only if the level lists it as
		// available.
		if (unit.Contains("Upgrade"))
		{
			Debug.LogWarning("[AddUlockedItem] Item contains \"Upgrade\"");
			return;
		}
		
		if (!unlockedUnits.Contains(unit) && availableUnits.Contains(unit))
		{
			unlockedUnits.Add(unit);
		}
	}
	
	public void AddUnlockedBuilding(string building)
	{
		if(!Buildings.IsBuilding(building))
		{
			Debug.LogWarning("[AddUnlockedBuilding] not building: " + building);
			return;
		}
		
		// Duplicates and buildings the level doesn't make available are ignored.
		if (!unlockedBuildings.Contains(building) && availableBuildings.Contains(building))
		{
			unlockedBuildings.Add(building);
		}
	}
	
	public void AddCreditsFromSpice(int spice)
	{
	}
			
	void OnActionObjectDestroy(IActionObject aObject)
	{
		if (aObject.GetBuilding() != null)
		{
			if (aObject.GetTag().Contains(name))
			{
				bool isConcrete1x1 = aObject.GetTag().Contains("Concrete1x1");
				bool isConcrete2x2 = aObject.GetTag().Contains("Concrete2x2");
				
				bool isWallPoint = aObject.GetTag().Contains("WallPoint");
				
				if (!isConcrete1x1 && !isConcrete2x2 && !isWallPoint) buildingCount--;
				
				int energy = ActionObjectInformation.GetEnergy(TagParser.GetObjectName(aObject.GetTag()));
				// Mirrors OnActionObjectCreated: positive energy comes off the total, and the
				// signed value comes off current power.
				totallPower -= (energy > 0 ? energy : 0);
				currentPower -= energy;
				
				if (aObject.GetTag().Contains("Center"))
				{
					// Clearing the reference makes later placement messages create nothing.
					center = null;
				}
				
				if (buildingCount <= 0) EndGame.instance.PerformEnd(false);
			
			}
		}
	}
	
	void OnActionObjectCreated(IActionObject aObject)
	{
		if (aObject.GetBuilding() != null)
		{
			if (aObject.GetTag().Contains(name))
			{
				bool isConcrete1x1 = aObject.GetTag().Contains("Concrete1x1");
				bool isConcrete2x2 = aObject.GetTag().Contains("Concrete2x2");
				bool isWallPoint = aObject.GetTag().Contains("WallPoint");
				
				if (!isConcrete1x1 && !isConcrete2x2 && !isWallPoint) buildingCount++;
				
				int energy = ActionObjectInformation.GetEnergy(TagParser.GetObjectName(aObject.GetTag()));
				totallPower += (energy > 0 ? energy : 0);
				currentPower += energy;
			}
		}
	}
	
	// WAIT METHODS ---------------------------------------------------------------------
	
	IEnumerator CheckEndGameFor1And2LevelEn()
	{
		WaitForSeconds wait = new WaitForSeconds(2);
		
		string level = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		
		while (true)
		{
			// The scene name is read once. The check runs every 2 seconds, and the break makes the
			// win fire only once.
			if (level.Contains("Level 1") && credits >= 1000)
			{
				EndGame.instance.PerformEnd(true);
				break;
			}
			else if (level.Contains("Level 2") && credits >= 2700)
			{
				EndGame.instance.PerformEnd(true);
				break;
			}
			
			yield return wait;
		}
	}
	
	IEnumerator CheckCreditsEn()
	{
		WaitForSeconds wait = new WaitForSeconds(5);
		
		while (true)
		{
			yield return wait;
			
			// Warns every 5 seconds while credits are 0 or below.
			if (credits <= 0)
			{
				GameMessage.instance.Show(GameMessage.Messages.LowCredits);
			}	
		}
	}
	
	IEnumerator CheckPowerEn()
	{
		while (true)
		{
			// Every 20 seconds, if power is at or below zero and more than one building is
			// counted, each of the player's buildings takes 20 damage.
			yield return new WaitForSeconds(20);
			
			if (currentPower <= 0 && buildingCount > 1)
			{
				GameMessage.instance.Show(GameMessage.Messages.LowPower);
				
				List<IActionObject> buildings = World.world.GetPlayerBuildings(name, null);
				
				for (int i = 0; i < buildings.Count; i++ )
				{
					if (buildings[i] != null)
					{
						buildings[i].Damage(20, null);
					}
				}
			}
		}
	}
	
	void Update () 
	{
	
	}
}

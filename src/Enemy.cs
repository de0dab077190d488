using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Script attaches to Enemy GameObject.
/// Stores information about Enemy owns and AI Algorithm.
/// </summary>
public class Enemy : MonoBehaviour, IEnemy, ICredits
{
    /// <summary>
    /// Enemy name. Represents a unique key when we store enemy in a dictionary.
    /// </summary>
    public string name = "Ordos 1";

    /// <summary>
    /// Player name. Used to create a new unit when user creates a new one.
    /// Also used in AI algoritm - stores a name of an enemy wich units should be attacked by AI.
    /// </summary>
    public string playerName = "Atreides 1";

    /// <summary>
    /// Stores enemy credits. Positive credits can breed units and build new structures.
    /// Also used when we create an enemy on a game level.
    /// </summary>
    public int credits;

    /// <summary>
    /// Stores an amount of buildings an enemy owns.
    /// </summary>
    public int buildingCount;

    /// <summary>
    /// Stores an amount of units an enemy owns.
    /// </summary>
    public int unitCount;

    /// <summary>
    /// Used by AI to know: is it necessary to prepare forces for attack.
    /// </summary>
    public int unitsForAttack;

    /// <summary>
    /// Used by AI to know: is it necessary to breed new harversters when they are all were destroyed.
    /// </summary>
    public int extraHarversters;

    /// <summary>
    /// Stores string names of an enemy allis. If it stored "Atreides", it means, that enemy builds atreides units.
    /// </summary>
    public List<string> friends = new List<string> ();

    /// <summary>
    /// Stores stat enemy fractioin. For example, ordos, harkonens, atreides.
    /// </summary>
    public World.FractionsEnum fraction;

    /// <summary>
    /// Enemy buildings placed on the level in the editor.
    /// </summary>
    public GameObject[] go_buildings;

    /// <summary>
    /// Enemy units placed on the level in the editor.
    /// </summary>
    public GameObject[] go_units;

    /// <summary>
    /// Stores enemy units. Uses int id (unit id) as a key. More efficient and fast way to store units.
    /// </summary>
    private Dictionary<int, IActionObject> units = new Dictionary<int, IActionObject> ();

    /// <summary>
    /// Stores enemy buildings. Uses int id (building id) as a key. More efficient and fast way to store buildings.
    /// </summary>
    private Dictionary<int, IActionObject> buildings = new Dictionary<int, IActionObject> ();

    /// <summary>
    /// Stores destroyed bulildings. If cener and entire base destoryed (like in Level 4), 
    /// enemy will build it from avaible credits using extoryed buildings list.
    /// </summary>
    private List<DestroyedBuilding> destroyedBuildings = new List<DestroyedBuilding> ();

    /// <summary>
    /// Stores enemy base center. Used in AI and to created buildings.
    /// </summary>
    private Center center;

    /// <summary>
    /// Stores an enemy base source point. Needed in some cases when we must put a new structure near a base.
    /// </summary>
    private Point sourcePoint;

    /// <summary>
    /// Readonly string that stores AI mode: "Attacks". 
    /// If AI attacks, it ignores units that enemy youwn and concentrates all forces to attack the enemy.
    /// </summary>
    private string mode_attack = "Attacks";

    /// <summary>
    /// Readonly string that stores AI mode: "On". AI just simple builds new structures and breeds new units.
    /// </summary>
    private string mode_on = "On";

    /// <summary>
    /// Readonly string that stores AI mode: "Creates units". IN that mode AI creates attacking units.
    /// </summary>
    private string mode_creating = "Creating units";

    /// <summary>
    /// Passed once to AIData.GetPreoritizedUnitsList in Awake; changing it later does not refill
    /// unitsBuildPriority.
    /// </summary>
    public string[] avaibleUnits = {"Soldier", "Infantry", "Trooper", "Troopers",/*Start Vehicles*/"Trike" };

    /// <summary>
    /// Filled in Awake from avaibleUnits; starts empty so AddRange is the only source.
    /// </summary>
    public List<string> unitsBuildPriority = new List<string>();

    /// <summary>
    /// Reference to an object that contains concrete level information.
    /// </summary>
    private BaseLevel levelInformation;

    /// <summary>
    /// Wait time before AI starts.
    /// </summary>
    private float waitTimeAI;

    /// <summary>
    /// Class that contains AI Algorithm.
    /// </summary>
    private AI ai;

    /// <summary>
    /// Set by UpdateEnemyAI to mode_on while waiting and to mode_creating while ordering a wave.
    /// </summary>
    private string aiMode;

    /// <summary>
    /// When false, neither AI coroutine is started, so the enemy only reacts to create and destroy
    /// events.
    /// </summary>
    private bool isStartAI = true;

	void Awake()
	{
		// Registering in Awake puts this enemy in World before any Start runs, so other scripts'
		// Start can find it.
		unitsBuildPriority.AddRange (AIData.GetPreoritizedUnitsList (avaibleUnits));
		World.world.AddEnemy(this);
	}
	
    void Start()
    {
        Messenger.AddListener<IActionObject>(EventTypes.ON_IACTION_OBJECT_CREATED, OnActionObjectCreated);
        Messenger.AddListener<IActionObject>(EventTypes.ON_IACTION_OBJECT_DESTROYED, OnActionObjectDestroy);
        Messenger.AddListener(EventTypes.ON_END_GAME_VOID, OnEndGame);

        // All per-level tuning (attack size, harvesters, starting credits, AI delay) comes from
        // here, which overwrites the credits value set in the Inspector.
        BaseLevel bLevel = LevelFactory.GetLevelInformation(SceneManager.GetActiveScene().name, false);

        unitsForAttack = bLevel.amountOfUnitsToAttack;
        extraHarversters = bLevel.extraHarversters;
        credits = bLevel.enemyCredits;
        waitTimeAI = bLevel.waitTimeAI;
        levelInformation = bLevel;

        string level = SceneManager.GetActiveScene().name;

        // Contains matches any scene whose name includes "Level 1", for example "Level 10", so
        // those scenes also skip these warnings and the AI start below.
        if (go_buildings.Length == 0 && !level.Contains("Level 1"))
        {
            Debug.LogWarning("Enemy has 0 buildings");
        }

        // Initialize buildings
        for (int i = 0; i < go_buildings.Length; i++)
        {
            IActionObject building = go_buildings[i].GetComponent<IActionObject>();

            if (building != null)
            {
                // Dictionary.Add throws on a duplicate ID; the catch logs it and keeps going, so
                // the later buildings are still registered and this one is still checked for
                // Center.
                try
                {
                    buildings.Add(building.GetID(), building);
                }
                catch
                {
                    Debug.Log("ERROR! " + building.GetTag() + " ID: " + building.GetID());
                }

                // Center is found by tag substring; if several match, the last one in go_buildings
                // wins, and sourcePoint comes from that one.
                if (building.GetTag().Contains("Center"))
                {
                    center = building as Center;

                    sourcePoint = building.GetPosition();
                }

            }
            else
            {
                Debug.LogError("Null Pointer in go_buildings at: " + i);
            }

        }

        if(center == null && !level.Contains("Level 1"))
        {
            Debug.LogError ("Center = null!");
        }

        // Must exist before the coroutines start, because both AttackPlayerEn overloads call ai.
        ai = new AI(this);

        // Update count and start AI
        UpdateCounts();

        // Started by string name so that StopCoroutine with the same string in OnEndGame and
        // Update can stop them; Unity only stops string-started coroutines that way.
        if (isStartAI && !level.Contains("Level 1"))
        {
            StartCoroutine("UpdateEnemyAI");
            StartCoroutine("CheckBuildings");
        }
        else if(!level.Contains("Level 1"))
        {
            Debug.LogWarning("AI disabled");
        }
    }

    /// <summary>
    /// Return enenmy name
    /// </summary>
    /// <returns>String name</returns>
    public string GetTag()
    {
        return name;
    }

    public int GetCredits()
    {
        return credits;
    }

    public void SetCredits(int value)
    {
        credits = value;
    }

    public Point GetSourcePoint()
    {
        return sourcePoint;
    }

    /// <summary>
    /// Adds building to the enemy, stores it as the center (if it is one) and update counts.
    /// </summary>
    /// <param name="value"></param>
    public void AddBuilding(IActionObject value)
    {
        // Throws if this ID is already registered, for example by OnActionObjectCreated.
        buildings.Add(value.GetID(), value);

        // Replaces center but leaves sourcePoint at the position found in Start.
        if (value.GetTag().Contains("Center"))
        {
            center = value as Center;
        }

        UpdateCounts();
    }

    /// <summary>
    /// Builds a new unit from building.
    /// </summary>
    /// <param name="building">Building prefab ([Player Name] [Building Name])</param>
    /// <param name="unit">Unit prefab ([Player Name] [Unit Name])</param>
    /// <param name="count">Count of units.</param>
    private void BuildUnit(string building, string unit, int count)
    {
        // Tags are matched by substring, so every building whose tag contains the given text
        // qualifies.
        List<IBuilding> temp = new List<IBuilding>();

        foreach (KeyValuePair<int, IActionObject> b in buildings)
        {
            if(b.Value.GetTag().Contains(building))
            {
                temp.Add(b.Value.GetBuilding());
            }
        }

        // Orders go out only when there are at least count matching buildings, one item per
        // building in dictionary order; otherwise nothing is built.
        if (count <= temp.Count)
        {
            for(int i = 0; i < count; i++)
            {
                temp[i].BuildItem(unit, friends.ToArray());
            }
        }        
    }

    private List<IBuilding> GetBuildingsByName(string building)
    {
        List<IBuilding> temp = new List<IBuilding>();

        foreach (KeyValuePair<int, IActionObject> b in buildings)
        {
            if (b.Value.GetTag().Contains(building))
            {
                temp.Add(b.Value.GetBuilding());
            }
        }

        return temp;
    }

    /// <summary>
    /// Builds structure at the specific position.
    /// </summary>
    /// <param name="building">Building prefab ([Player Name] [Building Name])</param>
    /// <param name="position">Specific position</param>
    private void BuildBuilding(string building, Vector3 position)
    {
        // With no center, the request is dropped without notice.
        if(center != null)
        {
            center.CreateBuilding(building, position);
        }
    }

    /// <summary>
    /// Handler OnObjectDestroyed Event. 
    /// Checks an object first: if it building - remove if from list with buildings, get credits for the destruction, check if enemy has buildings.
    /// If no more buildings -> player won.
    /// </summary>
    private void OnActionObjectDestroy(IActionObject aObject)
    {
        // GetBuilding() being non-null is what separates buildings from units here.
        if(aObject.GetBuilding() != null)
        {
            // The event fires for every owner; the name and key checks ignore other players'
            // objects and repeated events for one already removed.
            if (aObject.GetTag().Contains(name) && buildings.ContainsKey(aObject.GetID()))
            {
                buildings.Remove(aObject.GetID());

                // Recorded by name and position so CheckBuildings can rebuild it at the same spot.
                destroyedBuildings.Add(new DestroyedBuilding(TagParser.GetObjectName(aObject.GetTag()), aObject.GetPositionVector2()));

                // Half the price is refunded with integer division, so a price of 125 gives back
                // 62.
                credits += ActionObjectInformation.GetPrice(TagParser.GetObjectName(aObject.GetTag())) / 2;

                if (aObject.GetTag().Contains("Center"))
                {
                    center = null;
                }

                // Losing the last building ends the game at once, even if units remain.
                if (buildings.Count <= 0)
                {
                    EndGame.instance.PerformEnd(true);
                }
            }
        }
        else
        {
            if (aObject.GetTag().Contains(name) && units.ContainsKey(aObject.GetID()))
            {
                units.Remove(aObject.GetID());
            }
        }
        // Counts are refreshed for every event, including those for other players' objects.
        UpdateCounts();
    }

    /// <summary>
    /// Handler OnObjectCreated Event. 
    /// Checks an object first: name (Player + Unit/Building), and add it to the list. If it is building - checks if destroyed list contains this building and delete it from it.
    /// Also counts if object hasn't units like: trooper or Harv: in this case it don't adds them to the list - in other cases - it adds given unit to the list.
    /// Starts when the unit is a unit of this enemy and attacks.
    /// Updates count.
    /// </summary>
    private void OnActionObjectCreated(IActionObject aObject)
    {
        if(aObject.GetBuilding() != null)
        {
            if (aObject.GetTag().Contains(name))
            {
                // Throws if the same ID was already added, for example through AddBuilding.
                buildings.Add(aObject.GetID(), aObject);

                DestroyedBuilding entry = new DestroyedBuilding(TagParser.GetObjectName(aObject.GetTag()), aObject.GetPositionVector2());

                // Matching uses DestroyedBuilding equality on name and position; removing the
                // entry stops CheckBuildings from rebuilding a structure that already exists.
                if (destroyedBuildings.Contains(entry))
                {
                    Debug.Log("[Enemy] Destroyed Building removed from list");
                    destroyedBuildings.Remove(entry);
                }
            }
        }
        else
        {
            if (aObject.GetTag().Contains(name))
            {
                // Troopers and harvesters are kept out of units, so units.Count counts only
                // vehicles; UpdateEnemyAI orders a new wave whenever that count is zero.
                bool isTrooper = aObject.GetTag().Contains("Soldier") || aObject.GetTag().Contains("Infantry") || 
                    aObject.GetTag().Contains("Trooper") || aObject.GetTag().Contains("Troopers") ? true : false;

                bool isHarv = aObject.GetTag().Contains("Harverster") ? true : false;

                if (!isHarv && !isTrooper)
                {
                    units.Add(aObject.GetID(), aObject);
                }

                // Every new non-harvester, trooper or vehicle, is also sent on its own attack.
                if (!isHarv)
                {
                    StartCoroutine(AttackPlayerEn(playerName, aObject));
                }
            }
        }        
        UpdateCounts();
    }

    /// <summary>
    /// Handler OnEndGame event. Stops all algorithms and does not start anymore.
    /// </summary>
    private void OnEndGame()
    {
        StopCoroutine("UpdateEnemyAI");
        StopCoroutine("CheckBuildings");
    }

    /// <summary>
    /// Re-count units and buildings.
    /// </summary>
    private void UpdateCounts()
    {
        UpdateBuildingCount();
        UpdateUnitCount();
    }

    /// <summary>
    /// Re-count buildings.
    /// </summary>
    private void UpdateBuildingCount()
    {
        buildingCount = buildings.Count;
    }

    /// <summary>
    /// Re-count units.
    /// </summary>
    private void UpdateUnitCount()
    {
        unitCount = units.Count;
    }

    // AI Stuff
    /// <summary>
    /// Coroutine that starts when enenmy creates a new unit.
    /// AI algorithm that finds the most important enemy buildings according to each enemy AI algorithm (priorities) and sends units to attack. 
    /// Units such as troopers also can attck a base from different sides.
    /// </summary>
    /// <param name="playerUnderAttack">String name of an enemy to attact.</param>
    /// <param name="unit">IActionObject unit.</param>
    private IEnumerator AttackPlayerEn(string playerUnderAttack, IActionObject unit)
    {
        if(unit == null)
        {
            yield break;
        }

        // The attack order is issued two seconds after creation, not immediately.
        yield return new WaitForSeconds(2f);

        List<IActionObject> priorityBuildings = ai.GetPriorityBuildings(playerUnderAttack);
        // After sorting, index 0 is the main target and index 1 the alternate.
        priorityBuildings = ai.SortPriorityBuildings(priorityBuildings);

        if (priorityBuildings.Count == 0)
        {
            // With no player buildings left, the main AI loop is stopped and this unit gets no
            // order.
            StopCoroutine("UpdateEnemyAI");
            // Buildings does not exists
            yield break;
        }


        List<Point> attackPoints = new List<Point>();

        for (int i = 0; i < priorityBuildings.Count; i++)
        {
            attackPoints.Add(priorityBuildings[i].GetPosition());
        }

        // With two or more targets, the unit goes to the first with 80% chance and otherwise to
        // the second; the rest are ignored.
        if (attackPoints.Count >= 2)
        {
            if (Random.value <= 0.8f)
            {
                // Map rows grow downward, so world y is the negated row; OnMapClickAt uses the
                // same convention.
                Vector2 goTo = new Vector2(attackPoints[0].column, -attackPoints[0].row);

                unit.GetMoveable().Go(goTo, PathFindMode.Normal, false);
            }
            else
            {
                Vector2 goTo = new Vector2(attackPoints[1].column, -attackPoints[1].row);

                unit.GetMoveable().Go(goTo, PathFindMode.Normal, false);

            }

        }
        else
        {
            Vector2 goTo = new Vector2(attackPoints[0].column, -attackPoints[0].row);

            unit.GetMoveable().Go(goTo, PathFindMode.Normal, false);
        }
    }

    /// <summary>
    /// Coroutine that starts when enenmy needs to send attack units (as it owns an amount of them).
    /// AI algorithm that finds the most important enemy buildings according to each enemy AI algorithm (priorities) and sends units to attack. 
    /// Units such as troopers also can attck a base from different sides.
    /// </summary>
    /// <param name="playerUnderAttack">String name of an enemy to attact.</param>
    /// <param name="units">Dictionary with units.</param>
    private IEnumerator AttackPlayerEn(string playerUnderAttack, Dictionary<int, IActionObject> units)
    {
        // An empty dictionary is only logged; the loops below then issue no orders.
        if (units.Count == 0)
        {
            Debug.LogWarning("[AI]: units.Count = 0");
        }

        // Parse all units to an array
        IActionObject[] unitsArray = new IActionObject[units.Count];
        // Copied to an array so units added or removed during the waits below do not break
        // iteration.
        units.Values.CopyTo(unitsArray, 0);

        List<IActionObject> priorityBuildings = ai.GetPriorityBuildings(playerUnderAttack);
        priorityBuildings = ai.SortPriorityBuildings(priorityBuildings);

        if (priorityBuildings.Count == 0)
        {
            StopCoroutine("UpdateEnemyAI");
            // Buildings does not exists
            yield break;
        }

        List<Point> attackPoints = new List<Point>();

        for(int i = 0; i < priorityBuildings.Count; i++)
        {
            attackPoints.Add(priorityBuildings[i].GetPosition());
        }

        // All units will be sent to 1-2 attack points - it depends on how much points we have
        if (attackPoints.Count >= 2)
        {
            // The cast truncates: 7 units give 5 to the first point and 2 to the second, while a
            // single unit gives 0 and goes to the second point.
            int percents80 = (int)(unitsArray.Length * 0.8f);
            // If attacks:
            // 80% will for the 1st point
            // 20% will go for the 2st

            Vector2 goTo = new Vector2(attackPoints[0].column, -attackPoints[0].row);
            for(int i = 0; i < percents80; i++)
            {
                unitsArray[i].GetMoveable().Go(goTo, PathFindMode.Normal, false);

                // Orders are staggered by pausing one second after every third unit.
                if((i+1) % 3 == 0)
                {
                    yield return new WaitForSeconds(1f);
                }

            }

            goTo = new Vector2(attackPoints[1].column, -attackPoints[1].row);
            for(int i = percents80; i < unitsArray.Length; i++)
            {
                unitsArray[i].GetMoveable().Go(goTo, PathFindMode.Normal, false);

                if ((i + 1) % 3 == 0)
                {
                    yield return new WaitForSeconds(1f);
                }
            }
            
        }
        else if (attackPoints.Count == 1)
        {
            Vector2 goTo = new Vector2(attackPoints[0].column, -attackPoints[0].row);
            for (int i = 0; i < unitsArray.Length; i++)
            {
                unitsArray[i].GetMoveable().Go(goTo, PathFindMode.Normal, false);

                if ((i + 1) % 3 == 0)
                {
                    yield return new WaitForSeconds(1f);
                }
            }
        }
    }

    /// <summary>
    /// Coroutine that method checks enemy buildings health and complete destroyed buildings if there are 
    /// credits.
    /// </summary>
    /// <returns></returns>
    private IEnumerator CheckBuildings()
    {
        // One cached WaitForSeconds is reused; the loop waits at the start and at the end, so
        // passes are 20 seconds apart.
        WaitForSeconds waitTime = new WaitForSeconds(10f);

        int fixCount = 0;

        while (true)
        {
            yield return waitTime;

            // Snapshot, because the buildings dictionary can change while this coroutine is
            // suspended.
            IActionObject[] buildingsArray = new IActionObject[buildings.Count];

            buildings.Values.CopyTo(buildingsArray, 0);

            for (int i = 0; i < buildingsArray.Length; i++)
            {
                int health100 = ActionObjectInformation.GetHealth(TagParser.GetObjectName(buildingsArray[i].GetTag()));

                // Estimated repair cost is 45% of missing health: max 1000 and current 600 give
                // 180. It is only compared with credits and is not deducted here.
                int fixCredits = (int)((health100 - buildingsArray[i].GetHealth()) * Buildings.FIXING_PERSENT);

                if (buildingsArray[i].GetHealth() < health100 && !buildingsArray[i].GetBuilding().IsDoingTask() && credits > fixCredits)
                {
                    buildingsArray[i].GetBuilding().Fix();

                    // The condition holds after any repair, so at most one building is repaired
                    // per pass.
                    if (++fixCount >= 1)
                    {
                        fixCount = 0;
                        break;
                    }
                }
            }

            // At most one random lost building is rebuilt per pass, and only while a center
            // exists.
            if(destroyedBuildings.Count > 0 && center != null)
            {
                DestroyedBuilding randomBuilding = destroyedBuildings[Random.Range(0, destroyedBuildings.Count)];

                Vector3 position = new Vector3(randomBuilding.position.x, randomBuilding.position.y, SpriteDepths.BUILDINGS);

                int price = ActionObjectInformation.GetPrice(randomBuilding.building);

                // Credits must strictly exceed the price; the entry is removed only when the order
                // is actually placed, otherwise it is retried on a later pass.
                if(!center.IsDoingTask() && credits > price)
                {
                    center.SetCreatingBuildingPosition(position);
                    center.BuildItem(randomBuilding.building, null);

                    destroyedBuildings.Remove(randomBuilding);
                }
            }

            yield return waitTime;
        }
        

    }

    private IEnumerator UpdateEnemyAI()
    {
        aiMode = mode_on;
        // Initial grace period from the level; the debug restart in Update sets it to zero.
        yield return new WaitForSeconds(waitTimeAI);

        Debug.Log("AI on");

        while (true)
        {
            // A new wave is ordered only when no tracked vehicles remain.
            if(units.Count == 0)
            {
                aiMode = mode_creating;

                // First create a list of units that we want to breed: we make it according to credits, factoires and AI Type

                List<string> attackingUnits = EnemyUnitOrderMaker.GetOrderForAttack (levelInformation, credits, levelInformation.GetEnemyVehicles (), levelInformation.GetEnemyTroopers());

                List<IBuilding> vehicles = GetBuildingsByName ("Vehicle");
                List<IBuilding> barracks = GetBuildingsByName ("Barracks");

                // Barracks come first, matching the order from GetOrderForAttack, which lists
                // troopers before vehicles.
                List<IBuilding> allBuildings = new List<IBuilding>();
                allBuildings.AddRange (barracks);
                allBuildings.AddRange (vehicles);

                List<float> creatingTimes = new List<float>();

                // Each pass gives the head of the queue to every idle building that can build it,
                // then waits for the slowest item ordered plus 3 seconds. If nothing was ordered,
                // Mathf.Max of an empty array is 0 and the wait is 3 seconds.
                while(attackingUnits.Count > 0 && (vehicles.Count > 0 || barracks.Count > 0))
                {
                    for (int i = 0; i < allBuildings.Count && attackingUnits.Count > 0; i++) 
                    {
                        if (allBuildings[i].CanBuild (attackingUnits[0]) && !allBuildings[i].IsDoingTask()) 
                        {
							allBuildings[i].BuildItem(attackingUnits[0], null);

							creatingTimes.Add (EnemyUnitOrderMaker.GetCreatingTimeForUnit (attackingUnits [0]));

							if(attackingUnits.Count > 0)
							{
								attackingUnits.RemoveAt(0);
							}
                        }
                    }

                    float waitTime = Mathf.Max(creatingTimes.ToArray()) + 3f;
                    creatingTimes.Clear();

                    yield return new WaitForSeconds(waitTime);

                    // Factories lost meanwhile leave the lists, and units no factory left can build
                    // leave the queue, so the wave ends and the next one can come.
                    vehicles = GetBuildingsByName ("Vehicle");
                    barracks = GetBuildingsByName ("Barracks");
                    allBuildings = new List<IBuilding>(barracks);
                    allBuildings.AddRange (vehicles);
                    attackingUnits.RemoveAll (unit => !allBuildings.Exists (building => building.CanBuild (unit)));
                }

                Debug.Log("EXIT");
            }

            aiMode = mode_on;
            
            // Polls less often when out of credits: 18 seconds instead of 10.
            if(credits <= 0)
            {
                yield return new WaitForSeconds(18f);
            }
            else
            {
                yield return new WaitForSeconds(10f);
            }
        }
    }

    private void Update()
    {
        // Debug only: skips the initial AI delay by restarting the loop.
        if(Input.GetKeyDown(KeyCode.Space) && World.world.isDebug)
        {
            Debug.Log("waitTimeAI = 0f");
            waitTimeAI = 0f;

            StopCoroutine("UpdateEnemyAI");
            StartCoroutine("UpdateEnemyAI");
        }
    }

    private void onGUI()
    {
        GUILayout.Label("AI Mode: " + aiMode);
    }
}

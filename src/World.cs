/*
 * Holds the game's single grid world. On Awake it turns the active scene's level byte map into a
 * Height by Width array of MapItem cells, and when fog is on it creates one fog sprite per cell.
 * Other code registers players, enemies, spice fields and action objects by ID, then places and
 * removes them on the grid through SetObjectIDToMap, which keeps each cell's passability in step
 * with what stands on it. Grid cells are addressed as (row, column), while world positions use x =
 * column and y = -row, so the mouse and selection handlers negate y before indexing. Selection
 * state drives move orders, building entry and sounds, and Update handles keyboard and mouse
 * shortcuts, including debug level loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// Expected once per scene: Awake stores the instance in the static world field, so an instance
/// that wakes later replaces the reference.
/// </summary>
public class World : MonoBehaviour
{
    #region Fraction
    /// <summary>
    /// Numeric values are explicit, so casting an int in 0..5 yields one of these names; any other
    /// cast value falls through GetFractionStr to its warning.
    /// </summary>
    public enum FractionsEnum
    {
        None = 0,
        Atreides = 1,
        Harkonnen = 2,
        Ordos = 3,
        Emperor = 4,
        Worm = 5
    }

    public static class Fractions
    {
        public const string ATREIDES = "Atreides";
        public const string HARKONNEN = "Harkonnen";
        public const string ORDOS = "Ordos";
        public const string EMPEROR = "Emperor";
        public const string WORM = "Worm";
        public const string NONE = "None";

        /// <summary>
        /// Maps each enum value to its string constant through a chain of comparisons. A value
        /// outside the six defined members logs a warning and returns null, so callers that
        /// concatenate or compare the result must allow for null.
        /// </summary>
        public static string GetFractionStr(FractionsEnum fraction)
        {
            if (fraction == FractionsEnum.Atreides)
                return Fractions.ATREIDES;
            else if (fraction == FractionsEnum.Harkonnen)
                return Fractions.HARKONNEN;
            else if (fraction == FractionsEnum.Ordos)
                return Fractions.ORDOS;
            else if (fraction == FractionsEnum.Emperor)
                return Fractions.EMPEROR;
            else if (fraction == FractionsEnum.Worm)
                return Fractions.WORM;
            else if (fraction == FractionsEnum.None)
                return Fractions.NONE;

            Debug.LogWarning("Unknown fraction: " + fraction);
            return null;
        }
    }
    #endregion

    #region Dimenstions
    public enum Dimensions
    {
        _1x1_,
        _2x2_,
        _3x3_,
        _3x2_
    }
    #endregion

    #region Directions2D
    /// <summary>
    /// Stop is the only member with no entry in Directions2D.Array, whose eight vectors follow the
    /// first eight members in the same order.
    /// </summary>
    public enum Directions2DEnum {
        Up, Down, Right, Left, UpRight, DownRight, DownLeft, UpLeft, Stop
    }

    public class  Directions2D
    {
        public static readonly Vector2 UP = Vector2.up;
        public static readonly Vector2 DOWN = Vector2.down;
        public static readonly Vector2 RIGHT = Vector2.right;
        public static readonly Vector2 LEFT = Vector2.left;

        /// <summary>
        /// Diagonals are not normalised: both components are ±1, which matches the output of
        /// MakeVector2OneOne, so they work as dictionary keys.
        /// </summary>
        public static readonly Vector2 UP_RIGHT = Vector2.one;
        public static readonly Vector2 DOWN_RIGHT = new Vector2(1, -1);
        public static readonly Vector2 DOWN_LEFT = -	Vector2.one;
        public static readonly Vector2 UP_LEFT = new Vector2(-1, 1);

        public static readonly Vector2 STOP = Vector2.zero;

        /// <summary>
        /// Array follows the enum's declaration order, while arrayOrdered lists the same eight
        /// vectors clockwise, starting from UP.
        /// </summary>
        public static readonly Vector2[] Array = new Vector2[] { UP, DOWN, RIGHT, LEFT, UP_RIGHT, DOWN_RIGHT, DOWN_LEFT, UP_LEFT};
        public static readonly List<Vector2> arrayOrdered = new List<Vector2>() { UP, UP_RIGHT, RIGHT, DOWN_RIGHT, DOWN, DOWN_LEFT, LEFT, UP_LEFT };
        /// <summary>
        /// Each map sends a direction to its 45-degree neighbour, and following either map eight
        /// times returns to the start. STOP is not a key, so a lookup with a zero vector throws.
        /// </summary>
        public static readonly Dictionary<Vector2, Vector2> clockWise = new Dictionary<Vector2, Vector2>() { { UP, UP_RIGHT }, { UP_RIGHT, RIGHT }, { RIGHT, DOWN_RIGHT },
                                                                                                            { DOWN_RIGHT, DOWN }, { DOWN, DOWN_LEFT }, { DOWN_LEFT, LEFT }, { LEFT, UP_LEFT }, {UP_LEFT, UP}};
        public static readonly Dictionary<Vector2, Vector2> antiClockWise = new Dictionary<Vector2, Vector2>() { { UP, UP_LEFT }, { UP_LEFT, LEFT }, { LEFT, DOWN_LEFT },
                                                                                                                 { DOWN_LEFT, DOWN }, { DOWN, DOWN_RIGHT }, { DOWN_RIGHT, RIGHT }, { RIGHT, UP_RIGHT }, {UP_RIGHT, UP}};

        /// <summary>
        /// Returns the directions to pass through when turning from one heading to another, and
        /// reports which way the turn goes.
        /// </summary>
        public static List<Vector2> GetDirectionsFromTo(Vector2 fromRotate, Vector2 toRotate, out bool isClockWise)
        {
            // Both ends are snapped to components in {-1, 0, 1} so they match the dictionary keys
            // exactly. Both must snap to a non-zero vector, or the walks below hit a missing key.
            var from = MakeVector2OneOne(fromRotate);
            var to = MakeVector2OneOne(toRotate);

            // Same heading: returns a one-item list holding the target and reports clockwise.
            if (from == to)
            {
                Debug.Log("from == to: " + from);
                isClockWise = true;
                return new List<Vector2>() { to };
            }


            var _clockWise = new List<Vector2>();
            var _antiClockWise = new List<Vector2>();

            var current = from;

            // Walks the ring one step at a time until the target is reached, recording each
            // visited direction, the target included.
            while (current != to)
            {
                current = clockWise[current];
                _clockWise.Add(current);
            }

            current = from;
            while (current != to)
            {
                current = antiClockWise[current];
                _antiClockWise.Add(current);
            }

            // The first step is dropped whenever a walk took more than one step; a single-step
            // walk keeps its only entry, the target. Example UP to RIGHT: clockwise records
            // UP_RIGHT and RIGHT, which becomes [RIGHT]; anticlockwise records six steps, which
            // become five, so clockwise wins.
            if (_clockWise.Count > 1)
                _clockWise.RemoveAt(0);

            if (_antiClockWise.Count > 1)
                _antiClockWise.RemoveAt(0);

            // A strictly shorter list wins for clockwise. On a tie, such as UP to DOWN where both
            // lists end with three entries, the anticlockwise list is returned and isClockWise is
            // false.
            if (_clockWise.Count < _antiClockWise.Count)
            {
                isClockWise = true;
                return _clockWise;
            }

            isClockWise = false;
            return _antiClockWise;
        }

        /// <summary>
        /// Rounds each component, then replaces any non-zero component with its sign. Example:
        /// (0.6, -2.3) rounds to (1, -2) and returns (1, -1). Mathf.Round sends .5 to the even
        /// integer, so 0.5 becomes 0 and that axis is dropped.
        /// </summary>
        public static Vector2 MakeVector2OneOne(Vector2 vector)
        {
            // Set changes only this local copy, since Vector2 is a struct passed by value.
            vector.Set(Mathf.Round(vector.x), Mathf.Round(vector.y));

            // Only values above 1 are reported; large negative components pass silently and are
            // still reduced to -1 below.
            if(vector.x > 1 || vector.y > 1)
                Debug.LogError("X or Y value > 1  " + vector.x + ", " + vector.y);

            // For a non-zero x this expression evaluates to 1, and the next line gives it the sign
            // of x. Zero is handled separately because Mathf.Sign(0) returns 1.
            float x = vector.x == 0 ? 0 : 1 - vector.x + vector.x;
            x *= Mathf.Sign(vector.x);
            float y = vector.y == 0 ? 0 : 1 - vector.y + vector.y;
            y *= Mathf.Sign(vector.y);
            return new Vector2(x, y);
        }
    }
    #endregion

    public enum GroundItemEnum {
        None, // sand without spice
        Rock,
        Desert, // sand with spice
        Dune, //GREY
        HillUp,   //RED
        HillDown, //ORANGE
        HillTop, //YELLOW

        Spice, //BROWN
        Building, //VIOLET
        Unit
    };

    /// <summary>
    /// Per-cell state of the grid. Because it is a struct held in a 2-D array, code updates fields
    /// in place through map[i, j].field; copying an element to a local and changing the local would
    /// not touch the grid.
    /// </summary>
    public struct MapItem
    {
        public bool isPassable;
        public bool isPassableForWorm;
        public bool isPassableForSoldier;
        /// <summary>
        /// objectID, concreteID and busyID use -1 for empty. objectID is the key into actionObjects
        /// for whatever building or unit occupies the cell.
        /// </summary>
        public int objectID;
        public int concreteID;
        public int busyID;

        public MapItem(bool isPassable, bool isPassableForWorm, bool isPassableForSoldier, int objectID, int concreteID = -1)
        {
            this.isPassable = isPassable;
            this.isPassableForWorm = isPassableForWorm;
            this.isPassableForSoldier = isPassableForSoldier;
            this.objectID = objectID;
            this.concreteID = concreteID;
            // busyID always starts at -1 and is changed only through SetBusyIDOnMap.
            this.busyID = -1;
        }
    }

    public const string PLAYER_NAME = "Atreides";
    public const float HALF_UNIT = 1 / 2f;
    public const float DESTROY_AFTER = 1f; //sec
    public const int BUSY_ID = 999999999;

    /// <summary>
    /// Set in Awake. Other scripts reach the grid through this static reference, so it is null
    /// before the first Awake runs.
    /// </summary>
    public static World world;
    public GameObject go_world;
    public GameObject go_groundItem, go_warFogSprite;
    public Transform tr_warFogParent;
    public Transform tr_groundParent;
    
    public Transform tr_buildingParent;
    public Transform tr_unitParent;

    public readonly bool isDebug;

    /// <summary>
    /// Prefab lookup table searched by exact name in GetGameObject; Start logs an error if it is
    /// left empty.
    /// </summary>
    public GameObject[] allGameObjects;

    /// <summary>
    /// Single selection. selectedUnits holds a group selection; DeselectMapItems resets both.
    /// </summary>
    private IActionObject selectedObject;
    private IActionObject[] selectedUnits;

    /// <summary>
    /// Registry of every building and unit by ID. Map cells store only these IDs, so a cell counts
    /// as occupied only while its ID is still a key here.
    /// </summary>
    private Dictionary<int, IActionObject> actionObjects = new Dictionary<int, IActionObject>();
    private Dictionary<string, Enemy> enemies = new Dictionary<string, Enemy>();
    private Dictionary<string, Player> players = new Dictionary<string, Player>();
    /// <summary>
    /// Spice cells keyed by grid Point; entries leave only through SpiceDepletedAt.
    /// </summary>
    private Dictionary<Point, GroundItem> spices = new Dictionary<Point, GroundItem>();
    /// <summary>
    /// One fog sprite per grid cell, keyed by (row, column). Filled in Awake when fog is on and
    /// emptied as areas are revealed.
    /// </summary>
    private Dictionary<Point, WarFogSprite> warFogSprites = new Dictionary<Point, WarFogSprite>();

    public int Width { get; private set; }
    public int Height { get; private set; }

    private DuneMapFormat duneMapFormat;
    /// <summary>
    /// Flat row-major copy of the level's ground bytes; the byte for (row, column) sits at Width *
    /// row + column.
    /// </summary>
    private byte[] groundMap;
    /// <summary>
    /// Indexed [row, column] and sized Height by Width in Awake.
    /// </summary>
    private MapItem[,] map;
    private MapItemTypes mapItemTypes;

    /// <summary>
    /// Read only in Awake, so changing it afterwards neither adds nor removes fog sprites.
    /// </summary>
    private bool isFogOn = true;

    /// <summary>
    /// Builds the grid in Awake, before any Start runs, so other objects can place themselves on it
    /// during their own Start.
    /// </summary>
    void Awake()
    {
        world = this;

        System.GC.Collect();

        duneMapFormat = new DuneMapFormat();
        // Level data is looked up by the active scene's name; its Width and Height fix the grid
        // size for the rest of the scene.
        var levelInfo = LevelFactory.GetLevelInformation(SceneManager.GetActiveScene().name, true);
        groundMap = levelInfo.GetGroundItems();
        Width = levelInfo.Width;
        Height = levelInfo.Height;

        map = new MapItem[Height, Width];
        mapItemTypes = new MapItemTypes();

        // Walks the flat ground array once. With Width 64, index 130 maps to row 2, column 2.
        for (int i = 0; i < groundMap.Length; i++)
        {
            int row = i / Width;
            int column = i % Width;

			GroundItemEnum groundType = mapItemTypes.GetGroundType(groundMap[i]);
            var isPassable = mapItemTypes.IsPassable(groundType);
            var isPassableForWorm = mapItemTypes.IsPassableForWorm(groundType);
            var isPassableForSoldier = mapItemTypes.IsPassableForSoldier(groundType);
            
			// Cells start with no object and no concrete; passability comes only from the ground
			// type.
			map[row, column] = new MapItem(isPassable, isPassableForWorm, isPassableForSoldier, -1, -1);

            if (isFogOn)
            {
                // Rows grow downward on screen, hence the negated row as y; z places the fog at
                // its sprite depth layer.
                var pos = new Vector3(column, -row, SpriteDepths.WAR_FOG);
                Transform instance = Instantiate(go_warFogSprite, pos, Quaternion.identity).transform;
                instance.parent = tr_warFogParent;
                // Keyed the same way as map, so DeleteFogAt can find the sprite for a cell.
                warFogSprites.Add(new Point(row, column), instance.GetComponent<WarFogSprite>());
            }
        }
    }

    void Start()
    {
        // Only warns; GetGameObject would then return null for every name.
        if(allGameObjects.Length == 0)
            Debug.LogError("allGameObjects.Length = 0");

        if(isDebug)
            Debug.LogWarning("[World] Debug on");
    }

    /// <summary>
    /// Every 25 seconds, reconciles the registry with the grid: units that are registered but not
    /// referenced by any cell are destroyed through damage.
    /// </summary>
    IEnumerator CheckForStopedUnits()
    {
        WaitForEndOfFrame waitFrame = new WaitForEndOfFrame();

        while (true)
        {
            yield return new WaitForSeconds(25f);

            Debug.Log("Check map");

            var unitsInMemory = new List<IActionObject>();
            var unitsOnMap = new List<IActionObject>();

            foreach (var ao in actionObjects)
            {
                // Only units are taken from the registry, and tags containing Turret are left out.
                if(ao.Value.GetUnit() != null && ao.Value.GetTag().Contains("Turret") == false && ao.Value.GetTag().Contains("R-Turret") == false)
                    unitsInMemory.Add(ao.Value);
            }

            // Collects every cell that references a registered object of any kind, so buildings
            // and multi-cell objects appear here, possibly more than once; the lists are used as
            // sets below.
            for (int i = 0; i < Height; i++)
            {
                for (int j = 0; j < Width; j++)
                {
                    if (IsActionObjectAt(i, j))
                    {
                        var ao = GetActionObject(GetObjectIDOnMap(i, j));
                        unitsOnMap.Add(ao);
                    }
                }
            }

            var toDelete = new List<IActionObject>();

            // The size difference is only a trigger; the Contains check decides which registered
            // units are missing from the grid.
            if (unitsInMemory.Count != unitsOnMap.Count)
            {
                for (int i = 0; i < unitsInMemory.Count; i++)
                {
                    if (unitsOnMap.Contains(unitsInMemory[i]) == false)
                    {
                        toDelete.Add(unitsInMemory[i]);
                    }
                }
            }

            for (int i = 0; i < toDelete.Count; i++)
            {
                // Damage with Buildings.DAMAGE is the removal path, so whether the unit actually
                // leaves the registry depends on what that damage does.
                toDelete[i].Damage(Buildings.DAMAGE, null);
                Debug.Log(toDelete[i].GetTag() + " unit deleted from map");
            }
        }
    }

    public void Show()
    {
        go_world.SetActive(true);
    }

    public void Hide()
    {
        go_world.SetActive(false);
    }

    /// <summary>
    /// Keyed by the player's name; Dictionary.Add throws if a second player with the same name is
    /// added, and AddEnemy behaves the same way.
    /// </summary>
    public void AddPlayer(Player player)
    {
        players.Add(player.name, player);
    }
    
    public void AddEnemy(Enemy enemy)
    {
        enemies.Add(enemy.name, enemy);
    }

    public ICredits GetCreditsController(string playerOrEnemyName)
    {
        // Players are checked before enemies, so a name present in both returns the player. An
        // unknown name logs a warning and returns null.
        if(players.ContainsKey(playerOrEnemyName))
            return players[playerOrEnemyName];

        else if(enemies.ContainsKey(playerOrEnemyName))
            return enemies[playerOrEnemyName];

        Debug.LogWarning("[GetCreditsController] Unknow playerOrEnemyName: " + playerOrEnemyName);
        return null;
    }

    /// <summary>
    /// The indexer throws KeyNotFoundException for an unknown key, so call IsHasEnemy first when
    /// the key may be missing. GetPlayer behaves the same way.
    /// </summary>
    public Enemy GetEnemy(string key)
    {
        return enemies[key];
    }

    public Player GetPlayer(string key)
    {
        return players[key];
    }

    /// <summary>
    /// Both tags are reduced to their faction-and-number key. The answer comes from the aggressor's
    /// friends list, looked up among enemies first, then players.
    /// </summary>
    public bool IsAlly(string aggressorTag, string targetTag)
    {
        var aggressor = TagParser.GetFractionAndNumber(aggressorTag);
        var target = TagParser.GetFractionAndNumber(targetTag);

        // An unregistered aggressor attacking a worm is not allied and is not warned about. Any
        // other unregistered aggressor logs a warning and also gets false.
        if (enemies.ContainsKey(aggressor))
            return enemies[aggressor].friends.Contains(target);
        else if (players.ContainsKey(aggressor))
            return players[aggressor].friends.Contains(target);
        else if(targetTag.Contains("Worm"))
            return false;
        else
            Debug.LogWarning("[IsAlly] Unknown aggressor: " + aggressor);

        return false;
    }

    /// <summary>
    /// Compares only the faction-and-number keys, so two different objects with the same owner
    /// count as the same player.
    /// </summary>
    public bool IsSamePlayer(string aggressorTag, string targetTag)
    {
        var aggressor = TagParser.GetFractionAndNumber(aggressorTag);
        var target = TagParser.GetFractionAndNumber(targetTag);

        return aggressor == target;
    }

    /// <summary>
    /// True when the tag's faction-and-number key is a registered player. Selection and command
    /// handlers use this to tell the local side from others.
    /// </summary>
    public bool IsTagContainsPlayerName(string tag)
    {
        var name = TagParser.GetFractionAndNumber(tag);
        return players.ContainsKey(name);
    }

    public bool IsHasEnemy(string key)
    {
        return enemies.ContainsKey(key);
    }

    public byte GetGroundIDAt(int index)
    {
        return groundMap[index];
    }

    public string GetGroundItem(byte key)
    {
        return duneMapFormat.GetMapItem(key);
    }

    /// <summary>
    /// Converts the point to a flat index. With Width 64, row 3 column 5 reads byte 197.
    /// </summary>
    public GroundItemEnum GetGroundItemAt(Point point)
    {
        byte groundMapElement = GetGroundIDAt(Width * point.row + point.column);

        return mapItemTypes.GetGroundType(groundMapElement);
    }

	public bool IsUnitOnDesrt(IActionObject unit) {
		GroundItemEnum groundItem = GetGroundItemAt (unit.GetPosition ());

        return mapItemTypes.IsGroundTypeDesert(groundItem);
    }

    /// <summary>
    /// Looks up whatever occupies the cell; an empty cell or an ID that is no longer registered
    /// gives false.
    /// </summary>
    public bool IsWormAt(Point point) {
        var ao = GetActionObject(GetObjectIDOnMap(point.row, point.column));
        return ao != null ? ao.GetTag().Contains("Worm") : false;
    }

    public bool IsDesertAt(Point point) {
        GroundItemEnum groudItem = GetGroundItemAt (point);
        return mapItemTypes.IsGroundTypeDesert(groudItem);
    }

	public bool IsRockAt(int i, int j){
		GroundItemEnum groudItem = GetGroundItemAt(new Point(i, j));
        return groudItem == GroundItemEnum.Rock;
    }
    
	/// <summary>
	/// Returns a new array copy of the friends list; an unknown name warns and returns null.
	/// </summary>
	public string [] GetFriends(string enemyOrPlayerName) {
		if (enemies.ContainsKey (enemyOrPlayerName))
			return enemies [enemyOrPlayerName].friends.ToArray();
		else if (players.ContainsKey (enemyOrPlayerName))
			return players [enemyOrPlayerName].friends.ToArray();

		Debug.LogWarning ("[GetFriends] Unknown name: " + enemyOrPlayerName);
		return null;
	}

    /// <summary>
    /// Linear search by exact name: the first match wins, and a miss warns and returns null.
    /// </summary>
    public GameObject GetGameObject(string name)
    {
        for (int i = 0; i < allGameObjects.Length; i++)
        {
            if (allGameObjects[i].name == name)
                return allGameObjects[i];
        }

        Debug.LogWarning("[GetGameObject] Game object not found: " + name);

        return null;
    }

    /// <summary>
    /// -1 and any removed ID are not keys, so empty cells and stale IDs both give null here.
    /// </summary>
    public IActionObject GetActionObject(int key)
    {
        if (actionObjects.ContainsKey(key))
            return actionObjects[key];

        return null;
    }

    /// <summary>
    /// An unknown ID gives null. A known ID returns whatever GetBuilding gives, which may itself be
    /// null for a unit; GetUnit works the same way.
    /// </summary>
    public IBuilding GetBuilding(int key)
    {
        if (actionObjects.ContainsKey(key))
            return actionObjects[key].GetBuilding();
        
        return null;
    }

    public IUnit GetUnit(int key)
    {
        if (actionObjects.ContainsKey(key))
            return actionObjects[key].GetUnit();
        
        return null;
    }

    public int GetObjectIDOnMap(int i, int j)
    {
        return map[i, j].objectID;
    }

    public int GetConcreteIDOnMap(int i, int j)
    {
        return map[i, j].concreteID;
    }

    public bool IsConcreteAt(int i, int j)
    {
        // -1 marks a cell without concrete.
        return !(map[i, j].concreteID == -1);
    }

    /// <summary>
    /// Matches by substring on the tag. A null building concatenates as an empty string, so the
    /// pattern becomes a space plus the player name: for player Atreides, any building whose tag
    /// contains " Atreides" is returned.
    /// </summary>
    public List<IActionObject> GetPlayerBuildings(string player, string building = null)
    {
        var result = new List<IActionObject>();

        // Iterates over a snapshot of the registry values.
        var aoObjects = new IActionObject[actionObjects.Count];
        actionObjects.Values.CopyTo(aoObjects, 0);

        Debug.Log("building + player: " + building + " " + player);

        for (int i = 0; i < aoObjects.Length; i++)
        {
            if (aoObjects[i].GetBuilding() != null)
            {
                var tag = aoObjects[i].GetTag();
                if (tag.Contains(building + " " + player))
                    result.Add(aoObjects[i]);
            }
        }

        return result;
    }

	/// <summary>
	/// Returns registered units, never ones whose tag contains Worm. An empty or null player
	/// accepts every owner; otherwise the tag must contain player. With isCheckOnlyDesert, the
	/// unit's current cell must also be a desert ground type.
	/// </summary>
	public List<IActionObject> GetPlayerUnitsForWorm(string player = "", bool isCheckOnlyDesert = false)
    {
        var result = new List<IActionObject>();

        var aoObjects = new IActionObject[actionObjects.Count];
        actionObjects.Values.CopyTo(aoObjects, 0);
     
        for (int i = 0; i < aoObjects.Length; i++)
        {
            if (aoObjects[i].GetUnit() != null)
            {
                if (string.IsNullOrEmpty(player) && !aoObjects[i].GetTag().Contains("Worm"))
                {
					if (isCheckOnlyDesert) {
						if (IsUnitOnDesrt (aoObjects [i]))
							result.Add (aoObjects [i]);
					} else {
						result.Add (aoObjects [i]);
					}
                }
                
                else if (aoObjects[i].GetTag().Contains(player) && !aoObjects[i].GetTag().Contains("Worm"))
                {
					if (isCheckOnlyDesert) {
						if (IsUnitOnDesrt (aoObjects [i]))
							result.Add (aoObjects [i]);
					} else {
						result.Add (aoObjects [i]);
					}
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Registers by ID only; placing the object on the grid is a separate SetObjectIDToMap call per
    /// cell, and a duplicate key throws.
    /// </summary>
    public void SetObject(int key, IActionObject value)
    {
        actionObjects.Add(key, value);
    }

    /// <summary>
    /// Keeps a cell's IDs and passability in step with what is placed on it or removed from it.
    /// Removal is chosen when id is -1 or no object is given; otherwise the object's kind decides
    /// how the cell changes.
    /// </summary>
    public void SetObjectIDToMap(int id, int i, int j, IActionObject actionObject)
    {
        bool isConcrete = false;
       
        if (id == -1 || actionObject == null) // DELETING OBJECT FROM MAP
        {
            if (actionObject != null)
            {
                // Only a concrete object switches removal to concrete mode; a null object or any
                // other tag clears the occupant instead.
                if (actionObject.GetTag().Contains("Concrete1x1") || actionObject.GetTag().Contains("Concrete2x2")) // deleting concrete
                    isConcrete = true;
            }

            int groundIndex = Width * i + j;

            GroundItemEnum groundItem = mapItemTypes.GetGroundType(groundMap[groundIndex]);

            // Removing an occupant restores all three passability flags from the ground byte,
            // drops objectID and keeps any concrete. Removing concrete leaves passability and
            // objectID as they are and clears only concreteID.
            map[i, j].isPassable = !isConcrete ? mapItemTypes.IsPassable(groundItem) : map[i, j].isPassable;
            map[i, j].isPassableForSoldier = !isConcrete ? mapItemTypes.IsPassableForSoldier(groundItem) : map[i, j].isPassableForSoldier;
            map[i, j].isPassableForWorm = !isConcrete ? mapItemTypes.IsPassableForWorm(groundItem) : map[i, j].isPassableForWorm;
            map[i, j].concreteID = isConcrete ? -1 : map[i, j].concreteID;
            
            if(!isConcrete)
                map[i, j].objectID = -1;
            
        }
        else if (actionObject != null)
        {
            // Concrete makes the cell passable for vehicles and soldiers and stores its ID in
            // concreteID, leaving any occupant in objectID.
            if (actionObject.GetBuilding() != null && (actionObject.GetTag().Contains("Concrete1x1") || actionObject.GetTag().Contains("Concrete2x2")))
            {
                map[i, j].isPassable = true;
                map[i, j].isPassableForSoldier = true;
                map[i, j].concreteID = id;
                map[i, j].objectID = map[i, j].objectID; // no setuping any object key
            }
            else if (actionObject.GetBuilding() != null)
            {
                // A non-concrete building blocks the cell, takes objectID and wipes any concrete
                // reference.
                map[i, j].isPassable = false;
                map[i, j].isPassableForSoldier = false;
                map[i, j].concreteID = -1;
                map[i, j].objectID = id;
            }
            else if (actionObject.GetUnit() != null)
            {
                // A unit blocks the cell and takes objectID but keeps concreteID, so concrete
                // under a unit survives the unit passing over it. No placement branch changes worm
                // passability.
                map[i, j].isPassable = false;
                map[i, j].isPassableForSoldier = false;
                map[i, j].objectID = id;
            }
        }
    }

    /// <summary>
    /// busyID is independent of objectID and passability; in this class only GetBuzyIDOnMap reads
    /// it.
    /// </summary>
    public void SetBusyIDOnMap(int id, int i, int j)
    {
        map[i, j].busyID = id;
    }

    public int GetBuzyIDOnMap(int i, int j)
    {
        return map[i, j].busyID;
    }

    /// <summary>
    /// Forces the cell passable whatever its ground type, unlike the removal branch of
    /// SetObjectIDToMap, which restores passability from the ground. objectID is not touched.
    /// </summary>
    public void UnSetConcreteOnMap(int i, int j)
    {
        map[i, j].isPassable = true;
        map[i, j].isPassableForSoldier = true;
        map[i, j].concreteID = -1;
    }

    /// <summary>
    /// Clears every trace of the object held here, in this order: the single selection, its group
    /// selection slot, its unit cell, then the registry entry.
    /// </summary>
    public void DeleteActionObject(IActionObject value)
    {
		if (value == selectedObject) {
			DeselectMapItems ();
		}

        // Group slots are replaced by null rather than removed, so the array keeps its length and
        // readers must skip null entries.
        if (selectedUnits != null)
            selectedUnits = Array.ConvertAll(selectedUnits, unit => unit == value ? null : unit);

        // Only units are cleared from the grid here, and only at their current position. Building
        // cells keep their objectID, which stops resolving once the registry entry is removed
        // below.
        if (value.GetUnit() != null)
        {
            Point point = value.GetPosition();
            SetObjectIDToMap(-1, point.row, point.column, value);
        }

        actionObjects.Remove(value.GetID());
    }

    public bool IsPassableAt(int i, int j)
    {
        return map[i, j].isPassable;
    }

    public bool IsPassableForWormAt(int i, int j)
    {
        return map[i, j].isPassableForWorm;
    }

    public bool IsPassableForSoldierAt(int i, int j)
    {
        return map[i, j].isPassableForSoldier;
    }

    public bool IsActionObjectAt(int i, int j)
    {
        // Out-of-range indices are only logged; the map access below still runs and throws.
        if(i < 0 || i > Height - 1 || j < 0 || j > Width - 1)
            Debug.LogWarning("[IsActionObjectAt] Out of index: " + i + " " + j);

        return GetActionObject(GetObjectIDOnMap(i, j)) != null ? true : false;
    }

    public bool IsActionObjectExists(int key)
    {
        return actionObjects.ContainsKey(key);
    }

    /// <summary>
    /// Null-safe overload that checks registration by the object's ID.
    /// </summary>
    public bool IsActionObjectExists(IActionObject value)
    {
        if(value == null)
            return false;
        
        return IsActionObjectExists (value.GetID ());
    }

	/// <summary>
	/// Handles a click at a rounded world position (x = column, y = -row); for (12, -7) the cell is
	/// row 7, column 12. Cases are tried in order: clicking the already selected own building
	/// enters it; a selected own unit, a unit group or a selected own moveable, fireable object is
	/// sent to the position; otherwise whatever occupies the clicked cell is selected.
	/// </summary>
	public void SelectMapItemAt(Vector2 roundedPos){
		var actionObjectID = GetObjectIDOnMap((int)-roundedPos.y, (int)roundedPos.x);
        var actionObject = GetActionObject(actionObjectID);

        // Clicking a selected building the player does not own only consumes the click.
        if (selectedObject != null && selectedObject.GetBuilding() != null && selectedObject == actionObject)
        {
            if(IsTagContainsPlayerName(selectedObject.GetTag()))
                selectedObject.GetBuilding().Enter();
            return;
        }
        else if (selectedObject != null && selectedObject.GetUnit() != null && IsTagContainsPlayerName(selectedObject.GetTag()))
        {
            selectedObject.GetMoveable().Go(roundedPos, PathFindMode.Normal, false);
            SoundController.instance.PlaySoundSpeach(SoundsEnum.Acknowledged);
            
            return;
        }
        else if (selectedUnits != null && selectedUnits.Length > 0 )
        {
            // Null slots left by DeleteActionObject are skipped. The acknowledgement plays once,
            // and only if at least one unit got the order.
            var executeSound = false;

            for (int i = 0; i < selectedUnits.Length; i++)
            {
                if (selectedUnits[i] != null)
                {
                    executeSound = true;
                    selectedUnits[i].GetMoveable().Go(roundedPos, PathFindMode.Normal, false); 
                }
            }

            if(executeSound)
                SoundController.instance.PlaySoundSpeach(SoundsEnum.Acknowledged);

            return;
        }
        else if (selectedObject != null && selectedObject.GetMoveable() != null && selectedObject.GetFireable() != null && IsTagContainsPlayerName(selectedObject.GetTag()))
        {
            // Any selected unit owned by the player was already handled by the second case, so
            // this branch is reached only by objects whose GetUnit returns null, and it plays no
            // sound.
            selectedObject.GetMoveable().Go(roundedPos, PathFindMode.Normal, false);
            return;
        }

		SelectActionObject (actionObject);
	}

	/// <summary>
	/// A null object, such as an empty cell, changes nothing and does not clear the current
	/// selection. Otherwise the object is highlighted, a sound is chosen by owner and kind, Select
	/// is called on it and it becomes the single selection; selectedUnits is left as it was.
	/// </summary>
	public void SelectActionObject(IActionObject actionObject){
        if (actionObject != null)
        {
            Selector.instance.Select(actionObject);

            if (IsTagContainsPlayerName(actionObject.GetTag()))
            {
                SoundsEnum sound = actionObject.GetBuilding() != null ? SoundsEnum.Command_center_ready : SoundsEnum.YesSir;
                SoundController.instance.PlaySound(sound);
            }
            else
                SoundController.instance.PlaySound(SoundsEnum.PositiveSelect);
            
            actionObject.Select();
            selectedObject = actionObject;

            if (GameCamera.instance != null && GameCamera.instance.IsHintAvailable())
                GameCamera.instance.ShowAndHideHint();
        }
	}

    /// <summary>
    /// Replaces the group selection and accepts null; whether the acknowledgement plays depends
    /// only on the owner of the first slot.
    /// </summary>
    public void SetSelectedUnits(IActionObject [] units)
    {
        selectedUnits = units;

        if (selectedUnits != null && selectedUnits.Length > 0)
        {
            if (selectedUnits[0] != null)
            {
                if (IsTagContainsPlayerName(selectedUnits[0].GetTag()))
                {
                    SoundController.instance.PlaySound(SoundsEnum.YesSir);
                }
            }
        }
    }

    /// <summary>
    /// A group made only of null slots still counts as selected, since only the array length is
    /// checked.
    /// </summary>
    public bool HasSelectedUnits()
    {
        if (selectedObject != null)
            return true;
        else if (selectedUnits == null)
            return false;
        else
            return selectedUnits.Length == 0 ? false : true;
    }

	/// <summary>
	/// Clears both the single and the group selection and the on-screen highlight.
	/// </summary>
	public void DeselectMapItems(){
        selectedObject = null;
        selectedUnits = null;

        Selector.instance.Deselect();
	}
   
	/// <summary>
	/// Uses the same world-to-grid conversion as SelectMapItemAt; an empty cell or an unregistered
	/// ID takes no damage.
	/// </summary>
	public void DamageObjectAt(Vector2 roundedPos, int damage, IActionObject aggressor)
    {
        int objectID = GetObjectIDOnMap((int)-roundedPos.y, (int)roundedPos.x);

        var actionObject = GetActionObject(objectID);
        if (actionObject != null)
        {
            actionObject.Damage(damage, aggressor);
        }
    }

    /// <summary>
    /// Returns the live dictionary, so callers that change it change the world's spice set.
    /// </summary>
    public Dictionary<Point, GroundItem> GetSpice()
    {
        return spices;
    }

    /// <summary>
    /// A missing point logs an error and returns 0.
    /// </summary>
    public int GetSpiceCostAt(Point point)
    {
        if(IsSpiceAt(point))
            return spices[point].cost;
        
        Debug.LogError("Spice not found at: " + point);
        return 0;
    }

    public bool IsSpiceAt(Point point)
    {
        return spices.ContainsKey(point);
    }

    public void AddSpice(Point key, GroundItem value)
    {
        spices.Add(key, value);
    }

    /// <summary>
    /// The indexer throws for a point that is not spice, so check IsSpiceAt first.
    /// </summary>
    public void SpiceCollectedAt(Point point)
    {
        GroundItem spice = spices[point];
        spice.SpiceCollected();
    }

    public void SpiceDepletedAt(Point point)
    {
        spices.Remove(point);
    }

    public void FogShow()
    {
        tr_warFogParent.gameObject.SetActive(true);
    }

    public void FogHide()
    {
        tr_warFogParent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Deletes every sprite from a snapshot of the values, then empties the dictionary so later
    /// DeleteFogAt and DeleteFogArea calls do nothing.
    /// </summary>
    public void ClearFog()
    {
        WarFogSprite [] warFogSprites = new WarFogSprite[this.warFogSprites.Count];
        this.warFogSprites.Values.CopyTo(warFogSprites, 0);

        for (int i = 0; i < warFogSprites.Length; i++)
        {
            warFogSprites[i].Delete();
        }
        
        this.warFogSprites.Clear();
    }

    /// <summary>
    /// No-op for cells already revealed, so overlapping areas can be cleared repeatedly.
    /// </summary>
    public void DeleteFogAt(Point point)
    {
        if (warFogSprites.ContainsKey(point))
        {            
            warFogSprites[point].Delete();
            warFogSprites.Remove(point);
        }
    }

    /// <summary>
    /// Reveals the square of side 2 * area + 1 centred on from, clamped to the grid. From (2, 3)
    /// with area 4, rows 0 to 6 and columns 0 to 7 are cleared. The empty check skips the loop once
    /// all fog is gone.
    /// </summary>
    public void DeleteFogArea(Point from, int area)
    {
        if (warFogSprites.Count > 0)
        {
            Point start = new Point(from.row - area, from.column - area);
            Point end = new Point(from.row + area, from.column + area);
            
            start.row = Mathf.Clamp(start.row, 0, Height - 1);
            start.column = Mathf.Clamp(start.column, 0, Width - 1);
            end.row = Mathf.Clamp(end.row, 0, Height - 1);
            end.column = Mathf.Clamp(end.column, 0, Width - 1);

            for (int i = start.row; i <= end.row; i++)
            {
                for (int j = start.column; j <= end.column; j++)
                {
                    DeleteFogAt(new Point(i, j));
                }
            }
        }
    }

    /// <summary>
    /// Polls input every frame; none of these shortcuts depends on the current selection except
    /// Delete.
    /// </summary>
    void Update()
    {
        // Delete destroys the selected object, if the player owns it, through damage of
        // int.MaxValue.
        if(Input.GetKeyDown(KeyCode.Delete))
            if(selectedObject != null && IsTagContainsPlayerName(selectedObject.GetTag()))
                selectedObject.Damage(int.MaxValue, null);


        // Middle click, or F1 in debug mode, logs the IDs stored in the cell under the cursor. The
        // position is clamped, so clicks off the map report the nearest edge cell.
        if (Input.GetMouseButtonDown(2) || (Input.GetKeyDown(KeyCode.F1) && isDebug))
        {
            var worldPoint = GameCamera.instance.cam_camera.ScreenCamera.ScreenToWorldPoint(Input.mousePosition);
            Vector2 roundedPos = new Vector2 (Mathf.Round(worldPoint.x), Mathf.Round(worldPoint.y));
            var point = new Point(-(int)roundedPos.y, (int)roundedPos.x);
            point.row = Mathf.Clamp(point.row, 0, Height - 1);
            point.column = Mathf.Clamp(point.column, 0, Width - 1);

            var actionObject = GetActionObject(map[point.row, point.column].objectID);

            Debug.Log (string.Format ("IDs at: {0}  ConcreteID: {1}  objectID: {2}   Object: {3}",
                                    point, map [point.row, point.column].concreteID, 
                                    map [point.row, point.column].objectID, actionObject != null ? actionObject.GetTag () : "null") );
        }

        // C removes all fog at any time, not only in debug mode.
        if (Input.GetKeyDown(KeyCode.C))
        {
            ClearFog();
        }

        // Debug shortcuts: each digit key stores a level name under the Load Level key and loads
        // that scene directly.
        if (isDebug)
        {
            if (Input.GetKeyDown(KeyCode.Delete) && SceneManager.GetActiveScene().name == "Main Menu")
            {
                PlayerPrefs.SetString("Load Level", "NO LEVEL");
            }
            else if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                PlayerPrefs.SetString("Load Level", "Atreides Level 1");
                SceneManager.LoadScene("Atreides Level 1");
            }
            else if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                PlayerPrefs.SetString("Load Level", "Atreides Level 2");
                SceneManager.LoadScene("Atreides Level 2");
            }
            else if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                PlayerPrefs.SetString("Load Level", "Atreides Level 3");
                SceneManager.LoadScene("Atreides Level 3");
            }
            else if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                PlayerPrefs.SetString("Load Level", "Atreides Level 4");
                SceneManager.LoadScene("Atreides Level 4");
            }
            else if (Input.GetKeyDown(KeyCode.Alpha5))
            {
                PlayerPrefs.SetString("Load Level", "Atreides Level 5");
                SceneManager.LoadScene("Atreides Level 5");
            }
            else if (Input.GetKeyDown(KeyCode.Alpha6))
            {
                PlayerPrefs.SetString("Load Level", "Atreides Level 6");
                SceneManager.LoadScene("Atreides Level 6");
            }
            else if (Input.GetKeyDown(KeyCode.Alpha7))
            {
                PlayerPrefs.SetString("Load Level", "Atreides Level 7");
                SceneManager.LoadScene("Atreides Level 7");
            }
            else if (Input.GetKeyDown(KeyCode.Alpha8))
            {
                PlayerPrefs.SetString("Load Level", "Atreides Level 8");
                SceneManager.LoadScene("Atreides Level 8");
            }
            else if (Input.GetKeyDown(KeyCode.Alpha9))
            {
                PlayerPrefs.SetString("Load Level", "Atreides Level 9");
                SceneManager.LoadScene("Atreides Level 9");
            }

            // Control plus a digit stores the level name and loads the Introduction scene instead.
            // The plain digit chain above does not check Control, so it sees the same key press in
            // the same frame and makes its own load call first.
            if(Input.GetKey(KeyCode.LeftControl))
            {
                if(Input.GetKeyDown(KeyCode.Alpha1))
                {
                    PlayerPrefs.SetString("Load Level", "Atreides Level 1");
                    SceneManager.LoadScene("Introduction");
                }
                else if (Input.GetKeyDown(KeyCode.Alpha2))
                {
                    PlayerPrefs.SetString("Load Level", "Atreides Level 2");
                    SceneManager.LoadScene("Introduction");
                }
                else if (Input.GetKeyDown(KeyCode.Alpha3))
                {
                    PlayerPrefs.SetString("Load Level", "Atreides Level 3");
                    SceneManager.LoadScene("Introduction");
                }
                else if (Input.GetKeyDown(KeyCode.Alpha4))
                {
                    PlayerPrefs.SetString("Load Level", "Atreides Level 4");
                    SceneManager.LoadScene("Introduction");
                }
                else if (Input.GetKeyDown(KeyCode.Alpha5))
                {
                    PlayerPrefs.SetString("Load Level", "Atreides Level 5");
                    SceneManager.LoadScene("Introduction");
                }
                else if (Input.GetKeyDown(KeyCode.Alpha6))
                {
                    PlayerPrefs.SetString("Load Level", "Atreides Level 6");
                    SceneManager.LoadScene("Introduction");
                }
                else if (Input.GetKeyDown(KeyCode.Alpha7))
                {
                    PlayerPrefs.SetString("Load Level", "Atreides Level 7");
                    SceneManager.LoadScene("Introduction");
                }
                else if (Input.GetKeyDown(KeyCode.Alpha8))
                {
                    PlayerPrefs.SetString("Load Level", "Atreides Level 8");
                    SceneManager.LoadScene("Introduction");
                }
                else if (Input.GetKeyDown(KeyCode.Alpha9))
                {
                    PlayerPrefs.SetString("Load Level", "Atreides Level 9");
                    SceneManager.LoadScene("Introduction");
                }
            }
        }
    }
}

/*
 * Names every scene and level as a string constant, and maps each Atreides level to its ground
 * resource path and to the level that follows it. It also defines one BaseLevel subclass per
 * Atreides level. Each subclass constructor sets the credit and AI fields and the player and enemy
 * lists, then, if asked, loads ground through mapPaths[TAG]. That lookup works because each TAG
 * holds the same text as the matching ATREIDES_LEVEL_n key. LevelFactory picks among these
 * subclasses by the same strings.
 */
using System;
using System.Collections.Generic;

public class Levels
{
    /// <summary>
    /// These four names have no map path, next-level entry or level class; only the
    /// ATREIDES_LEVEL_n names do.
    /// </summary>
    public const string INTRODUCTION = "Introduction";
    public const string MAIN_MENU = "Main Menu";
    public const string SELECT_YOUR_HOUSE = "Select Your House";
    public const string END_GAME_NO_LEVEL = "End Game No Level";

    public const string ATREIDES_INTRODUCTION = "Atreides Introduction";
    /// <summary>
    /// These names are the keys of mapPaths and nextLevels and the cases in LevelFactory, so a
    /// changed value must still equal the matching subclass TAG.
    /// </summary>
    public const string ATREIDES_LEVEL_1 = "Atreides Level 1";
    public const string ATREIDES_LEVEL_2 = "Atreides Level 2";
    public const string ATREIDES_LEVEL_3 = "Atreides Level 3";
    public const string ATREIDES_LEVEL_4 = "Atreides Level 4";
    public const string ATREIDES_LEVEL_5 = "Atreides Level 5";
    public const string ATREIDES_LEVEL_6 = "Atreides Level 6";
    public const string ATREIDES_LEVEL_7 = "Atreides Level 7";
    public const string ATREIDES_LEVEL_8 = "Atreides Level 8";
    public const string ATREIDES_LEVEL_9 = "Atreides Level 9";

    /// <summary>
    /// Each value is a path handed to Resources.Load by LoadGround, so it must name a text asset
    /// under a Resources folder. A level with no entry here makes its constructor throw
    /// KeyNotFoundException when isLoadGround is true.
    /// </summary>
    public static readonly Dictionary<String, String> mapPaths = new Dictionary<String, String>()
    {
        { ATREIDES_LEVEL_1, "Maps/Map_01" },
        { ATREIDES_LEVEL_2, "Maps/Map_02" },
        { ATREIDES_LEVEL_3, "Maps/Map_03" },
        { ATREIDES_LEVEL_4, "Maps/Map_04" },
        { ATREIDES_LEVEL_5, "Maps/Map_05" },
        { ATREIDES_LEVEL_6, "Maps/Map_06" },
        { ATREIDES_LEVEL_7, "Maps/Map_07" },
        { ATREIDES_LEVEL_8, "Maps/Map_08" },
        { ATREIDES_LEVEL_9, "Maps/Map_09" }
    };

    /// <summary>
    /// Forms a chain from level 1 to level 9, after which END_GAME_NO_LEVEL is returned; that name
    /// has no entry of its own, so it cannot be passed back in.
    /// </summary>
    private static readonly Dictionary<String, String> nextLevels = new Dictionary<String, String>()
    {
        { ATREIDES_LEVEL_1, ATREIDES_LEVEL_2 },
        { ATREIDES_LEVEL_2, ATREIDES_LEVEL_3 },
        { ATREIDES_LEVEL_3, ATREIDES_LEVEL_4 },
        { ATREIDES_LEVEL_4, ATREIDES_LEVEL_5 },
        { ATREIDES_LEVEL_5, ATREIDES_LEVEL_6 },
        { ATREIDES_LEVEL_6, ATREIDES_LEVEL_7 },
        { ATREIDES_LEVEL_7, ATREIDES_LEVEL_8 },
        { ATREIDES_LEVEL_8, ATREIDES_LEVEL_9 },
        { ATREIDES_LEVEL_9, END_GAME_NO_LEVEL }
    };

    public static string GetNextLevel(String currentLevel)
    {
        // The indexer throws KeyNotFoundException for a name outside the chain, such as MAIN_MENU
        // or END_GAME_NO_LEVEL, rather than returning null.
        return nextLevels[currentLevel];
    }

    public static int GetLevelNumber(String level)
    {
        // Takes the third word and parses it: "Atreides Level 7" gives 7. Empty entries are
        // dropped, so a doubled space still gives 7. A two-word name such as "Main Menu" throws
        // IndexOutOfRangeException, and a non-numeric third word makes int.Parse throw
        // FormatException.
        return int.Parse(level.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[2]);
    }

    /// <summary>
    /// Lists three buildings and no player units, and leaves both enemy lists empty, with
    /// waitTimeAI and both vehicle fields at 0.
    /// </summary>
    public class AtreidesLevel_1 : BaseLevel
    {
        /// <summary>
        /// Must stay equal to ATREIDES_LEVEL_1, because the constructor looks the ground path up in
        /// mapPaths by this value.
        /// </summary>
        public const String TAG = "Atreides Level 1";

        public AtreidesLevel_1(bool isLoadGround)
        {
            playerCredits = 990;
            enemyCredits = 990;
            amountOfUnitsToAttack = 1;
            amountOfVehiclesForEnemy = 0;
            changeProbabilityOfVehicleAmount = 0;
            waitTimeAI = 0;
            // Reassigns the same 0.45f the base class starts with; every level sets it, and only
            // levels 8 and 9 use a different value.
            AIcheatRating = 0.45f;

            playerAvailableBuildings = new List<string>()
            {
                "Concrete2x2", "Windtrap", "Refinery"    
            };

            playerAvailableUnits = new List<string>() { };

            playerUnlockedUnits = new List<string>() { };

            enemyVehicles = new List<UnitChance>() { };

            enemyTroopers = new List<UnitChance>() { };

            // With isLoadGround false, groundItems stays null and Width and Height stay 0; callers
            // that need only the lists skip the resource read this way.
            if (isLoadGround)
            {
                LoadGround(mapPaths[TAG]);
            }
        }

        /// <summary>
        /// Returns the same text as Levels.ATREIDES_LEVEL_1, so a tag read from an instance can be
        /// fed back to LevelFactory or GetNextLevel.
        /// </summary>
        public override String GetTag()
        {
            return TAG;
        }
    }

    public class AtreidesLevel_2 : BaseLevel
    {
        public const String TAG = "Atreides Level 2";

        public AtreidesLevel_2(bool isLoadGround)
        {
            playerCredits = 1200;
            enemyCredits = 500;
            amountOfUnitsToAttack = 10;
            amountOfVehiclesForEnemy = 0;
            changeProbabilityOfVehicleAmount = 0;
            waitTimeAI = 47;
            AIcheatRating = 0.45f;

            playerAvailableBuildings = new List<string>()
            {
                "Concrete2x2", "Windtrap", "Refinery", "Outpost", "SpiceSilo", "Vehicle", "Barracks"    
            };

            playerAvailableUnits = new List<string>()
            {
                "Soldier", "Infantry", "Trike"    
            };

            // Unlocked units are a subset of the available ones here: "Infantry" is available but
            // not unlocked.
            playerUnlockedUnits = new List<string>()
            {
                "Soldier", "Trike"
            };

            enemyVehicles = new List<UnitChance>() { };

            // The two trooper ranges, 0 to 79 and 80 to 100, meet without overlap and together
            // span 0 to 100.
            enemyTroopers = new List<UnitChance>()
            {
                new UnitChance("Troopers", 0, 79),
                new UnitChance("Trooper", 80, 100),
            };

            if (isLoadGround)
            {
                LoadGround(mapPaths[TAG]);
            }
        }

        public override String GetTag()
        {
            return TAG;
        }
    }

    public class AtreidesLevel_3 : BaseLevel
    {
        public const String TAG = "Atreides Level 3";

        public AtreidesLevel_3(bool isLoadGround)
        {
            playerCredits = 1500;
            enemyCredits = 1500;
            amountOfUnitsToAttack = 2;
            amountOfVehiclesForEnemy = 1;
            changeProbabilityOfVehicleAmount = 0;
            waitTimeAI = 60;
            AIcheatRating = 0.45f;

            playerAvailableBuildings = new List<string>()
            {
                "Concrete2x2", "Windtrap", "Refinery", "Outpost", "SpiceSilo", "Vehicle", "Barracks"    
            };

            playerAvailableUnits = new List<string>()
            {
                "Soldier", "Infantry", "Trike", "Quad"
            };

            playerUnlockedUnits = new List<string>()
            {
                "Soldier", "Trike"
            };

            // Each enemy list holds one entry whose range spans 0 to 100.
            enemyVehicles = new List<UnitChance>()
            {
                new UnitChance("Quad", 0, 100)
            };

            enemyTroopers = new List<UnitChance>()
            {
                new UnitChance("Trooper", 0, 100)
            };

            if (isLoadGround)
            {
                LoadGround(mapPaths[TAG]);
            }
        }

        public override String GetTag()
        {
            return TAG;
        }
    }

    public class AtreidesLevel_4 : BaseLevel
    {
        public const String TAG = "Atreides Level 4";

        public AtreidesLevel_4(bool isLoadGround)
        {
            playerCredits = 1500;
            enemyCredits = 1500;
            amountOfUnitsToAttack = 4;
            amountOfVehiclesForEnemy = 3;
            // Levels 4, 5, 7 and 9 set this above zero; all other levels leave it 0.
            changeProbabilityOfVehicleAmount = 50;
            waitTimeAI = 120;
            AIcheatRating = 0.45f;

            // First level to list "WallPoint"; the available units now also include "Harverster",
            // "Tank" and "MCV".
            playerAvailableBuildings = new List<string>()
            {
                "Concrete2x2", "Windtrap", "Refinery", "Outpost", "SpiceSilo", "Vehicle", "Barracks", "WallPoint"    
            };

            playerAvailableUnits = new List<string>()
            {
                "Soldier", "Infantry", "Trike", "Quad", "Harverster", "Tank", "MCV"
            };

            playerUnlockedUnits = new List<string>()
            {
                "Soldier", "Trike", "Quad", "Tank"
            };

            enemyVehicles = new List<UnitChance>()
            {
                new UnitChance("Tank", 0, 79),
                new UnitChance("Quad", 80, 100),
            };

            enemyTroopers = new List<UnitChance>()
            {
                new UnitChance("Troopers", 0, 79),
                new UnitChance("Trooper", 80, 100),
            };

            if (isLoadGround)
            {
                LoadGround(mapPaths[TAG]);
            }
        }

        public override String GetTag()
        {
            return TAG;
        }
    }

    public class AtreidesLevel_5 : BaseLevel
    {
        public const String TAG = "Atreides Level 5";

        public AtreidesLevel_5(bool isLoadGround)
        {
            playerCredits = 1500;
            enemyCredits = 1500;
            amountOfUnitsToAttack = 7;
            amountOfVehiclesForEnemy = 4;
            changeProbabilityOfVehicleAmount = 20;
            waitTimeAI = 130;
            AIcheatRating = 0.45f;

            playerAvailableBuildings = new List<string>()
            {
                "Concrete2x2", "Windtrap", "Refinery", "Outpost", "SpiceSilo", "Vehicle", "Barracks", "WallPoint", "Turret", "Repair", "Hi-Tech"    
            };

            playerAvailableUnits = new List<string>()
            {
                "Soldier", "Infantry", "Trike", "Quad", "Harverster", "Tank", "MCV", "Launcher"
            };

            playerUnlockedUnits = new List<string>()
            {
                "Soldier", "Trike", "Quad", "Harverster", "Tank"
            };

            // Quad and Trike carry the same 80 to 100 range; only their position in the list
            // differs.
            enemyVehicles = new List<UnitChance>()
            {
                new UnitChance("Tank", 0, 79),
                new UnitChance("Quad", 80, 100),
                new UnitChance("Trike", 80, 100)
            };

            enemyTroopers = new List<UnitChance>()
            {
                new UnitChance("Troopers", 0, 79),
                new UnitChance("Trooper", 80, 100),
            };

            if (isLoadGround)
            {
                LoadGround(mapPaths[TAG]);
            }
        }

        public override String GetTag()
        {
            return TAG;
        }
    }

    public class AtreidesLevel_6 : BaseLevel
    {
        public const String TAG = "Atreides Level 6";

        public AtreidesLevel_6(bool isLoadGround)
        {
            playerCredits = 1700;
            enemyCredits = 1700;
            amountOfUnitsToAttack = 5;
            amountOfVehiclesForEnemy = 2;
            changeProbabilityOfVehicleAmount = 0;
            // Rises to 480 here, stays 480 in levels 7 and 9, and is 560 in level 8.
            waitTimeAI = 480;
            AIcheatRating = 0.45f;

            playerAvailableBuildings = new List<string>()
            {
                "Concrete2x2", "Windtrap", "Refinery", "Outpost", "SpiceSilo", "Vehicle", "Barracks", "WallPoint", "Turret", "R-Turret", "Repair", "Hi-Tech", "Starport"    
            };

            playerAvailableUnits = new List<string>()
            {
                "Soldier", "Infantry", "Trike", "Quad", "Harverster", "MCV", "Tank", "Launcher", "SiegeTank"
            };

            playerUnlockedUnits = new List<string>()
            {
                "Soldier", "Trike", "Quad", "Harverster", "MCV", "Tank"
            };

            // SiegeTank and Tank take the disjoint bands 0 to 39 and 40 to 79, while the last
            // three entries share 80 to 100.
            enemyVehicles = new List<UnitChance>()
            {
                new UnitChance("SiegeTank", 0, 39),
                new UnitChance("Tank", 40, 79),
                new UnitChance("Launcher", 80, 100),
                new UnitChance("Quad", 80, 100),
                new UnitChance("Trike", 80, 100),
            };

            enemyTroopers = new List<UnitChance>()
            {
                new UnitChance("Troopers", 0, 79),
                new UnitChance("Trooper", 80, 100),
            };

            if (isLoadGround)
            {
                LoadGround(mapPaths[TAG]);
            }
        }

        public override String GetTag()
        {
            return TAG;
        }
    }

    public class AtreidesLevel_7 : BaseLevel
    {
        public const String TAG = "Atreides Level 7";

       public AtreidesLevel_7(bool isLoadGround)
        {
            playerCredits = 2000;
            enemyCredits = 2000;
            amountOfUnitsToAttack = 5;
            amountOfVehiclesForEnemy = 3;
            changeProbabilityOfVehicleAmount = 50;
            waitTimeAI = 480;
            AIcheatRating = 0.45f;

            playerAvailableBuildings = new List<string>()
            {
                "Concrete2x2", "Windtrap", "Refinery", "Outpost", "SpiceSilo", "Vehicle", "Barracks", "WallPoint", "Turret", "R-Turret", "Repair", "Hi-Tech", "Starport"    
            };

            playerAvailableUnits = new List<string>()
            {
                "Soldier", "Infantry", "Trike", "Quad", "Harverster", "MCV", "Tank", "Launcher", "SiegeTank", "SonicTank"
            };

            // Lists the same units as available minus "Infantry", held in a separate list object,
            // unlike levels 8 and 9.
            playerUnlockedUnits = new List<string>()
            {
                "Soldier", "Trike", "Quad", "Harverster", "MCV", "Tank", "Launcher", "SiegeTank", "SonicTank"
            };

            // Same entries and ranges as level 6, with Trike and Quad in swapped order.
            enemyVehicles = new List<UnitChance>()
            {
                new UnitChance("SiegeTank", 0, 39),
                new UnitChance("Tank", 40, 79),
                new UnitChance("Launcher", 80, 100),
                new UnitChance("Trike", 80, 100),
                new UnitChance("Quad", 80, 100)
            };

            enemyTroopers = new List<UnitChance>()
            {
                new UnitChance("Troopers", 0, 79),
                new UnitChance("Trooper", 80, 100),
            };

            if (isLoadGround)
            {
                LoadGround(mapPaths[TAG]);
            }
        }

        public override String GetTag()
        {
            return TAG;
        }
    }

    public class AtreidesLevel_8 : BaseLevel
    {
        public const String TAG = "Atreides Level 8";

        public AtreidesLevel_8(bool isLoadGround)
        {
            playerCredits = 2000;
            enemyCredits = 2000;
            amountOfUnitsToAttack = 2;
            amountOfVehiclesForEnemy = 2;
            changeProbabilityOfVehicleAmount = 0;
            waitTimeAI = 560;
            // Raised from 0.45f to 0.6f; level 9 goes to 0.7f.
            AIcheatRating = 0.6f;

            playerAvailableBuildings = new List<string>()
            {
                "Concrete2x2", "Windtrap", "Refinery", "Outpost", "SpiceSilo", "Vehicle", "Barracks", "WallPoint", "Turret", "R-Turret", "Repair", "Hi-Tech", "Starport"    
            };

            playerAvailableUnits = new List<string>()
            {
                "Soldier","Infantry", "Trike", "Quad", "Harverster", "MCV", "Tank", "Launcher", "SiegeTank", "SonicTank"
            };

            // Both fields now refer to one list, so both getters return the same object and an
            // item added through either shows in both; "Infantry" counts as unlocked here.
            playerUnlockedUnits = playerAvailableUnits;

            // Devastator takes the 40 to 79 band instead of Tank, which now shares 80 to 100 with
            // Launcher.
            enemyVehicles = new List<UnitChance>()
            {
                new UnitChance("SiegeTank", 0, 39),
                new UnitChance("Devastator", 40, 79),
                new UnitChance("Launcher", 80, 100),
                new UnitChance("Tank", 80, 100)
            };

            enemyTroopers = new List<UnitChance>()
            {
                new UnitChance("Troopers", 0, 79),
                new UnitChance("Trooper", 80, 100),
            };

            if (isLoadGround)
            {
                LoadGround(mapPaths[TAG]);
            }
        }

        public override String GetTag()
        {
            return TAG;
        }
    }

   public class AtreidesLevel_9 : BaseLevel
    {
        public const String TAG = "Atreides Level 9";

        public AtreidesLevel_9(bool isLoadGround)
        {
            playerCredits = 2500;
            enemyCredits = 2500;
            amountOfUnitsToAttack = 8;
            amountOfVehiclesForEnemy = 4;
            // Highest values among the levels: 70 here and 0.7f for AIcheatRating.
            changeProbabilityOfVehicleAmount = 70;
            waitTimeAI = 480;
            AIcheatRating = 0.7f;

            playerAvailableBuildings = new List<string>()
            {
                "Concrete2x2", "Windtrap", "Refinery", "Outpost", "SpiceSilo", "Vehicle", "Barracks", "WallPoint", "Turret", "R-Turret", "Repair", "Hi-Tech", "Starport"    
            };

            playerAvailableUnits = new List<string>()
            {
                "Soldier","Infantry", "Trike", "Quad", "Harverster", "MCV", "Tank", "Launcher", "SiegeTank", "SonicTank"
            };

            // Shares one list object between available and unlocked units, as in level 8.
            playerUnlockedUnits = playerAvailableUnits;

            // Same entries and ranges as level 8.
            enemyVehicles = new List<UnitChance>()
            {
                new UnitChance("SiegeTank", 0, 39),
                new UnitChance("Devastator", 40, 79),
                new UnitChance("Launcher", 80, 100),
                new UnitChance("Tank", 80, 100),
            };

            enemyTroopers = new List<UnitChance>()
            {
                new UnitChance("Troopers", 0, 79),
                new UnitChance("Trooper", 80, 100),
            };

            if (isLoadGround)
            {
                LoadGround(mapPaths[TAG]);
            }
        }

        public override String GetTag()
        {
            return TAG;
        }
    }
}

/*
 * Collects building names as string constants, fixed lists built from them, and static helpers.
 * The helpers check whether a name is a building and which units a building can still unlock.
 * Unlock checks combine ActionObjectInformation.GetUnitsFor for the building with the unit names
 * LevelFactory reports for the active scene's level. That level information is fetched again on
 * every call.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Buildings
{
    #region Variables
    /// <summary>
    /// Repair cost per missing health point in BaseBuildings.Fix, truncated to int there.
    /// </summary>
    public const float FIXING_PERSENT = 0.45f;
    public const int DAMAGE = 9999999; 

    public const string CENTER = "Center";
    public const string REFINERY = "Refinery";
    public const string STARPORT = "Starport";
    public const string TURRET = "Turret";
    public const string RTURRET = "R-Turret";
    public const string OUTPOST = "Outpost";
    public const string BARRACKS = "Barracks";
    public const string WINDTRAP = "Windtrap";
    public const string PALACE = "Palace";
    public const string CONCRETE1X1 = "Concrete1x1";
    public const string CONCRETE2X2 = "Concrete2x2";
    public const string SPICE_SILO = "SpiceSilo";
    public const string HITECH = "Hi-Tech";
    public const string REPAIR = "Repair";
    public const string VEHICLE = "Vehicle";
    public const string WALL = "WallPoint";

    public const string BUILDING_AREA_1X1 = "Building Area 1x1";
    public const string BUILDING_AREA_2X2 = "Building Area 2x2";
    public const string BUILDING_AREA_3X2 = "Building Area 3x2";
    public const string BUILDING_AREA_3X3 = "Building Area 3x3";

    /// <summary>
    /// Twelve names: every entry of buildings except OUTPOST, WALL and both concretes.
    /// </summary>
    public static readonly string[] ArrayNotWallAndConrete = new string[]
    {
        REPAIR,
        VEHICLE,
        CENTER,
        REFINERY,
        BARRACKS,
        STARPORT,
        WINDTRAP,
        PALACE,
        SPICE_SILO,
        HITECH,
        TURRET, 
        RTURRET,
    };

    /// <summary>
    /// Backs IsBuilding with the sixteen building names; the building-area constants are not
    /// included.
    /// </summary>
    static List<string> buildings = new List<string>{
                                                        CENTER, 
                                                        REFINERY, 
                                                        STARPORT, 
                                                        TURRET, 
                                                        RTURRET, 
                                                        OUTPOST, 
                                                        BARRACKS, 
                                                        WINDTRAP, 
                                                        PALACE, 
                                                        CONCRETE1X1, 
                                                        CONCRETE2X2, 
                                                        SPICE_SILO, 
                                                        HITECH,
                                                        REPAIR,
                                                        VEHICLE,
                                                        WALL,
                                                    };

    // sorted by priority to buy
    public static readonly List<string> strongOrder = new List<string> {
                                                                           CONCRETE2X2,
                                                                           WINDTRAP, 
                                                                           REFINERY, 
                                                                           OUTPOST,
                                                                           SPICE_SILO,
                                                                           VEHICLE,
                                                                           BARRACKS,
                                                                           WALL,
                                                                           TURRET, 
                                                                           RTURRET,
                                                                           REPAIR,
                                                                           HITECH,
                                                                           STARPORT,
                                                                           PALACE,
                                                                                   };
    #endregion

    public static bool IsBuilding(string item)
    {
        // Exact, case-sensitive match: "Barracks" is true, while a full tag from Barracks.GetTag
        // is false.
        return buildings.Contains(item);
    }

    public static bool IsUnitAvailable(string unit)
    {
        // Looks up the level by the active scene's name on each call.
        return LevelFactory.GetLevelInformation(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, false).GetPlayerAvailableUnits().Contains(unit);
    }
    
    /// <summary>
    /// Determines whether this instance is unlocked all for specified building.
    /// </summary>
    /// <returns><c>true</c> if this instance is unlocked all; otherwise, <c>false</c>.</returns>
    /// <param name="building">Building.</param>
    public static bool IsUnlockedAll(IBuilding building, List<string> currentUnlockedItems)
    {
        List<string> availableForBuilding = new List<string>();
        List<string> items = ActionObjectInformation.GetUnitsFor(building);
        List<string> available = LevelFactory.GetLevelInformation(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, false).GetPlayerAvailableUnits();

        // A building that makes no units counts as fully unlocked.
        if (items.Count == 0)
        {
            return true;
        }
       
        //get the information about the available items
        for (int i = 0; i < items.Count; i++)
        {
            for (int j = 0; j < available.Count; j++)
            {
                if (items[i] == available[j])
                {
                    availableForBuilding.Add(items[i]);
                }
            }
        }

        if (currentUnlockedItems.Count > availableForBuilding.Count)
        {
            Debug.LogWarning("[IsUnlockedAll] currentUnlockedItems.Length > availableForBuilding.Count");
        }

        // Only counts are compared, not names. For four units of which two are allowed, any two
        // unlocked entries give true. More unlocked than allowed logs a warning and gives false.
        return currentUnlockedItems.Count == availableForBuilding.Count;
    }

    public static string GetNextBlockedItem(IBuilding building, List<string> currentUnlockedItems)
    {
        if (!IsUnlockedAll(building, currentUnlockedItems))
        {
            List<string> items = ActionObjectInformation.GetUnitsFor(building);
       
            // Returns the first unit, in GetUnitsFor order, not yet unlocked and allowed by the
            // level. It returns string.Empty when everything counts as unlocked or no unit
            // qualifies.
            for (int i = 0; i < items.Count; i++)
            {
                if (!currentUnlockedItems.Contains(items[i]) && IsUnitAvailable(items[i]))
                {
                    return items[i];
                }
            }
        }

        return string.Empty;
    }
}

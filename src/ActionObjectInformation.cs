/*
 * Static lookup tables keyed by item-name strings give each unit or building its price, energy,
 * health, damage, build time, icon names and footprint. Size tables turn a World.Dimensions value
 * into a cell count, a width, a height or a Vector2. GetUnitsFor reads a building's tag through
 * TagParser to get its faction and name, then returns what that building can produce. Most getters
 * check the key first and, for an unknown key, log an error and return 0, null or _1x1_. Keys must
 * match exactly, including case, spaces and hyphens, so one item name has to be spelled the same
 * in every table.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class ActionObjectInformation
{
    /// <summary>
    /// Price of every unit and building. Several entries are 0, so a 0 from GetPrice is not a sure
    /// sign of an unknown name, because the error log is what tells the two apart.
    /// </summary>
    private static Dictionary<string, int> prices = new Dictionary<string, int>()
        {
            {"Soldier", 60},
            {"Infantry", 100},
            {"Trooper", 100},
            {"Troopers", 200},
            {"Trike", 150},
            {"Quad", 200},
            {"Harverster", 300},
            {"Tank", 300},
            {"Launcher", 450},
            {"SiegeTank", 600},
            {"MCV", 400},
            {"SonicTank", 600},
            {"Deviator", 750},
            {"Devastator", 800},
            {"Carryall", 800},
            {"Thopter", 600},
            {"Worm", 100},
            {"Free Men", 0},
            {"Saboteur", 0},
            {"Death Heand", 0},
            {"Concrete1x1", 15},
            {"Concrete2x2", 15},
            {"Windtrap", 300},
            {"Refinery", 400},
            {"Outpost", 400},
            {"SpiceSilo", 150},
            {"Vehicle", 400},
            {"Barracks", 300},
            {"WallPoint", 50},
            {"Turret", 125},
            {"R-Turret", 250},
            {"Repair", 700},
            {"Hi-Tech", 500},
            {"Starport", 500},
            {"Palace", 999},
            {"Center", 0}
        };

    /// <summary>
    /// Energy per building only; unit names are absent, so GetEnergy on a unit logs an error and
    /// returns 0. Windtrap is the only positive entry, and every other entry is zero or negative.
    /// </summary>
    private static Dictionary<string, int> energies = new Dictionary<string, int>()
        {
            {"Concrete1x1", 0},
            {"Concrete2x2", 0},
            {"Windtrap", 100},
            {"Refinery", -30},
            {"Outpost", -30},
            {"SpiceSilo", -5},
            {"Vehicle", -20},
            {"Barracks", -10},
            {"WallPoint", 0},
            {"Turret", -10},
            {"R-Turret", -20},
            {"Repair", -20},
            {"Hi-Tech", -35},
            {"Starport", -50},
            {"Palace", -80},
            {"Center", 0}
        };

    /// <summary>
    /// Health for every unit and building name that also has a price. Both tables hold the same set
    /// of keys.
    /// </summary>
    private static Dictionary<string, int> healthes = new Dictionary<string, int>()
        {
            {"Soldier", 50},
            {"Infantry", 110},
            {"Trooper", 45},
            {"Troopers", 110},
            {"Trike", 100},
            {"Quad", 130},
            {"Harverster", 150},
            {"Tank", 200},
            {"Launcher", 100},
            {"SiegeTank", 300},
            {"MCV", 150},
            {"SonicTank", 110},
            {"Deviator", 120},
            {"Devastator", 400},
            {"Carryall", 100},
            {"Thopter", 5},
            {"Worm", 300},
            {"Free Men", 90},
            {"Saboteur", 40},
            {"Death Heand", 70},
            {"Concrete1x1", 40},
            {"Concrete2x2", 40},
            {"Windtrap", 400},
            {"Refinery", 900},
            {"Outpost", 1000},
            {"SpiceSilo", 300},
            {"Vehicle", 800},
            {"Barracks", 600},
            {"WallPoint", 140},
            {"Turret", 250},
            {"R-Turret", 500},
            {"Repair", 1800},
            {"Hi-Tech", 1000},
            {"Starport", 1000},
            {"Palace", 2000},
            {"Center", 1000}
        };

    /// <summary>
    /// Only units and the two turrets have damage entries. Asking for any other building logs an
    /// error and returns 0, the same value that non-attacking units such as "MCV" store explicitly.
    /// </summary>
    private static Dictionary<string, int> damages = new Dictionary<string, int>()
        {
            {"Soldier", 4},
            {"Infantry", 4},
            {"Trooper", 8},
            {"Troopers", 8},
            {"Trike", 8},
            {"Quad", 10},
            {"Harverster", 0},
            {"Tank", 38},
            {"Launcher", 112},
            {"SiegeTank", 45},
            {"MCV", 0},
            {"SonicTank", 90},
            {"Deviator", 0},
            {"Devastator", 60},
            {"Carryall", 0},
            {"Thopter", 75},
            {"Worm", int.MaxValue},
            {"Free Men", 8},
            {"Saboteur", 150},
            {"Death Heand", 150},

            {"R-Turret", 112},
            {"Turret", 45},
        };

    /// <summary>
    /// Build time for every item. All units share 1, and buildings range from 2 to 18. Integer
    /// literals such as 6 and 13 convert implicitly to float, and "Center" is 0.
    /// </summary>
    private static Dictionary<string, float> creatingTime = new Dictionary<string, float>()
        {
            {"Soldier", 1f},
            {"Infantry", 1f},
            {"Trooper", 1f},
            {"Troopers", 1f},
            {"Worm", 1f},
            {"Tank", 1f},
            {"SonicTank", 1f},
            {"SiegeTank", 1f},
            {"Devastator", 1f},
            {"Quad", 1f},
            {"Launcher", 1f},
            {"Carryall", 1f},
            {"Thopter", 1f},
            {"MCV", 1f},
            {"Harverster", 1f},
            {"Trike", 1f},
            {"Deviator", 1f},
            {"Free Men", 1f},
            {"Saboteur", 1f},
            {"Death Heand", 1f},

            {"Concrete2x2", 2f},
            {"Windtrap", 6},
            {"Refinery", 10f},
            {"Outpost", 10f},
            {"SpiceSilo", 6f},
            {"Vehicle", 13},
            {"Barracks", 10f},
            {"WallPoint", 5f},
            {"Turret", 9f},
            {"R-Turret", 12f},
            {"Repair", 11f},
            {"Hi-Tech", 16f},
            {"Starport", 16},
            {"Palace", 18},
            {"Concrete1x1", 2},
            {"Center", 0}
        };

    /// <summary>
    /// Each value joins the small and big icon names with the "(*)" separator. GetSmallIconName and
    /// GetBigIconName split on that separator. "RaiderTrike" appears here and in itemSizes but in
    /// none of the stat tables.
    /// </summary>
    private static Dictionary<string, string> smallAndBigIconNames = new Dictionary<string, string>()
        {
            {"Saboteur", "Saboteur icon" + "(*)" + "saboteur"},
            {"Free Men", "Free men icon" + "(*)" + "free_men"},
            {"Death Heand", "Death hand icon" + "(*)" + "death_hand"},
            {"Soldier", "Soldier icon" + "(*)" + "soldier"},
            {"Infantry", "Infantry icon" + "(*)" + "infantry"},
            {"Trooper", "Trooper icon" + "(*)" + "trooper"},
            {"Troopers", "Trooper icon" + "(*)" + "troopers"},
            {"Worm", "Worm icon" + "(*)" + "sandworm"},
            {"Tank", "Tank icon" + "(*)" + "tank"},
            {"SonicTank", "Sonic tank icon" + "(*)" + "sonic_tank"},
            {"SiegeTank", "Heavy tank icon" + "(*)" + "heavy_tank"},
            {"Devastator", "Devastator icon" + "(*)" + "devastator"},
            {"Deviator", "Deviator icon" + "(*)" + "deviator"},
            {"Quad", "Quad icon" + "(*)" + "quad"},
            {"Launcher", "Launcher icon" + "(*)" + "launcher"},
            {"Carryall", "Carryall icon" + "(*)" + "carryall"},
            {"Thopter", "Thopter icon" + "(*)" + "thopter"},
            {"MCV", "MCV icon" + "(*)" + "mcv"},
            {"Harverster", "Harvester icon" + "(*)" + "harvester"},
            {"Trike", "Trike icon" + "(*)" + "trike"},
            {"RaiderTrike", "Raid trike icon" + "(*)" + "raider_trike"},
            {"Concrete2x2", "Concrete icon" + "(*)" + "slab"},
            {"Windtrap", "Windtrap icon" + "(*)" + "windtrap"},
            {"Refinery", "Refinery icon" + "(*)" + "refinery"},
            {"Outpost", "Outpost icon" + "(*)" + "outpost"},
            {"SpiceSilo", "Spice silo icon" + "(*)" + "spice_silo"},
            {"Vehicle", "Factory icon" + "(*)" + "light_factory"},
            {"Barracks", "Barracs icon" + "(*)" + "barracks"},
            {"WallPoint", "Wall icon" + "(*)" + "wall"},
            {"Turret", "Turret icon" + "(*)" + "turret"},
            {"R-Turret", "R turret icon" + "(*)" + "r_turret"},
            {"Repair", "Repair icon" + "(*)" + "repair"},
            {"Hi-Tech", "Hi - tech icon" + "(*)" + "hi_tech"},
            {"Starport", "Starport icon" + "(*)" + "starport"},
            {"Palace", "Palace icon" + "(*)" + "palace"},
            {"Concrete1x1", "Concrete icon" + "(*)" + "slab"},
            {"Center", "Constraction yard icon" + "(*)" + "const_yard"}
        };

    /// <summary>
    /// Footprint of each item on the grid. Every unit is _1x1_, and only buildings use the larger
    /// sizes.
    /// </summary>
    private static Dictionary<string, World.Dimensions> itemSizes = new Dictionary<string, World.Dimensions>()
        {
            {"Concrete2x2", World.Dimensions._2x2_},
            {"Windtrap", World.Dimensions._2x2_},
            {"Refinery", World.Dimensions._3x2_},
            {"Outpost", World.Dimensions._2x2_},
            {"SpiceSilo", World.Dimensions._2x2_},
            {"Vehicle", World.Dimensions._3x2_},
            {"Barracks", World.Dimensions._2x2_},
            {"WallPoint", World.Dimensions._1x1_},
            {"Turret", World.Dimensions._1x1_},
            {"R-Turret", World.Dimensions._1x1_},
            {"Repair", World.Dimensions._3x2_},
            {"Hi-Tech", World.Dimensions._2x2_},
            {"Starport", World.Dimensions._3x3_},
            {"Palace", World.Dimensions._3x3_},
            {"Concrete1x1", World.Dimensions._1x1_},
            {"Center", World.Dimensions._2x2_},

            {"Saboteur", World.Dimensions._1x1_},
            {"Soldier", World.Dimensions._1x1_},
            {"Infantry", World.Dimensions._1x1_},
            {"Trooper", World.Dimensions._1x1_},
            {"Troopers", World.Dimensions._1x1_},
            {"Worm", World.Dimensions._1x1_},
            {"Tank", World.Dimensions._1x1_},
            {"SonicTank", World.Dimensions._1x1_},
            {"SiegeTank", World.Dimensions._1x1_},
            {"Devastator", World.Dimensions._1x1_},
            {"Deviator", World.Dimensions._1x1_},
            {"Quad", World.Dimensions._1x1_},
            {"Launcher", World.Dimensions._1x1_},
            {"Carryall", World.Dimensions._1x1_},
            {"Thopter", World.Dimensions._1x1_},
            {"MCV", World.Dimensions._1x1_},
            {"Harverster", World.Dimensions._1x1_},
            {"Trike", World.Dimensions._1x1_},
            {"RaiderTrike", World.Dimensions._1x1_}
        };

    /// <summary>
    /// Number of grid cells a footprint covers, which is width times height. For example, _3x2_
    /// gives 3·2 = 6 and _3x3_ gives 9.
    /// </summary>
    private static Dictionary<World.Dimensions, int> conretesInSize = new Dictionary<World.Dimensions, int>()
        {
            {World.Dimensions._1x1_, 1},
            {World.Dimensions._2x2_, 4},
            {World.Dimensions._3x2_, 6},
            {World.Dimensions._3x3_, 9}
        };

    /// <summary>
    /// Stores width and height as a "width height" string. GetBuildingWidth and GetBuildingHeight
    /// split it on the space and parse one part each.
    /// </summary>
    private static Dictionary<World.Dimensions, string> buildingWidthAndHeight = new Dictionary<World.Dimensions, string>()
        {
            {World.Dimensions._1x1_, "1 1"},
            {World.Dimensions._2x2_, "2 2"},
            {World.Dimensions._3x2_, "3 2"},
            {World.Dimensions._3x3_, "3 3"}
        };

    /// <summary>
    /// Same footprints as Vector2, with x as width and y as height. For example, _3x2_ becomes (3,
    /// 2).
    /// </summary>
    private static Dictionary<World.Dimensions, Vector2> sizeToVector2 = new Dictionary<World.Dimensions, Vector2>()
        {
            {World.Dimensions._1x1_, Vector2.one},
            {World.Dimensions._2x2_, Vector2.one * 2f},
            {World.Dimensions._3x2_, new Vector2(3f, 2f)},
            {World.Dimensions._3x3_, Vector2.one * 3f}
        };

    /// <summary>
    /// The three factions' vehicle lists are the same except for the seventh entry, which is
    /// "SonicTank", "Devastator" or "Deviator".
    /// </summary>
    private static Dictionary<string, List<string>> fractionVehicleUnits = new Dictionary<string, List<string>>()
    {
        {"Atreides", 
            new List<string>() 
            { 
                "Trike", 
                "Quad", 
                "Harverster",
                "Tank",
                "SiegeTank",
                "Launcher", 
                "SonicTank",
                "MCV"
            }
        },
        {"Harkonnen", 
            new List<string>() 
            { 
                "Trike", 
                "Quad", 
                "Harverster",
                "Tank",
                "SiegeTank",
                "Launcher", 
                "Devastator",
                "MCV"
            }
        },
        {"Ordos", 
            new List<string>() 
            { 
                "Trike", 
                "Quad", 
                "Harverster",
                "Tank",
                "SiegeTank",
                "Launcher",
                "Deviator",
                "MCV"
            }
        }
    };

    /// <summary>
    /// Atreides and Ordos share the same two infantry names, and Harkonnen uses "Trooper" and
    /// "Troopers".
    /// </summary>
    private static Dictionary<string, List<string>> fractionBarrackUnits = new Dictionary<string, List<string>>()
    {
        {"Atreides", 
            new List<string>() 
            { 
                "Soldier",
                "Infantry"
            }
        },
        {"Harkonnen", 
            new List<string>() 
            { 
                "Trooper",
                "Troopers"
            }
        },
        {"Ordos", 
            new List<string>() 
            { 
                "Soldier",
                "Infantry"
            }
        }
    };

    /// <summary>
    /// The Hi-Tech and Starport lists are the same for all factions, so GetUnitsFor does not look
    /// at the faction for them.
    /// </summary>
    private static List<string> hiTechUnits = new List<string>() { "Carryall", "Thopter" };

    private static List<string> starportUnits = new List<string>() { "Thopter", "Launcher", "Tank", "SiegeTank", "Trike", "Quad", "Harverster", "MCV" };

    /// <summary>
    /// Each faction has exactly one palace unit.
    /// </summary>
    private static Dictionary<string, List<string>> fractionPalaceUnits = new Dictionary<string, List<string>>()
        {
            {"Atreides", new List<string>() { "Free Men" } },
            {"Harkonnen", new List<string>() { "Death Heand" } },
            {"Ordos", new List<string>() { "Saboteur" } }
        };

    /// <summary>
    /// Both the faction and the object name come from the building's tag. The cast to IActionObject
    /// assumes the building also implements that interface. Production buildings get the stored
    /// list itself, not a copy, so a caller that changes it changes the table for every later call.
    /// A faction missing from a faction table throws KeyNotFoundException, because those lookups
    /// are not guarded.
    /// </summary>
    public static List<string> GetUnitsFor(IBuilding building)
    {
        string fracton = TagParser.GetFraction((building as IActionObject).GetTag());
        string buildingName = TagParser.GetObjectName((building as IActionObject).GetTag());

        switch (buildingName)
        {
            case "Concrete1x1":
                return new List<string>();
            case "Concrete2x2":
                return new List<string>();
            case "Windtrap":
                return new List<string>();
            case "Refinery":
                return new List<string>();
            case "Outpost":
                return new List<string>();
            case "SpiceSilo":
                return new List<string>();
            case "Vehicle":
                return fractionVehicleUnits[fracton];
            case "Barracks":
                return fractionBarrackUnits[fracton];
            case "WallPoint":
                return new List<string>();
            case "Turret":
                return new List<string>();
            case "R-Turret":
                return new List<string>();
            case "Repair":
                return new List<string>();
            case "Hi-Tech":
                return hiTechUnits;
            case "Starport":
                return starportUnits;
            case "Palace":
                return fractionPalaceUnits[fracton];
            case "Center":
                return new List<string>();
            // Unknown names log a warning rather than an error and still return a fresh empty
            // list, so callers never receive null.
            default:
                Debug.LogWarning("Unknown building: " + buildingName);
                return new List<string>();
        }
    }

    /// <summary>
    /// Unknown names fall back to _1x1_, so a mistyped building still gets a one-cell footprint
    /// instead of failing.
    /// </summary>
    public static World.Dimensions GetItemSize(string item)
    {
        if (itemSizes.ContainsKey(item))
        {
            return itemSizes[item];
        }

        Debug.LogError("[ActionObjectInformation] Unknown item name: " + item);
        return World.Dimensions._1x1_;
    }

    public static int GetConcretesInSize(World.Dimensions size)
    {
        if (conretesInSize.ContainsKey(size))
        {
            return conretesInSize[size];
        }

        Debug.LogError("[ActionObjectInformation] Unknown size: " + size);
        return 0;
    }

    /// <summary>
    /// For example, _3x2_ maps to "3 2"; splitting on ' ' gives ["3", "2"], and index 0 parses to a
    /// width of 3.
    /// </summary>
    public static int GetBuildingWidth(World.Dimensions size)
    {
        if (buildingWidthAndHeight.ContainsKey(size))
        {
            return int.Parse(buildingWidthAndHeight[size].Split(' ')[0]);
        }

        Debug.LogError("[ActionObjectInformation] Unknown size: " + size);
        return 0;
    }

    /// <summary>
    /// Reads the second part of the same string, so _3x2_ gives a height of 2.
    /// </summary>
    public static int GetBuildingHeight(World.Dimensions size)
    {
        if (buildingWidthAndHeight.ContainsKey(size))
        {
            return int.Parse(buildingWidthAndHeight[size].Split(' ')[1]);
        }

        Debug.LogError("[ActionObjectInformation] Unknown size: " + size);
        return 0;
    }

    /// <summary>
    /// Unlike the other getters there is no key check here, so a size missing from the table throws
    /// KeyNotFoundException instead of logging.
    /// </summary>
    public static Vector2 GetSizeToVector2(World.Dimensions size)
    {
        return sizeToVector2[size];
    }

    public static int GetPrice(string itemName)
    {
        if (prices.ContainsKey(itemName))
        {
            return prices[itemName];
        }

        Debug.LogError("[ActionObjectInformation] Unknown item name: " + itemName);
        return 0;
    }

    public static int GetEnergy(string building)
    {
        if (energies.ContainsKey(building))
        {
            return energies[building];
        }

        Debug.LogError("[ActionObjectInformation] Unknown building name: " + building);
        return 0;
    }

    public static int GetHealth(string item)
    {
        if (healthes.ContainsKey(item))
        {
            return healthes[item];
        }

        Debug.LogError("[ActionObjectInformation] Unknown item name: " + item);
        return 0;
    }

    public static int GetDamage(string item)
    {
        if (damages.ContainsKey(item))
        {
            return damages[item];
        }

        Debug.LogError("[ActionObjectInformation] Unknown item name: " + item);
        return 0;
    }

    public static float GetCreatingTime(string itemName)
    {
        if (creatingTime.ContainsKey(itemName))
        {
            return creatingTime[itemName];
        }

        Debug.LogError("[ActionObjectInformation] Unknown item name: " + itemName);
        return 0;
    }

    /// <summary>
    /// For "Saboteur", the value "Saboteur icon(*)saboteur" splits into ["Saboteur icon",
    /// "saboteur"], and index 0, "Saboteur icon", is returned.
    /// </summary>
    public static string GetSmallIconName(string itemName)
    {
        if (smallAndBigIconNames.ContainsKey(itemName))
        {
            string[] splited = smallAndBigIconNames[itemName].Split(new string[1] { "(*)" }, StringSplitOptions.RemoveEmptyEntries);
            return splited[0];
        }

        Debug.LogError("[ActionObjectInformation] Unknown item name: " + itemName);
        return null;
    }

    /// <summary>
    /// Returns the part after "(*)", so "Saboteur" gives "saboteur". Both icon getters return null
    /// for an unknown name.
    /// </summary>
    public static string GetBigIconName(string itemName)
    {
        if (smallAndBigIconNames.ContainsKey(itemName))
        {
            string[] splited = smallAndBigIconNames[itemName].Split(new string[1] { "(*)" }, StringSplitOptions.RemoveEmptyEntries);
            return splited[1];
        }

        Debug.LogError("[ActionObjectInformation] Unknown item name: " + itemName);
        return null;
    }
}

/*
 * Asks buildings to produce named items, passing along the list of friends. The list overload
 * gives each unit to the first building in the dictionary that accepts it. The single overload
 * asks one given building. Neither keeps any state between calls.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ActionObjectCreator
{
    /// <summary>
    /// Tries each unit once against the buildings in the dictionary's value order. A unit that no
    /// building accepts is skipped without any message.
    /// </summary>
    public static void CreateUnits(List<string> units, List<string> friends, Dictionary<int, IActionObject> employerBuildings)
    {
        IActionObject[] buildingsArray = new IActionObject[employerBuildings.Count];
        // Copying the values into an array gives the inner loop indexed access over a fixed
        // snapshot of the buildings.
        employerBuildings.Values.CopyTo(buildingsArray, 0);

        for (int i = 0; i < units.Count; i++)
        {
            for (int j = 0; j < buildingsArray.Length; j++)
            {
                // The "as" cast yields null both for a null entry and for an object that does not
                // implement IBuilding. Both cases land in the warning branch.
                IBuilding building = buildingsArray[j] as IBuilding;

                if (building != null)
                {
                    if (building.CanBuild(units[i]))
                    {
                        building.BuildItem(units[i], friends.ToArray());
                        // Stopping at the first accepting building means each unit is built at
                        // most once, even when several buildings could build it.
                        break;
                    }
                }
                else
                {
                    Debug.LogWarning("[ActionObjectCreator] Building = null");
                }
            }
        }
    }

    /// <summary>
    /// Does the same check and build as the list overload, but for one unit and one building. A
    /// building that refuses the unit is ignored silently.
    /// </summary>
    public static void CreateUnits(string unit, List<string> friends, IActionObject building)
    {
        IBuilding factoryBuilding = building as IBuilding;

        if (factoryBuilding != null)
        {
            if (factoryBuilding.CanBuild(unit))
            {
                factoryBuilding.BuildItem(unit, friends.ToArray());
            }
        }
        else
        {
            Debug.LogWarning("[ActionObjectCreator] Building = null");
        }
    }
}

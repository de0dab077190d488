/*
 * Helpers for choosing which of a player's buildings to deal with first. GetPriorityBuildings
 * narrows the list to the highest-ranked building kind present, and SortPriorityBuildings orders
 * buildings by distance from the enemy's source point.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseAI  {
    public enum Order
    {
        None = 0,

        AllUnitsAttack,
        UnitsAttack80And20
    };
	

    /// <summary>
    /// Earlier entries rank higher; matching is by substring of the building tag.
    /// </summary>
    public static readonly string[] buildingPriority = new string[] {
        "Repair", "Vehicle", "Barracks", "Windtrap", "Refinery", "Starport", "Center"
    };
	public 		Enemy 	enemy;
    /// <summary>
    /// Finds the first keyword that any building tag contains, then returns every building
    /// containing that keyword. Example: tags Windtrap1, Refinery2, Windtrap3 match no Repair,
    /// Vehicle or Barracks, so the two Windtraps are returned. With no match, the full building
    /// list is returned unchanged.
    /// </summary>
    public List<IActionObject> GetPriorityBuildings(string player)
    {
        
        List<IActionObject> list = new List<IActionObject>();
        List<IActionObject> buildings = World.world.GetPlayerBuildings(player, null);

        bool found = false;
        string itemPriority = string.Empty;
        for (int i = 0; i < buildingPriority.Length && !found; i++) {
            for (int j = 0; j < buildings.Count && !found; j++) {
                if (buildings[j].GetTag().Contains(buildingPriority[i])) {
                    found = true;
                    itemPriority = buildingPriority[i];
                    break;
                }
            }
        }
        if (found) // Мы нашли самый приоритетный
        {
            for (int i = 0; i < buildings.Count; i++) {
                if (buildings[i].GetTag().Contains(itemPriority))
                {
                    list.Add(buildings[i]);
                }
            }
            // Здесь теперь будут только самые приоритетные 
            return list;
        }
        
        return buildings;
    }
    /// <summary>
    /// Requires enemy to be set. Uses Chebyshev distance from the enemy's source point, nearest
    /// first; the order of buildings at equal distance is not fixed.
    /// </summary>
    public List<IActionObject> SortPriorityBuildings(List<IActionObject> buildings)
    {
        Point base_p = enemy.GetSourcePoint();

        var dists = new List<DistIndex>();
        for (int i = 0; i < buildings.Count; i++) {
            Point pb = buildings[i].GetPosition();

            int dist_i = Mathf.Max(Mathf.Abs(pb.row - base_p.row), Mathf.Abs(pb.column - base_p.column));
            dists.Add(new DistIndex(dist_i, i));
        }
        dists.Sort((x, y) => x.dist.CompareTo(y.dist));

        List<IActionObject> results = new List<IActionObject>();
        for (int i = 0; i < buildings.Count; i++)
        {
            // dists holds one entry per building, so indexing it up to buildings.Count stays in
            // range.
            results.Add(buildings[dists[i].index]);
        }

        if (results.Count != buildings.Count) {
            Debug.LogError("results.Count != buildings.Count");
        }
        string dbg = null;
        for (int i = 0; i < dists.Count; i++) {
            dbg += dists[i].dist + " ";
        }

        return results;
    }
    /// <summary>
    /// Pairs a distance with the building's original index so sorting can reorder the building
    /// references.
    /// </summary>
    public class DistIndex
    {
        public int dist, index;

        public DistIndex(int dist, int index) {
            this.dist = dist;
            this.index = index;
        }
    }
}

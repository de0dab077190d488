/*
 * Ranks unit names by a fixed build-priority table. Names are returned highest priority first, and
 * names missing from the table are dropped.
 */
using UnityEngine;
using System.Collections.Generic;

public static class AIData {

	private static readonly Dictionary<string, int> unitsBuildPriority = new Dictionary<string, int> () { 
		{"Carryall",	10}, 	{"Thopter",	20}, 	{"Infantry", 5},
		{"Troopers", 	10}, 	{"Soldier", 5}, 	{"Trooper", 10},
		{"Saboteur", 	10}, 	{"Launcher",25}, 	{"Deviator",25},
		{"Tank", 		20}, 	{"SiegeTank",25}, 	{"Devastator",30},
		{"SonicTank",   30}, 	{"Trike", 	15}, 	{"RaiderTrike", 15},
		{"Quad", 		15}, 	{"Harverster", 25}, {"MCV", 	 0}
	};

	/// <summary>
	/// Example: {"Trike", "Tank", "MCV", "Foo"} logs a warning for Foo and returns Tank (20), Trike
	/// (15), MCV (0).
	/// </summary>
	public static List<string> GetPreoritizedUnitsList(string[] units) {
		List<PriorityItem> list = new List<PriorityItem> ();
		for (int i = 0; i < units.Length; i++) {
			if (!unitsBuildPriority.ContainsKey (units[i])) {
				Debug.LogWarning ("Unit did not find: " + units[i]);
				continue;
			}
			int priority = unitsBuildPriority[units[i]];
			list.Add (new PriorityItem (priority, units[i]));
		}
		// Descending comparison; List.Sort is not stable, so names with equal priority may come
		// out in any order.
		list.Sort (delegate(PriorityItem x, PriorityItem y) { return y.priority.CompareTo (x.priority); });
		List<string> res = new List<string> ();
		for (int i = 0; i < list.Count; i++) {
			res.Add (list [i].item);
		}
		return res;
	}
}

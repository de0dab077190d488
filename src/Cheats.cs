/*
 * Maps typed cheat words to action strings, and level names to their passwords. An action string
 * is a bracketed label, the "(*)" marker, then an argument. GetAction returns that string for a
 * cheat, and GetActionPostfix pulls out the argument.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public static class Cheats
{	
	/// <summary>
	/// Each label ends in "(*)" so that GetActionPostfix can split off the argument appended after
	/// it.
	/// </summary>
	public static readonly string LoadLevelAction    = "[Load Level](*)";
	public static readonly string AddCreditsAction   = "[Add Credits](*)";
	public static readonly string ClearFogAction     = "[Clear Fog](*)";
	public static readonly string Diplomatic         = "DIPLOMATIC";
	public static readonly string SpiceDance         = "SPICEDANCE";
	public static readonly string EternalSun         = "ETERNALSUN";
	public static readonly string DeftHunter         = "DEFTHUNTER";
	public static readonly string FairMentat         = "FAIRMENTAT";
	public static readonly string ASHLIKENNY         = "ASHLIKENNY";
	public static readonly string SonicBlast         = "SONICBLAST";
	public static readonly string DuneRunner         = "DUNERUNNER";
	public static readonly string Splurgeola         = "SPLURGEOLA";
	public static readonly string Lookaround         = "LOOKAROUND";

	/// <summary>
	/// Each level cheat here is the same string that levelPasswords stores for that level, so
	/// GetLevelPassword returns the cheat whose action loads the level.
	/// </summary>
	private static readonly Dictionary<string, string> cheatAndActions = new Dictionary<string, string>()
	{
		{Diplomatic, LoadLevelAction + "Atreides Level 2"},
		{SpiceDance, LoadLevelAction + "Atreides Level 3"},
		{EternalSun, LoadLevelAction + "Atreides Level 4"},
		{DeftHunter, LoadLevelAction + "Atreides Level 5"},
		{FairMentat, LoadLevelAction + "Atreides Level 6"},
		{  ASHLIKENNY, LoadLevelAction + "Atreides Level 7"},
		{  SonicBlast, LoadLevelAction + "Atreides Level 8"},
		{  DuneRunner, LoadLevelAction + "Atreides Level 9"},
		{ Splurgeola,  AddCreditsAction + "25000"},
		{ Lookaround, ClearFogAction}

	};

	private static readonly Dictionary<string, string> levelPasswords = new Dictionary<string, string>()
	{
		{"Atreides Level 2", Diplomatic},
		{"Atreides Level 3", SpiceDance},
		{"Atreides Level 4", EternalSun},
		{"Atreides Level 5", DeftHunter},
		{"Atreides Level 6", FairMentat},
		{"Atreides Level 7",   ASHLIKENNY},
		{"Atreides Level 8",   SonicBlast},
		{"Atreides Level 9",   DuneRunner}
		
	};

	/// <summary>
	/// The dictionary is indexed directly, so an unlisted level such as "Atreides Level 1" throws
	/// KeyNotFoundException.
	/// </summary>
	public static string GetLevelPassword(string level)
	{
		return levelPasswords[level];
	}

	public static bool IsCheatOk(string cheat)
	{
		return cheatAndActions.ContainsKey(cheat);
	}

	/// <summary>
	/// An unknown cheat gets a warning and a message that has no "(*)" marker, so GetActionPostfix
	/// on it returns an empty string.
	/// </summary>
	public static string GetAction(string cheat)
	{
		if (!IsCheatOk(cheat)) Debug.LogWarning("Unknown cheat: " + cheat);
		return IsCheatOk(cheat) ? cheatAndActions[cheat] : "Unknown cheat: " + cheat;
	}

	/// <summary>
	/// Example: "[Load Level](*)Atreides Level 2" splits into "[Load Level]" and "Atreides Level
	/// 2". "[Clear Fog](*)" yields an empty postfix.
	/// </summary>
	public static string GetActionPostfix(string action)
	{
		if (!action.Contains("(*)")) return string.Empty;
		return action.Split(new string[] {"(*)"}, StringSplitOptions.None)[1];
	}
}

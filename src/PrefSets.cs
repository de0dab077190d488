/// <summary>
/// Key names and string values for the level to load and the show-support flag in player
/// preferences.
/// </summary>
public static class PrefSets {
	//Load Level
	public const string PREF_KEY_LOAD_LEVEL = "Load Level";
	public const string PREF_DEFAULT_LOAD_LEVEL = "NO LEVEL";

	//Show Support
	public const string PREF_KEY_SHOW_SUPPORT = "Show Support";
	public const string PREF_DEFAULT_SHOW_SUPPORT = "No";
	public const string PREF_YES_SHOW_SUPPORT = "Yes";
}

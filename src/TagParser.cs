using UnityEngine;

/// <summary>
/// Tags are three space-separated words: name, faction, number.
/// </summary>
public static class TagParser {

    // Return Name of objects ex.: "WindTrap red 1" => "WindTrap"
    public static string GetObjectName(string tag) {
        string[] words = tag.Split(' ');
        // A tag with fewer words than needed throws an index error in the getters below.
        return words[0];
    }

    // Return fractions of object ex.: "WindTrap red 1" => "red"
    public static string GetFraction(string tag) {
        string[] words = tag.Split(' ');
        return words[1];
    }

    // Return fractions and numbers of object ex.: "WindTrap red 1" => "red 1" 
    public static string GetFractionAndNumber(string tag) {
        string[] words = tag.Split(' ');
        return words[1] + " " + words[2];
    }

	// verifies the tag for additional spaces ex.: "WindTrap  red 1"
	public static bool IsTagOK(string tag) {

		// A double space yields an empty word, giving four words, so such a tag fails this check.
		string[] words = tag.Split(' ');
		if (words.Length == 3) {
			return true;
		} else {
			return false;
		}
	} 
}

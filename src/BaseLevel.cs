/*
 * Holds the settings of one level: credits, AI tuning values, the player's building and unit
 * lists, weighted enemy unit picks and an optional ground map. Subclasses fill these in their
 * constructors and may call LoadGround. The getters hand out the same list and array objects they
 * hold, without copying.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a unit name with a range of chance values, stored as given with no check that chanceMin is
/// below chanceMax.
/// </summary>
public class UnitChance
{
    public String unit;
    public int chanceMin;
    public int chanceMax;

    public UnitChance(String unit, int chanceMin, int chanceMax)
    {
        this.unit = unit;
        this.chanceMin = chanceMin;
        this.chanceMax = chanceMax;
    }
}

public abstract class BaseLevel
{
    /// <summary>
    /// Stays null, and Width and Height stay 0, until LoadGround runs.
    /// </summary>
    private byte[] groundItems;

    public int playerCredits;
    public int enemyCredits;
    public int extraHarversters;
    public int amountOfUnitsToAttack;
    public int amountOfVehiclesForEnemy;

    public float changeProbabilityOfVehicleAmount;
    public float waitTimeAI;
    public float AIcheatRating = 0.45f;

    protected List<String> playerAvailableBuildings;
    protected List<String> playerAvailableUnits;
    protected List<String> playerUnlockedUnits;

    protected List<UnitChance> enemyVehicles;
    protected List<UnitChance> enemyTroopers;


    public int Width { get; private set; }

    public int Height { get; private set; }

    public virtual string GetTag()
    {
        return "Base Level";
    }

    public byte[] GetGroundItems()
    {
        return groundItems;
    }

    public List<String> GetPlayerAvailableBuildings()
    {
        return playerAvailableBuildings;
    }

    public List<String> GetPlayerAvailableUnits()
    {
        return playerAvailableUnits;
    }

    public List<String> GetPlayerUnlockedUnits()
    {
        return playerUnlockedUnits;
    }

    public List<UnitChance> GetEnemyVehicles()
    {
        return enemyVehicles;
    }

    public List<UnitChance> GetEnemyTroopers()
    {
        return enemyTroopers;
    }

    /// <summary>
    /// The path must name a TextAsset under a Resources folder; otherwise the cast yields null and
    /// reading its text throws.
    /// </summary>
    protected void LoadGround(String path)
    {
        var textAssetFromFile = Resources.Load(path) as TextAsset;
        var withoutNewLine = textAssetFromFile.text.Replace("\r\n", string.Empty);
        var tokens = withoutNewLine.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

        groundItems = new byte[tokens.Length];
        for (int i = 0; i < tokens.Length; ++i)
        {
            // Each space-separated token is one hex byte, so "1F" becomes 31; a token that is not
            // hex makes Convert.ToByte throw.
            groundItems[i] = Convert.ToByte(tokens[i], 16);
        }

        // The map is taken as square: 4096 bytes give 64 by 64, while 10 bytes give 3 by 3 and
        // leave the last byte outside the grid.
        Width = (int)Mathf.Sqrt(groundItems.Length);
        Height = (int)Mathf.Sqrt(groundItems.Length);
    }
}

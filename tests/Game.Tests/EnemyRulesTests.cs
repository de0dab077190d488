// Rules the enemy's waves and the mission's end rest on, checked without a level scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// These rules are checked on level objects, inactive GameObjects and a hand-filled World, without
/// loading a level scene.
/// </summary>
public class EnemyRulesTests
{
    [Fact]
    public void WaveTakesTroopersFirstThenVehiclesWhileTheRunningTotalFitsTheCredits()
    {
        BaseLevel level3 = new Levels.AtreidesLevel_3(false);
        List<UnitChance> quads = level3.GetEnemyVehicles(), troopers = level3.GetEnemyTroopers();
        // Troopers are taken before vehicles: the Trooper's 100 and the Quad's 200 add up to
        // exactly 300, so a total equal to the credits still fits.
        Assert.Equal(new[] { "Trooper", "Quad" }, EnemyUnitOrderMaker.GetOrderForAttack(level3, 300, quads, troopers));
        // 100 + 200 passes 250, though the Quad alone would fit: the total is shared.
        Assert.Equal(new[] { "Trooper" }, EnemyUnitOrderMaker.GetOrderForAttack(level3, 250, quads, troopers));
        // Below the Trooper's 100 nothing fits, and the wave comes back empty rather than failing.
        Assert.Empty(EnemyUnitOrderMaker.GetOrderForAttack(level3, 99, quads, troopers));

        // Level 4: 4 units, 3 vehicles, one fewer vehicle (one more trooper) half of the time.
        BaseLevel level4 = new Levels.AtreidesLevel_4(false);
        var vehicleCounts = new HashSet<int>();
        // The credits are far above any wave's cost, so only the random vehicle count varies
        // between the 100 waves.
        for (int i = 0; i < 100; i++)
        {
            List<string> wave = EnemyUnitOrderMaker.GetOrderForAttack(level4, 100000, level4.GetEnemyVehicles(), level4.GetEnemyTroopers());
            Assert.Equal(4, wave.Count);
            int vehicles = wave.Count(u => !u.StartsWith("Trooper"));
            // Troopers lead the wave: once the first 4 - vehicles entries are skipped, only
            // vehicles remain.
            Assert.True(wave.Skip(4 - vehicles).All(u => !u.StartsWith("Trooper")));
            vehicleCounts.Add(vehicles);
        }
        // Both counts must appear; at even odds, 100 draws that all miss one of them are very
        // unlikely.
        Assert.Equal(new HashSet<int> { 2, 3 }, vehicleCounts);
    }

    [Fact]
    public void RollsFollowTheInclusiveBandsAndFailWhenNoBandMatches()
    {
        // Level 2: Troopers on 0..79, Trooper on 80..100 of a roll in 0..100.
        List<UnitChance> bands = new Levels.AtreidesLevel_2(false).GetEnemyTroopers();
        // With 80 of the 101 roll values, about 1584 of 2000 draws are expected to be Troopers,
        // and the range allows about 100 either way.
        int troopers = Enumerable.Range(0, 2000).Count(_ => EnemyUnitOrderMaker.GetRandomUnitName(bands) == "Troopers");
        Assert.InRange(troopers, 1500, 1700);

        var overlap = new List<UnitChance> { new UnitChance("Quad", 0, 100), new UnitChance("Trike", 0, 100) };
        // With both bands covering every roll, both names still come up, so the first band listed
        // does not always win.
        Assert.Equal(2, Enumerable.Range(0, 50).Select(_ => EnemyUnitOrderMaker.GetRandomUnitName(overlap)).Distinct().Count());

        // A band that no roll in 0..100 reaches matches nothing, and that case surfaces as this
        // exception.
        Assert.Throws<ArgumentOutOfRangeException>(() => EnemyUnitOrderMaker.GetRandomUnitName(new List<UnitChance> { new UnitChance("Tank", 101, 101) }));
    }

    [Fact]
    public void AttackTargetsThePlayersHighestRankedKindNearestTheEnemyFirst()
    {
        // The AI and the Place helper both read the static World.world, so a fresh, empty World is
        // set before anything is placed.
        World.world = Inactive("World").AddComponent<World>();
        AI ai = new AI(Inactive("Ordos 1").AddComponent<Enemy>()); // source point (0, 0): Start never ran
        Place<Center>(1, 1, World.FractionsEnum.Atreides);
        Windtrap far = Place<Windtrap>(2, 9, World.FractionsEnum.Atreides);
        Windtrap near = Place<Windtrap>(5, 1, World.FractionsEnum.Atreides);
        Place<Barracks>(3, 3, World.FractionsEnum.Ordos);

        // The Center and the Ordos Barracks are left out; near (5, 1) sorts before far (2, 9) by
        // its distance from the source point (0, 0).
        Assert.Equal(new IActionObject[] { near, far }, ai.SortPriorityBuildings(ai.GetPriorityBuildings("Atreides 1")));
        Barracks barracks = Place<Barracks>(8, 8, World.FractionsEnum.Atreides);
        // Once the player has a Barracks, it is the only target returned, ahead of both windtraps.
        Assert.Equal(new IActionObject[] { barracks }, ai.GetPriorityBuildings("Atreides 1"));

        // No kind of the list left: every building of the player is a target.
        World.world = Inactive("World").AddComponent<World>();
        // The fresh World holds only this Outpost, so the fallback returns it.
        Outpost outpost = Place<Outpost>(4, 4, World.FractionsEnum.Atreides);
        Assert.Equal(new IActionObject[] { outpost }, ai.GetPriorityBuildings("Atreides 1"));
    }

    [Fact]
    public void CampaignGivesEachNextMissionItsPasswordAndEndsAfterLevel9AndCheatCodesMapToTheirActions()
    {
        var passwords = new List<string>();
        // The next level is taken before each pass, so level 1 gets no password, and the loop ends
        // on the end marker.
        for (string level = "Atreides Level 1"; (level = Levels.GetNextLevel(level)) != Levels.END_GAME_NO_LEVEL;)
        {
            passwords.Add(Cheats.GetLevelPassword(level));
            Assert.Equal(Cheats.LoadLevelAction + level, Cheats.GetAction(passwords.Last()));
        }
        Assert.Equal(new[] { "DIPLOMATIC", "SPICEDANCE", "ETERNALSUN", "DEFTHUNTER", "FAIRMENTAT", "ASHLIKENNY", "SONICBLAST", "DUNERUNNER" }, passwords);
        Assert.Equal(Levels.END_GAME_NO_LEVEL, Levels.GetNextLevel("Atreides Level 9"));
        // The main menu has no next level in the campaign map, so the lookup throws.
        Assert.Throws<KeyNotFoundException>(() => Levels.GetNextLevel(Levels.MAIN_MENU));
        Assert.Throws<KeyNotFoundException>(() => Cheats.GetLevelPassword("Atreides Level 1"));
        Assert.Equal("25000", Cheats.GetActionPostfix(Cheats.GetAction("SPLURGEOLA")));
        Assert.Equal(Cheats.ClearFogAction, Cheats.GetAction("LOOKAROUND"));
        // Cheat words are matched by case, so the lower-case password is rejected.
        Assert.False(Cheats.IsCheatOk("diplomatic"));
        // An unknown word maps to an action with an empty postfix, not to an exception.
        Assert.Equal("", Cheats.GetActionPostfix(Cheats.GetAction("NOPE")));
    }

    private static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false); // no Awake: nothing here needs the level scene
        return go;
    }

    /// <summary>A building of that house at map cell (row, column), known to World.</summary>
    private static T Place<T>(int row, int column, World.FractionsEnum fraction) where T : Component, IActionObject
    {
        GameObject go = Inactive(typeof(T).Name);
        go.transform.position = new Vector3(column, -row, 0);
        T building = go.AddComponent<T>();
        // The object stays inactive, so the building's public tr_trans field is filled here by
        // reflection.
        typeof(T).GetField("tr_trans").SetValue(building, go.transform);
        building.SetData(fraction, 1);
        // The GameObject's hash code is the id under which World stores the building.
        World.world.SetObject(go.GetHashCode(), building);
        return building;
    }
}

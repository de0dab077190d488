// The economy played in a level scene as a player does (store, building, fix and stop,
// harvest, power shortage), then the rules it rests on that need the level's map.
using System.Linq;
using UnityEngine;
using Xunit;

public class EconomyTests
{
    /// <summary>The player's own object of that class (the enemy's base has the same classes).</summary>
    private static T Own<T>() where T : Component
    {
        // Gives null when the player has no object of that class, as the failed placement in the
        // store test checks.
        return Play.Side<T>("Atreides 1");
    }

    /// <summary>In the open Center store: buys the item, waits until its area shows, steps the area toward a point and double clicks it.</summary>
    private static void Build(Play play, string item, string areaShows, string stepToward, int steps, string placeAt)
    {
        // The store buys on the second press of an item; each step click gets 1.5 s for the area
        // to move.
        play.Do("press " + item, "press " + item, "wait " + areaShows);
        for (int i = 0; i < steps; i++) play.Do("click " + stepToward, "wait 1.5");
        play.Do("dclick " + placeAt);
    }

    /// <summary>A Windtrap on bare rock up-left of the Center, then a Refinery stepped from where its area opens.</summary>
    private static void BuildWindtrapAndRefinery(Play play, string stepToward, int steps, string placeAt)
    {
        // key Q reopens the Center store before each purchase; the Windtrap lands at (2.5, -2.5)
        // after one step toward the origin.
        play.Do("wait 1", "key Q");
        Build(play, "Windtrap", "18.5", "0 0", 1, "2.5 -2.5");
        play.Do("wait 10", "key Q");
        Build(play, "Refinery", "24.5", stepToward, steps, placeAt);
    }

    [Fact]
    public void StoreSellsUnlockedBuildingsPlacedOnFreeRockThatUnlockTheNextAndAddPower()
    {
        using Play play = new Play("Atreides Level 1");
        // Two taps on the Center at (4, -4) open its store and pause the level; the Refinery is
        // not offered yet.
        string screen = play.Do("wait 1", "tap 4 -4", "tap 4 -4");
        Assert.Contains("Atreides Level 1 (paused)", screen);
        Assert.Equal(3, Play.Find<tk2dCamera>().ZoomFactor);
        Assert.Contains("Store Item (5, -6.5) text \"CENTER\"", screen);
        Assert.Contains("Concrete2x2 (8, -4.5) text", screen);
        Assert.Contains("Windtrap (9, -4.5) text", screen);
        Assert.DoesNotContain("Refinery (10, -4.5)", screen);
        play.Do("press Concrete2x2", "press Concrete2x2", "wait 1.5", "click 0 0", "wait 1.5");
        // Two clicks 0.3 s apart, off the middle of the area, are a double click, not a step.
        screen = play.Do("click 3 -3", "wait 0.3", "click 3 -3", "wait 1");
        Assert.Equal(4, screen.Split('\n').Count(l => l.StartsWith("Concrete (")));
        // The 2x2 concrete makes four Concrete objects and costs 25, from 1000 to 975.
        Assert.Contains("Credits Count (14, -0.5) text \"975\"", screen);

        play.Do("fingers 4", "press Windtrap", "press Windtrap", "wait 5");
        // About 75 of the Windtrap's 300 are taken in 5 s.
        Assert.InRange(Player.instance.credits, 895, 905);
        // 18.5 s after the purchase the area shows; the double click at (3.5, -3.5) puts cell (4,
        // -4) on a spot that is not free, so it turns red, plays InvalidSelect and builds nothing.
        screen = play.Do("wait 13.5", "dclick 3.5 -3.5");
        Assert.Contains("Area Cell (4, -4) sprite \"Build area red\"", screen);
        Assert.Matches("Sound .* audio sounds .*InvalidSelect", screen);
        Assert.Null(Own<Windtrap>());
        play.Do("wait 1", "click 0 0", "wait 1.5", "dclick 2.5 -2.5", "wait 10");
        Player player = Player.instance;
        Assert.Equal(400, Own<Windtrap>().health);
        Assert.Equal(Own<Windtrap>().GetID(), World.world.GetObjectIDOnMap(3, 3));
        // 675 is 975 less the Windtrap's 300, which adds 100 power, none of it used yet.
        Assert.Equal((675, 100, 100, 2), (player.credits, player.currentPower, player.totallPower, player.buildingCount));
        // Placing the Windtrap unlocks the Refinery, which the reopened store then shows.
        Assert.Equal(new[] { "Concrete2x2", "Windtrap", "Refinery" }, player.unlockedBuildings);
        Assert.Contains("Refinery (10, -4.5) text", play.Do("key Q"));
    }

    [Fact]
    public void FixRepairsABuildingForCreditsAndStopRefundsABuildInProgress()
    {
        using Play play = new Play("Atreides Level 1");
        play.Do("wait 1", "key Q");
        Build(play, "Windtrap", "18.5", "0 0", 1, "2.5 -2.5");
        play.Do("wait 10");
        Windtrap windtrap = Own<Windtrap>();
        // On bare rock the Windtrap starts at 200, half of the 400 it reaches once repaired.
        Assert.Equal((690, 200), (Player.instance.credits, windtrap.health));
        string screen = play.Do("tap 2 -2", "tap 2 -2");
        Assert.Contains("Store Item (5, -6.5) text \"WINDTRAP\"", screen);
        Assert.Contains("Fix (8, -8.5) sprite \"Fix\"", screen);
        // The repair costs 45% of the 200 missing, 90, at about 15 a second: from 690 to about 660
        // after 2 s, and 600 at the end.
        play.Do("press Fix", "wait 2");
        Assert.InRange(Player.instance.credits, 655, 665);
        play.Do("wait 7");
        Assert.Equal((600, 400), (Player.instance.credits, windtrap.health));

        play.Do("tap 4 -4", "tap 4 -4", "press Refinery", "press Refinery", "wait 5");
        // About 75 of the Refinery's cost goes in 5 s; Stop then refunds all of it, back to 600,
        // and its sprite turns to Stop 2.
        Assert.InRange(Player.instance.credits, 520, 530);
        Assert.Contains("Stop (9, -8.5) sprite \"Stop\"", play.Do("key Q"));
        screen = play.Do("press Stop", "wait 8", "key Q");
        Assert.Equal(600, Player.instance.credits);
        Assert.Contains("Stop (9, -8.5) sprite \"Stop 2\"", screen);
    }

    [Fact]
    public void HarvestersGatherAndUnloadSpiceOnTheirOwnOrByTapsUntilTheLevelOneGoal()
    {
        using Play play = new Play("Atreides Level 1");
        Enemy enemy = Play.Find<Enemy>();
        BuildWindtrapAndRefinery(play, "30 -3.5", 9, "13 -3.5");
        Assert.NotNull(Own<Refinery>());
        Harverster harvester = null;
        Assert.True(play.WaitFor(() => (harvester = Own<Harverster>()) != null && harvester.state == UnitState.Harversting, 20));
        Vector3 at = harvester.transform.position;
        // Tapping the harvester and then (19, -5) sends it to that cell; it picks up 600, so the
        // cell held high spice, which then shows low spice.
        play.Do($"tap {at.x} {at.y}", "tap 19 -5");
        Assert.True(play.WaitFor(() => harvester.spice > 0, 30));
        Assert.Equal((19, -5), ((int)harvester.transform.position.x, (int)harvester.transform.position.y));
        Assert.Equal(600, harvester.spice);
        Assert.Contains("Ground (19, -5) sprite \"Spice low 20\"", play.Show("Ground (19, -5)"));

        // Tapping it and then the Refinery sends it back to unload; 5 s of unloading bring credits
        // to 350 to 380.
        play.Do("tap 19 -5", "tap 13 -3.5");
        Assert.True(play.WaitFor(() => harvester.isInRefinery, 20));
        play.Do("wait 5");
        Assert.InRange(Player.instance.credits, 350, 380);
        // Harvesting then goes on by itself up to 1000 credits, the level one goal, which plays
        // the Atreides victory.
        Assert.True(play.WaitFor(() => Player.instance.credits >= 1000, 150));
        Assert.Contains("plays \"VictoryByTheHouseAtreides\"", play.Do("wait 2"));
        // At least one cell in columns 17 to 22, rows -2 to -8, has been harvested down to sand.
        Assert.Matches("Ground \\((1[7-9]|2[0-2]), -[2-8]\\) sprite \"Desert 23\"", play.Show("Desert 23"));
        Assert.True(enemy.credits >= 990 + 600);
    }

    [Fact]
    public void WithNoSparePowerLowPowerShowsAndEveryOwnBuildingTakesDamageEveryTwentySeconds()
    {
        using Play play = new Play("Atreides Level 1");
        BuildWindtrapAndRefinery(play, "6 -1.5", 1, "5 -2.5");
        play.Do("wait 12");
        Player player = Player.instance;
        // The Refinery uses 30 of the Windtrap's 100 power; the count of three includes the
        // Center.
        Assert.Equal((70, 100, 3), (player.currentPower, player.totallPower, player.buildingCount));
        // Tapping (2, -2) selects the Windtrap and Delete removes it: total power drops to 0, and
        // the Refinery's 30 leaves -30.
        play.Do("tap 2 -2", "key Delete", "wait 2");
        Assert.Equal((-30, 0, 2), (player.currentPower, player.totallPower, player.buildingCount));
        Refinery refinery = Own<Refinery>();
        int health = refinery.health;
        Assert.True(play.WaitFor(() => play.Show("Message Text").Contains("text \"LOW POWER\""), 20));
        // Each damage tick takes 20 from every own building: the Center goes from 1000 to 980,
        // then to 960 twenty seconds later.
        Assert.Equal((980, health - 20), (player.center.health, refinery.health));
        play.Do("wait 20");
        Assert.Equal((960, health - 40), (player.center.health, refinery.health));
    }

    [Fact]
    public void ConcreteUnderABuildingAddsItsShareOfTheSecondHalfOfTheHealth()
    {
        using Play play = new Play("Atreides Level 1");
        // Five slabs are created straight from the Center at z -4: one under the first Windtrap
        // spot, one half under the second, and three under 8 of the Starport's 9 cells.
        foreach (Vector3 slab in new[] { new Vector3(2.5f, -2.5f, -4), new Vector3(13.5f, -2.5f, -4), new Vector3(7.5f, -5.5f, -4), new Vector3(9.5f, -5.5f, -4), new Vector3(7.5f, -7.5f, -4) })
            Player.instance.center.CreateBuilding("Concrete2x2", slab);
        play.Do("wait 0.1");
        IActionObject windtrap = World.world.GetGameObject("Windtrap").GetComponent<IActionObject>();
        IActionObject starport = World.world.GetGameObject("Starport").GetComponent<IActionObject>();
        // A Windtrap on a whole slab, on half of one, on none; a Starport on 8 of its 9 cells (1000 / 2 / 9 = 55 a cell).
        Assert.Equal(400, BuildingRegistrator.GetHealthRelevantConcrete(new Vector2(2.5f, -2.5f), World.Dimensions._2x2_, windtrap));
        // The extra is the second half of the Windtrap's 400, 200 at 50 a cell: two covered cells
        // give 200 + 100 = 300, and none gives the base 200.
        Assert.Equal(300, BuildingRegistrator.GetHealthRelevantConcrete(new Vector2(12.5f, -2.5f), World.Dimensions._2x2_, windtrap));
        Assert.Equal(200, BuildingRegistrator.GetHealthRelevantConcrete(new Vector2(12.5f, -9.5f), World.Dimensions._2x2_, windtrap));
        // Starport: 500 plus 8 cells at 55 is 940.
        Assert.Equal(940, BuildingRegistrator.GetHealthRelevantConcrete(new Vector2(8, -6), World.Dimensions._3x3_, starport));
    }

    [Fact]
    public void AnAreaIsGreenOnlyOnFreeRockAndConcreteNeedsOneSuchCell()
    {
        using Play play = new Play("Atreides Level 1");
        // Where, for what, and each cell green or red (top row first): free rock, the hill column 11,
        // sand beyond column 14, the Center's cells, and concrete half on the hill.
        (float x, float y, string building, string cells)[] cases =
        {
            (2.5f, -2.5f, "Windtrap", "GGGG"), (10.5f, -3.5f, "Windtrap", "RRRR"), (14.5f, -2.5f, "Windtrap", "RRRR"),
            (4.5f, -5.5f, "Windtrap", "RRRR"), (10.5f, -6.5f, "Concrete2x2", "GRGR")
        };
        BuildingArea[] areas = cases.Select(c =>
        {
            // Each case gets its own copy of the level's Building Area 2x2 template at z -7 and
            // its willBeBuilding before the 0.1 s wait, during which the cells take their colours.
            GameObject go = Object.Instantiate(World.world.GetGameObject("Building Area 2x2"), new Vector3(c.x, c.y, -7), Quaternion.identity);
            go.GetComponent<BuildingArea>().willBeBuilding = c.building;
            return go.GetComponent<BuildingArea>();
        }).ToArray();
        play.Do("wait 0.1");
        // A cell gives G when its sprite is the area's greenArea and R otherwise, in the order of
        // the sprites array.
        Assert.Equal(cases.Select(c => c.cells), areas.Select(a => string.Concat(a.sprites.Select(s => s.CurrentSprite.name == a.greenArea ? 'G' : 'R'))));
    }

    [Fact]
    public void BuildingsUnlockOnlyWhatTheLevelListsAndTheStoreShowsThemInTheFixedOrder()
    {
        using Play play = new Play("Atreides Level 2");
        play.Do("wait 0.1");
        // Creating these two straight from the Center, without the store, unlocks the rest of
        // Level 2's list.
        Player.instance.center.CreateBuilding("Refinery", new Vector3(13, -3.5f, -6));
        Player.instance.center.CreateBuilding("Windtrap", new Vector3(2.5f, -2.5f, -6));
        Assert.Equal(new[] { "Concrete2x2", "Windtrap", "SpiceSilo", "Vehicle", "Refinery", "Outpost" }, Player.instance.unlockedBuildings);
        string screen = play.Do("key Q");
        // The store lays buttons three to a row, with the second row at y -5.26, in its fixed
        // order rather than the order of unlockedBuildings.
        string[] order = { "Concrete2x2 (8, -4.5)", "Windtrap (9, -4.5)", "Refinery (10, -4.5)", "Outpost (8, -5.26)", "SpiceSilo (9, -5.26)", "Vehicle (10, -5.26)" };
        Assert.All(order, button => Assert.Contains(button + " text", screen));
        Assert.DoesNotContain("Starport (", screen);
    }
}

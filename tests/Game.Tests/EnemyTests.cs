// The enemy's AI and the mission's end, played through the level scenes.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    [Fact]
    public void EnemyRepairsAndRebuildsItsBaseSendsMixedWavesAtThePlayersCenterAndEarnsFromItsRefinery()
    {
        using (Play first = new Play("Atreides Level 1"))
        {
            first.Do("wait 3");
            Assert.DoesNotContain("Log: AI on", first.Log);
        }

        using Play play = new Play("Atreides Level 3");
        Enemy enemy = Play.Find<Enemy>();
        Windtrap windtrap = Play.Find<Windtrap>();
        // Five of the player's units (a box takes five at most) attack the enemy's windtrap.
        play.Do("box 1 -7 6 -10", "wait 0.1", "drag 10 -8 8 -6", "tap 26 -22");
        var health = new List<int>();
        var credits = new List<int>();
        for (int second = 1; second <= 130; second++)
        {
            string screen = play.Do("wait 1");
            health.Add(windtrap == null ? 0 : windtrap.GetHealth());
            credits.Add(enemy.credits);
            if (second == 77)
            {
                // AI on at 60 s: the wave's Trooper (6 s) and Quad (12 s) came out beside the
                // Barracks and the factory, and both go for the player's only building.
                Assert.Contains("Trooper (", screen);
                Assert.Contains("sprite \"Quad green", screen);
                Assert.All(new IActionObject[] { Ordos<Soldier>(), Ordos<Quad>() }, unit => Assert.Same(Player.instance.center, unit.GetTarget()));
            }
        }
        int destroyed = health.FindIndex(h => h <= 0);
        // A pass of every 20 s repaired the damaged windtrap for credits while it stood.
        Assert.Contains(Enumerable.Range(1, destroyed - 1), s => health[s] > health[s - 1]);
        Assert.True(credits[destroyed - 1] < 1500);
        // The Center rebuilt it at its place.
        Windtrap rebuilt = Play.Find<Windtrap>();
        Assert.NotSame(windtrap, rebuilt);
        Assert.Equal((26.5f, -22.5f), (rebuilt.transform.position.x, rebuilt.transform.position.y));
        // The refinery's harvester unloaded: credits rose well after the windtrap's refund.
        Assert.Contains(Enumerable.Range(destroyed + 10, credits.Count - destroyed - 10), s => credits[s] >= credits[s - 1] + 10);
    }

    [Fact]
    public void CreditGoalWinsCarryallsMusicSpeechScoreAndAKeyBriefsTheNextMissionWhileWavesStop()
    {
        using Play play = new Play("Atreides Level 2");
        play.Do("wait 48"); // AI on at 47 s: the Barracks trains the wave's first unit
        Assert.Contains("Log: AI on", play.Log);
        string screen = play.Do("key Escape", "type SPLURGEOLA", "key Return", "key Escape", "wait 2");
        Assert.Contains("Music (8, -6) audio plays \"VictoryByTheHouseAtreides\"", screen);
        Assert.Contains("Flying Carryall (", screen);
        Assert.DoesNotContain("Pause (", screen);
        Assert.Contains("Mentat Text (0.5, -9) text \"Well done!\"", play.Do("wait 4"));
        play.Do("wait 12");
        int troopers = OrdosTroopers();
        Assert.True(troopers > 0);
        screen = play.Do("wait 30");
        Assert.Equal(troopers, OrdosTroopers());
        Assert.Contains("Mission Number (8, -6) text \"2\"", screen);
        Assert.Contains("Password (8, -7) text \"SPICEDANCE\"", screen);
        Assert.DoesNotContain("Center (", screen);
        play.Do("key Space");
        Assert.Equal(("Introduction", "Atreides Level 3"), (Engine.ActiveScene, PlayerPrefs.GetString("Load Level")));
    }

    [Fact]
    public void AfterADefeatTheScoreAndTheKeyGiveTheSameMissionAgain()
    {
        foreach (var (level, number, password, speech) in new[]
        {
            ("Atreides Level 1", "1", "", "This is very disappointing."),
            ("Atreides Level 2", "2", "DIPLOMATIC", "The loss of this region to the \\nOrdos will hurt House Atreides \\ngreatly. ")
        })
        {
            using Play play = new Play(level);
            Assert.Contains("plays \"DefeatAndFinalCalamityFadesToBlackness\"", play.Do("tap 4 -4", "key Delete"));
            Assert.Contains("Mentat Text (0.5, -9) text \"" + speech + "\"", play.Do("wait 6"));
            string screen = play.Do("wait 34");
            Assert.Contains("Mission Number (8, -6) text \"" + number + "\"", screen);
            Assert.Contains("Password (8, -7) text \"" + password + "\"", screen);
            play.Do("key Space");
            Assert.Equal(("Introduction", level), (Engine.ActiveScene, PlayerPrefs.GetString("Load Level")));
        }
    }

    [Fact]
    public void LosingTheLastEnemyBuildingWinsAndAfterTheLastMissionTheKeyGoesToTheMainMenu()
    {
        using Play play = new Play("Atreides Level 9");
        foreach (GameObject building in Play.Find<Enemy>().go_buildings) building.GetComponent<IActionObject>().Damage(int.MaxValue, null);
        Assert.Contains("plays \"VictoryByTheHouseAtreides\"", play.Do("wait 0.1"));
        Assert.Contains("text \"Good Morning, your lordship, \\nand congratulations! \"", play.Do("wait 5"));
        string screen = play.Do("wait 40");
        Assert.Contains("Mission Number (8, -6) text \"9\"", screen);
        Assert.Contains("Password (8, -7) text \"\\nTHE END.\\nTHANKS FOR PLAYING!\"", screen);
        play.Do("key Space");
        Assert.Equal(("Main Menu", "NO LEVEL"), (Engine.ActiveScene, PlayerPrefs.GetString("Load Level")));
    }

    [Fact]
    public void WithoutBarracksAWaveStillGetsItsVehicleAndEndsForTheNextOne()
    {
        using Play play = new Play("Atreides Level 3");
        Ordos<Center>().Damage(int.MaxValue, null); // no Center: nothing is rebuilt
        Play.Find<Barracks>().Damage(int.MaxValue, null);
        // AI on at 60 s: the wave's head, a Trooper, which no factory left can build, leaves the
        // queue after the first pass (3 s), and the factory takes the Quad (12 s) in the next.
        string screen = play.Do("wait 79");
        Assert.Contains("sprite \"Quad green", screen);
        Assert.DoesNotContain("Trooper (", screen);
        Assert.Contains("Log: EXIT", play.Log);
    }

    [Fact]
    public void AGuardAreaUnitTakesTheEnemyItScansWithinItsRangeAsItsTarget()
    {
        using Play play = new Play("Atreides Level 1");
        GameObject prefab = World.world.allGameObjects.First(p => p.name == "Tank");
        Tank guard = Object.Instantiate(prefab, new Vector3(3, -12, -5), Quaternion.identity).GetComponent<Tank>();
        guard.transform.parent = World.world.tr_unitParent;
        guard.SetData(World.FractionsEnum.Ordos, 1, new[] { "Ordos 1" });
        play.Do("wait 0.1");
        // The first unit its scan meets is the player's Trike, 4 cells away: within its range.
        AIBehaviorAbstract.GetBehavior(AIBehaviorMode.GuardArea, guard, 4, 4).UpdateAI(null);
        Assert.Same(Play.Find<Trike>(), guard.GetTarget());
    }

    /// <summary>The enemy's Trooper and Troopers units, shown or hidden.</summary>
    private static int OrdosTroopers()
    {
        return Engine.Objects.Select(o => o.GetComponent<IActionObject>()).Count(a => a != null && a.GetTag().StartsWith("Trooper") && a.GetTag().Contains("Ordos"));
    }

    private static T Ordos<T>() where T : Component, IActionObject
    {
        return Play.Side<T>("Ordos");
    }
}

// Units and combat played in the level scenes: training units at factories, fighting,
// turrets and the repair facility, the worm. Buildings a test needs beyond the scene's come from a
// Center's own CreateBuilding (what the player's Center does once a bought area is placed, and
// what the enemy's Center does for its AI); enemy units come from the enemy factories through
// ActionObjectCreator, the call the game makes them with.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
    /// <summary>The level scene (the host reseeds the random numbers for each run, so a failing run can be replayed).</summary>
    internal static Play Level(int number)
    {
        return new Play("Atreides Level " + number);
    }

    internal static IEnumerable<IActionObject> Objects(string tagStart)
    {
        return Engine.Objects.Select(o => o.GetComponent<IActionObject>())
            .Where(a => a != null && World.world.IsActionObjectExists(a) && a.GetTag().StartsWith(tagStart)).ToList();
    }

    internal static IActionObject Building(string tag) { return Objects(tag).Single(b => b.GetBuilding() != null); }

    /// <summary>The Center of that side builds the structure at the spot (its Start runs on the next frame).</summary>
    internal static void Build(string side, string name, float x, float y)
    {
        Building("Center " + side).GetTransform().GetComponent<Center>().CreateBuilding(name, new Vector3(x, y, -6));
    }

    /// <summary>Chebyshev distance from a unit's cell to the nearest cell of a building's footprint.</summary>
    private static int Distance(IActionObject unit, IActionObject building)
    {
        Point u = unit.GetPosition();
        return BuildingRegistrator.GetLocationsOfSprites(building.GetPositionVector2(), ActionObjectInformation.GetItemSize(TagParser.GetObjectName(building.GetTag())))
            .Min(c => Math.Max(Math.Abs(u.row - (int)c.y), Math.Abs(u.column - (int)c.x)));
    }

    [Fact]
    public void FactoriesTrainTheLevelsUnitsBesideThemAndUpgradesUnlockTheirUnit()
    {
        using Play play = Level(6);
        Build("Atreides", "Barracks", 9.5f, -4.5f);
        Build("Atreides", "Vehicle", 9, -7.5f);
        Build("Atreides", "Starport", 13, -3);
        Build("Atreides", "Hi-Tech", 1.5f, -1.5f);

        string store = play.Do("wait 0.5", "tap 9 -4", "tap 9 -4");
        Assert.Contains("text \"Soldier\"", store);
        Assert.Contains("text \"Upgrade\"", store);
        Assert.DoesNotContain("text \"Infantry\"", store);
        play.Do("press Soldier", "press Soldier");
        store = play.Do("fingers 3", "tap 9 -7", "tap 9 -7");
        Assert.DoesNotContain("text \"SiegeTank\"", store);
        play.Do("press Tank", "press Tank");
        play.Do("fingers 3", "tap 13 -3", "tap 13 -3", "press Upgrade");
        Assert.Contains("Store Price (5, -7) text \"225\"", play.Show("Store Price")); // Upgrade Launcher: half of 450
        play.Do("press Upgrade");
        store = play.Do("fingers 3", "tap 1 -1", "tap 1 -1");
        Assert.Contains("Store Item (5, -6.5) text \"HI-TECH\"", store);
        Assert.DoesNotContain(Engine.Objects, o => o.activeInHierarchy && o.GetComponent<BuildingButtonHandler>() != null);
        play.Do("press Exit");

        Enemy enemy = Play.Find<Enemy>();
        ActionObjectCreator.CreateUnits("Trooper", enemy.friends, Building("Barracks Ordos"));
        ActionObjectCreator.CreateUnits("Devastator", enemy.friends, Building("Vehicle Ordos"));

        Assert.True(play.WaitFor(() => Objects("Trooper Ordos").Any(), 8));
        Assert.Equal(1, Distance(Objects("Trooper Ordos").Single(), Building("Barracks Ordos")));
        Assert.Equal(3, ((Soldier)Objects("Trooper Ordos").Single()).aiBehavior.fireDistation);
        ActionObjectCreator.CreateUnits("Troopers", enemy.friends, Building("Barracks Ordos"));
        Assert.True(play.WaitFor(() => Objects("Tank Atreides").Count() == 2, 15));
        IActionObject soldier = Objects("Soldier Atreides").Last(), tank = Objects("Tank Atreides").Last();
        Assert.Equal(1, Distance(soldier, Building("Barracks Atreides")));
        Assert.Equal(1, Distance(tank, Building("Vehicle Atreides")));
        Assert.Contains("Launcher", Player.instance.unlockedUnits);
        Assert.True(play.WaitFor(() => Objects("Troopers Ordos").Any(), 5));
        Assert.Equal(1, Distance(Objects("Troopers Ordos").Single(), Building("Barracks Ordos")));
        Assert.Equal(3, ((Infantry)Objects("Troopers Ordos").Single()).aiBehavior.fireDistation);

        // The new units obey orders.
        Point s = soldier.GetPosition(), t = tank.GetPosition();
        play.Do("fingers 3", $"tap {s.column} {-s.row}", "tap 7 -4", "fingers 3", $"tap {t.column} {-t.row}", "tap 6 -10");
        Assert.True(play.WaitFor(() => Objects("Devastator Ordos").Any(), 40));
        Assert.Equal(1, Distance(Objects("Devastator Ordos").Single(), Building("Vehicle Ordos")));
        play.Do("wait 20");
        Assert.Equal(new Point(4, 7), soldier.GetPosition());
        Assert.Equal(new Point(10, 6), tank.GetPosition());
        Assert.Contains("Credits Count (14, -0.5) text \"1115\"", play.Show("Credits Count")); // 1700 - 60 - 300 - 225
        Assert.DoesNotContain(play.Log, l => l.StartsWith("Error"));
    }

    [Fact]
    public void OrderedUnitsDestroyTheirTarget()
    {
        using Play play = Level(1);
        IActionObject windtrap = Building("Windtrap Ordos");
        play.Do("fingers 3", "tap 4 -8", "tap 26 -22");
        var healths = new HashSet<int>();
        Assert.True(play.WaitFor(() => !healths.Add(windtrap.GetHealth()) && !World.world.IsActionObjectExists(windtrap), 70));
        Assert.Contains("Explode Building (26.5, -22.5) sprite", play.Show("Explode"));
        // Two 38-point shells land together every 5 s; the last one finds the cells already free.
        Assert.Equal(new[] { 400, 324, 248, 172, 96, 20, -18 }, healths.OrderByDescending(h => h));
        Assert.Equal(-1, World.world.GetObjectIDOnMap(22, 26));
    }

    [Fact]
    public void AnEnemyUnitThatIsHitFiresBackUntilItIsDestroyed()
    {
        using Play play = Level(3);
        IActionObject quad = World.world.GetActionObject(World.world.GetObjectIDOnMap(8, 5));
        // The first wave's Quad drives at the Center; the squad beside it fires unordered.
        Assert.True(play.WaitFor(() => Objects("Quad Ordos").Any(), 110));
        IActionObject enemyQuad = Objects("Quad Ordos").Single();
        Assert.True(play.WaitFor(() => !World.world.IsActionObjectExists(enemyQuad), 40));
        Assert.InRange(quad.GetHealth(), 1, ActionObjectInformation.GetHealth("Quad") - 1);
        Assert.Contains("Explosion2", play.Show("Sound"));
    }

    [Fact]
    public void TurretsFireAtEnemiesInRangeByThemselvesAndWhereThePlayerTaps()
    {
        using Play play = Level(6);
        Build("Atreides", "Turret", 19, -20);
        Build("Atreides", "R-Turret", 29, -20);
        Build("Atreides", "R-Turret", 12, -10);
        IActionObject center = Building("Center Ordos");
        // Both scan and take the enemy Center: shells from 3 cells, rockets from 7.
        string screen = play.Do("wait 4");
        Assert.Contains("Turret (19, -20) sprite \"Turel fire down right\"", screen);
        Assert.Matches("Sound .* sounds .*Cannon.*Missile", screen);
        Assert.InRange(center.GetHealth(), 0, 1000 - 2 * 20 - 30);

        screen = play.Do("fingers 3", "tap 19 -20", "tap 21 -25", "wait 3");
        Assert.Contains("Turret (19, -20) sprite \"Turel fire down\"", screen);
        Assert.Matches("Sound .* sounds .*Cannon", screen);

        // The enemy Center is 12 cells from the home R-Turret: it turns and stops, and the game goes on.
        play.Log.Clear();
        screen = play.Do("fingers 3", "tap 12 -10", "tap 22 -22", "wait 2");
        Assert.Contains("R-Turret (12, -10) sprite \"Turel rocket fire down right\"", screen);
        Assert.Contains("Log: Stop Fire", play.Log);
        RTurret home = Objects("R-Turret Atreides").Select(r => (RTurret)r).Single(r => r.GetPosition() == new Point(10, 12));
        Assert.DoesNotContain(home.cannonBullets.Concat(home.rocketBullets), b => b.isFlying);
    }

    [Fact]
    public void RepairTakesADamagedUnitForThirtyCreditsAndReturnsItWholeAndFighting()
    {
        using Play play = Level(6);
        Build("Ordos", "Turret", 18, -29);
        Build("Atreides", "Repair", 20, -20.5f);
        play.Do("fingers 3", "tap 4 -8", "tap 18 -29");
        // The enemy turret's first shells hit the Tank as it comes within range; the player calls it back.
        IActionObject tank = Objects("Tank Atreides").Single();
        Assert.True(play.WaitFor(() => tank.GetHealth() < 200, 40));
        Assert.InRange(tank.GetHealth(), 1, 199);

        Point p = tank.GetPosition();
        play.Do("fingers 3", $"tap {p.column} {-p.row}", "tap 20 -20");
        GameObject unit = ((Component)tank).gameObject;
        Assert.True(play.WaitFor(() => !unit.activeSelf, 15));
        Assert.True(play.WaitFor(() => unit.activeSelf, 3));
        Assert.Equal(200, tank.GetHealth());
        Assert.Equal(1, Distance(tank, Building("Repair Atreides")));
        play.Show("Sound");
        string screen = play.Do("wait 5");
        Assert.Contains("Credits Count (14, -0.5) text \"1670\"", screen);
        // Back in the field, it opens fire by itself on the enemy Center within its range.
        Assert.Matches("Sound .* sounds .*Cannon", screen);
    }

    [Fact]
    public void RepairTakesAHarvesterForgetsARedirectedOrderAndLetsItsUnitOutWhenDestroyed()
    {
        using Play play = Level(1);
        Build("Atreides", "Repair", 8, -11.5f);
        Build("Atreides", "Refinery", 8, -3.5f);
        Assert.True(play.WaitFor(() => Objects("Harverster Atreides").Any(), 8));
        IActionObject harvester = Objects("Harverster Atreides").Single(), trike = Objects("Trike Atreides").Single();
        GameObject harvesterObject = ((Component)harvester).gameObject, trikeObject = ((Component)trike).gameObject;
        harvester.SetHealth(100);
        Point p = harvester.GetPosition();
        play.Do("fingers 3", $"tap {p.column} {-p.row}", "tap 8 -11");
        Assert.True(play.WaitFor(() => !harvesterObject.activeSelf, 20));
        Assert.True(play.WaitFor(() => harvesterObject.activeSelf, 3));
        Assert.Equal(150, harvester.GetHealth());

        // Sent to the repair, then elsewhere: it stays where it was sent.
        trike.SetHealth(50);
        play.Do("fingers 3", "tap 2 -8", "tap 8 -11", "wait 0.5", "tap 6 -10", "wait 10");
        Assert.Equal(new Point(10, 6), trike.GetPosition());
        Assert.True(trikeObject.activeSelf);

        // A repair destroyed while it holds a unit lets it out, unrepaired.
        play.Do("fingers 3", "tap 6 -10", "tap 8 -11");
        Assert.True(play.WaitFor(() => !trikeObject.activeSelf, 10));
        play.Do("tap 8 -11", "key Delete");
        Assert.True(play.WaitFor(() => trikeObject.activeSelf, 2));
        Assert.Equal(50, trike.GetHealth());
        Assert.Equal(trike.GetID(), World.world.GetObjectIDOnMap(trike.GetPosition().row, trike.GetPosition().column));
    }

    [Fact]
    public void WormWandersTheSandAndEatsAUnitThatStopsOnSandNearIt()
    {
        using Play play = Level(1);
        IActionObject worm = Objects("Worm").Single(), trike = Objects("Trike Atreides").Single();
        var visited = new HashSet<Point>();
        play.Do("fingers 3", "tap 2 -8", "tap 4 -22");
        Assert.True(play.WaitFor(() => !visited.Add(worm.GetPosition()) && !World.world.IsActionObjectExists(trike), 60));
        Assert.All(visited, c => Assert.True(World.world.IsDesertAt(c)));
        Assert.Equal(-1, World.world.GetObjectIDOnMap(trike.GetPosition().row, trike.GetPosition().column));
        Assert.Contains("WormEats", play.Show("Sound"));
        Assert.DoesNotContain("Explode", play.Show("Explode"));
    }
}

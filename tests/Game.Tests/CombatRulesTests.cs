// Rules that combat rests on, checked in level 1 (World needs its map): bullet hits, paths over
// hills and sand, the AI behaviours' ranges, free cells beside a factory, the worm's prey list and
// the cells movers reserve.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static CombatTests;

public class CombatRulesTests
{
    private static T Unit<T>(string tag, int row, int column) where T : class
    {
        return Objects(tag).Single(u => u.GetPosition() == new Point(row, column)) as T;
    }

    [Fact]
    public void BulletsPassAlliedUnitsHitAlliedBuildingsUnlessFromALauncherAndStopAtTheFirstEnemy()
    {
        using Play play = Level(1);
        Tank tank = Unit<Tank>("Tank Atreides", 8, 4);
        IActionObject center = Building("Center Atreides"), enemyCenter = Building("Center Ordos"), windtrap = Building("Windtrap Ordos");
        Bullet shell = tank.bullets[0], rocket = tank.bullets[1];
        rocket.SetData(World.FractionsEnum.Atreides, 1, 38, World.world.GetGameObject("Launcher").GetComponent<Launcher>());
        void Fly(Bullet bullet, float x1, float y1, float x2, float y2)
        {
            bullet.tr_start.position = new Vector3(x1, y1, 0);
            bullet.Fly(new Vector2(x2, y2));
            play.Do("wait 2");
        }

        Fly(shell, 18, -22, 28, -22);
        Assert.Equal(1000 - 38, enemyCenter.GetHealth());
        Assert.Equal(400, windtrap.GetHealth());
        Fly(shell, 0, -8, 7, -8); // over the Trike, the Tank's own cell and both Quads
        Assert.All(Objects("").Where(u => u.GetUnit() != null), u => Assert.Equal(ActionObjectInformation.GetHealth(TagParser.GetObjectName(u.GetTag())), u.GetHealth()));
        Fly(shell, 4, -1, 4, -7);
        Assert.Equal(1000 - 38, center.GetHealth());
        Fly(rocket, 4, -1, 4, -7);
        Assert.Equal(1000 - 38, center.GetHealth());
        Assert.False(shell.isFlying || rocket.isFlying);
    }

    [Fact]
    public void PathsTakeSoldiersOverTheHillVehiclesRoundItAndTheWormOnlyOverSand()
    {
        using Play play = Level(1);
        Soldier soldier = Unit<Soldier>("Soldier Atreides", 9, 2);
        Trike trike = Unit<Trike>("Trike Atreides", 8, 2);
        Worm worm = (Worm)Objects("Worm").Single();
        play.Do("fingers 3", "tap 2 -9", "tap 12 -5", "fingers 3", "tap 2 -8", "tap 12 -6", "wait 0.5");
        // Mid-step between its wanderings, the worm is sent round the enemy's rock to the far corner.
        play.WaitFor(() => worm.path.Count > 0 && !worm.isPathRequested, 5);
        worm.Go(new Vector2(31, -31), PathFindMode.Normal);
        var wormPath = new HashSet<Point>();
        play.WaitFor(() => { wormPath.UnionWith(worm.path); return false; }, 10);

        bool Hill(Point p) { return p.column == 11 && p.row >= 2 && p.row <= 9; }
        Assert.Contains(soldier.path, Hill);
        Assert.DoesNotContain(trike.path, Hill);
        Assert.Contains(new Point(31, 31), wormPath);
        Assert.All(wormPath, p => Assert.True(World.world.IsDesertAt(p)));
    }

    [Fact]
    public void BehavioursFireWithinRangeAndBeyondItDropChaseOrGoHome()
    {
        using Play play = Level(1);
        Tank tank = Unit<Tank>("Tank Atreides", 8, 4);
        Quad quad = Unit<Quad>("Quad Atreides", 8, 3);
        Trike trike = Unit<Trike>("Trike Atreides", 8, 2);
        IActionObject enemyCenter = Building("Center Ordos");

        // Guard (turrets): a target beyond range is dropped.
        tank.SetAggressor(enemyCenter);
        AIBehaviorAbstract.GetBehavior(AIBehaviorMode.Guard, tank, 4, 4).UpdateAI(enemyCenter);
        Assert.Null(tank.GetTarget());
        // Empty (every unit): an aggressor beyond range is chased.
        AIBehaviorAbstract.GetBehavior(AIBehaviorMode.Empty, quad, 3, 3).UpdateAI(enemyCenter);
        Assert.Same(enemyCenter, quad.GetTarget());
        Assert.True(quad.isPathRequested);
        // GuardArea: past twice its range from home it lets the target go and walks home.
        AIBehaviorAbstract guardArea = AIBehaviorAbstract.GetBehavior(AIBehaviorMode.GuardArea, trike, 3, 3);
        play.Do("fingers 3", "tap 2 -8", "tap 2 -11", "wait 5");
        Assert.Equal(new Point(11, 2), trike.GetPosition());
        guardArea.UpdateAI(enemyCenter);
        play.Do("wait 5");
        Assert.Equal(new Point(8, 2), trike.GetPosition());
        Assert.Null(trike.GetTarget());
    }

    [Fact]
    public void FreeCellsBesideAFactoryArePassableAndOutsideItsFootprintAndWithNoneTheLocationIsZero()
    {
        using Play play = Level(1);
        Build("Atreides", "Barracks", 2.5f, -6.5f); // rows 6-7, columns 2-3; the squad's first row is row 8, the Center at (5, 4)
        play.Do("wait 0.1");
        Vector2[] free = BuildingRegistrator.GetFreeLocations(new Vector2(2.5f, -6.5f), World.Dimensions._2x2_, false);
        Assert.Equal(new[] { (1, 5), (2, 5), (3, 5), (1, 6), (4, 6), (1, 7), (4, 7), (1, 8) }, free.Select(v => ((int)v.x, -(int)v.y)));

        // Every cell round a 1x1 taken: zero, which the factories read as no free location.
        IActionObject barracks = Building("Barracks Atreides");
        foreach (Vector2 d in World.Directions2D.Array) World.world.SetObjectIDToMap(barracks.GetID(), 20 - (int)d.y, 5 + (int)d.x, barracks);
        Assert.Equal(Vector2.zero, BuildingRegistrator.GetRandomFreeLocation(new Vector2(5, -20), World.Dimensions._1x1_));
    }

    [Fact]
    public void TheWormEatsThePreyUnderItAndItsListKeepsPointingAtTheRest()
    {
        using Play play = Level(1);
        Worm worm = (Worm)Objects("Worm").Single();
        IActionObject trike = Unit<IActionObject>("Trike Atreides", 8, 2), quad = Unit<IActionObject>("Quad Atreides", 8, 3);
        WormBase hunt = new WormBase(worm);
        worm.GetTransform().position = trike.GetTransform().position;
        hunt.UpdateData(new List<IActionObject> { trike, quad });
        hunt.UpdateMoving(); // under the Trike, though its target is the cell it last set out for
        Assert.False(World.world.IsActionObjectExists(trike));
        worm.GetTransform().position = quad.GetTransform().position;
        hunt.UpdateMoving();
        Assert.False(World.world.IsActionObjectExists(quad));
        play.Do("wait 0.1");
        Assert.DoesNotContain(play.Log, l => l.StartsWith("Error"));
    }

    [Fact]
    public void ATankReorderedDuringItsTurnLeavesNoCellReservedAndStopsOnItsCell()
    {
        using Play play = Level(1);
        Tank tank = Unit<Tank>("Tank Atreides", 8, 4);
        play.Do("fingers 3", "tap 4 -8", "tap 7 -11", "wait 0.2", "tap 4 -11", "wait 8");
        Assert.Equal(new Point(11, 4), tank.GetPosition());
        Assert.Equal(tank.GetID(), World.world.GetObjectIDOnMap(11, 4));
        for (int row = 6; row <= 14; row++)
            for (int column = 2; column <= 9; column++)
            {
                int id = World.world.GetObjectIDOnMap(row, column);
                Assert.True(id == -1 || World.world.IsActionObjectExists(World.world.GetActionObject(id)), $"cell {row},{column} held by {id}");
            }
    }
}

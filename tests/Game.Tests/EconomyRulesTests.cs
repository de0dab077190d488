// Rules of the economy that run without a level scene: credit counting, repairs, spice cells and
// building footprints. The owner is an Enemy (its credits need no HUD), on an inactive holder with
// World, so neither runs Awake or Start.
using System.Linq;
using UnityEngine;
using Xunit;
using static SceneKit;

public class EconomyRulesTests
{
    /// <summary>
    /// Each call replaces the static World.world with a fresh World and registers the Enemy in it
    /// with the given credits.
    /// </summary>
    private static Enemy Owner(int credits)
    {
        GameObject holder = Obj("World", active: false);
        World.world = holder.AddComponent<World>();
        Enemy owner = holder.AddComponent<Enemy>();
        owner.credits = credits;
        World.world.AddEnemy(owner);
        return owner;
    }

    /// <summary>An "Ordos 1" refinery with its CreditsChanger; the refinery's own Start (map, harvester) is off.</summary>
    private static Refinery Refinery(int health)
    {
        GameObject go = Obj("Refinery");
        Refinery refinery = go.AddComponent<Refinery>();
        refinery.enabled = false;
        refinery.fraction = World.FractionsEnum.Ordos;
        refinery.health = health;
        refinery.creditsChanger = go.AddComponent<CreditsChanger>();
        return refinery;
    }

    [Fact]
    public void CountsCreditsOneByOneAndStopRefundsOnlyBeforeNinetyPercent()
    {
        using Play play = new Play("Main Menu");
        Enemy owner = Owner(1000);
        Refinery refinery = Refinery(900);
        CreditsChanger changer = refinery.creditsChanger;
        play.Do("wait 0.1");
        // Down(100) takes credits one at a time: 25 to 35 after two seconds is about 15 a second,
        // and savedCount holds what was taken so far, which StopTask gives back in full.
        changer.Down(100);
        play.Do("wait 2");
        int spent = 1000 - owner.credits;
        Assert.InRange(spent, 25, 35);
        Assert.Equal(spent, changer.savedCount);
        refinery.StopTask();
        play.Do("wait 4");
        Assert.Equal(1000, owner.credits);
        Assert.False(refinery.IsDoingTask());

        // 18 or 19 of 20 is at least ninety percent, and savedCount is already 0 there, so the
        // stop that follows leaves the spent credits taken.
        changer.Down(20);
        play.Do("wait 1.3");
        spent = 1000 - owner.credits;
        Assert.InRange(spent, 18, 19);
        Assert.Equal(0, changer.savedCount);
        refinery.StopTask();
        play.Do("wait 2");
        Assert.Equal(1000 - spent, owner.credits);

        // With only 5 credits the count stops at 0 but the task stays open; once credits are 100
        // it takes the other 15, ending at 85.
        owner.credits = 5;
        changer.Down(20);
        play.Do("wait 1");
        Assert.Equal(0, owner.credits);
        Assert.True(refinery.IsDoingTask());
        owner.credits = 100;
        play.Do("wait 9");
        Assert.Equal(85, owner.credits);
        Assert.False(refinery.IsDoingTask());

        // A purchase while a refund runs pays back only what the refund still owed.
        changer.Down(100);
        play.Do("wait 2");
        refinery.StopTask();
        play.Do("wait 0.5");
        changer.Down(20);
        play.Do("wait 10");
        // 65 is 85 less the purchase of 20: the interrupted purchase of 100 costs nothing in the
        // end.
        Assert.Equal(65, owner.credits);
    }

    [Fact]
    public void FixPaysFortyFivePercentOfTheMissingHealthAZeroCostFixStillEndsAndACenterFixIsNotPaidBack()
    {
        using Play play = new Play("Main Menu");
        Enemy owner = Owner(1000);
        Refinery refinery = Refinery(700);
        GameObject go = Obj("Center");
        Center center = go.AddComponent<Center>();
        center.enabled = false;
        center.fraction = World.FractionsEnum.Ordos;
        center.health = 980;
        center.creditsChanger = go.AddComponent<CreditsChanger>();
        play.Do("wait 0.1");
        // Health 700 against the Refinery's 900 leaves 200 missing; 45% of that is 90, so credits
        // go from 1000 to 910.
        refinery.Fix();
        play.Do("wait 10");
        Assert.Equal(910, owner.credits);
        Assert.Equal(900, refinery.health);
        Assert.False(refinery.IsDoingTask());

        refinery.health = 898;
        // Two missing points cost 45% of 2, under one credit, so the repair is free; it must still
        // restore health and end without a divide by zero in the log.
        refinery.Fix();
        play.Do("wait 1");
        Assert.Equal(900, refinery.health);
        Assert.False(refinery.IsDoingTask());
        Assert.DoesNotContain(play.Log, l => l.Contains("DivideByZero"));

        // The Center keeps what a count saved, but a finished fix owes nothing at the next purchase.
        int credits = owner.credits;
        // 980 of 1000 leaves 20 missing, a cost of 9.
        center.Fix();
        play.Do("wait 2");
        Assert.Equal((1000, credits - 9), (center.health, owner.credits));
        center.BuildItem("Concrete2x2", null);
        // The purchase may already have taken one credit, but nothing of the repair is added back.
        Assert.InRange(owner.credits, credits - 10, credits - 9);
    }

    [Fact]
    public void HighSpiceGivesSixHundredThenTwoHundredLowSpiceTwoHundredThenTheCellTurnsToSand()
    {
        using Play play = new Play("Main Menu");
        Owner(0);
        string[] sprites = { "Spice high", "Spice low to high 3", "Spice low 7", "Desert 5" };
        GroundItem[] cells = sprites.Select((name, column) =>
        {
            GameObject go = Obj(name, column, -2);
            GroundItem cell = go.AddComponent<GroundItem>();
            cell.tr_trans = go.transform;
            cell.sprite = Sprite(go, name);
            return cell;
        }).ToArray();
        play.Do("wait 0.1");
        World world = World.world;
        // The cells sit in row 2, columns 0 to 3: high and low-to-high spice give 600, low spice
        // 200, and the desert cell has none.
        Assert.Equal(new[] { 600, 600, 200 }, new[] { 0, 1, 2 }.Select(c => world.GetSpiceCostAt(new Point(2, c))));
        Assert.False(world.IsSpiceAt(new Point(2, 3)));

        world.SpiceCollectedAt(new Point(2, 0));
        // A harvested high cell becomes low spice worth 200 with the Spice low 20 sprite; a second
        // harvest, like that of a low cell, leaves sand.
        Assert.Equal(200, world.GetSpiceCostAt(new Point(2, 0)));
        Assert.Equal("Spice low 20", cells[0].sprite.CurrentSprite.name);
        world.SpiceCollectedAt(new Point(2, 0));
        world.SpiceCollectedAt(new Point(2, 2));
        Assert.False(world.IsSpiceAt(new Point(2, 0)) || world.IsSpiceAt(new Point(2, 2)));
        Assert.Equal("Desert 23", cells[2].sprite.CurrentSprite.name);
    }

    [Fact]
    public void PlacedAreaSnapsToTheGridAndCoversOneCellPerConcreteOfItsSize()
    {
        // Size, where the area was dropped, where it is placed, and the cells it covers (top row, left column, rows, columns).
        (World.Dimensions size, Vector2 dropped, Vector2 placed, int top, int left, int rows, int columns)[] cases =
        {
            (World.Dimensions._1x1_, new Vector2(4.4f, -2.6f), new Vector2(4, -3), 3, 4, 1, 1),
            (World.Dimensions._2x2_, new Vector2(4.9f, -3.2f), new Vector2(4.5f, -3.5f), 3, 4, 2, 2),
            (World.Dimensions._3x2_, new Vector2(5.3f, -3.2f), new Vector2(5, -3.5f), 3, 4, 2, 3),
            (World.Dimensions._3x3_, new Vector2(5.4f, -3.6f), new Vector2(5, -4), 3, 4, 3, 3),
        };
        foreach (var (size, dropped, placed, top, left, rows, columns) in cases)
        {
            // z stays as dropped while x and y snap to whole or half units by size, e.g. the 2x2
            // dropped at (4.9, -3.2) lands on (4.5, -3.5).
            Vector3 snapped = BuildingRegistrator.GetRoundedPosition(new Vector3(dropped.x, dropped.y, -6), size);
            Assert.Equal((placed.x, placed.y, -6f), (snapped.x, snapped.y, snapped.z));
            // Cells become (row, column) pairs taken from y and x and sorted, so they compare with
            // the expected rectangle in row-major order.
            var cells = BuildingRegistrator.GetLocationsOfSprites(snapped, size).Select(v => ((int)v.y, (int)v.x)).OrderBy(c => c);
            var expected = Enumerable.Range(top, rows).SelectMany(r => Enumerable.Range(left, columns).Select(c => (r, c)));
            Assert.Equal(expected, cells);
            Assert.Equal(ActionObjectInformation.GetConcretesInSize(size), cells.Count());
        }
    }
}

/*
 * Drives a loaded Atreides Level 1 through Play, sending text commands to the host and checking
 * the printed screen, the Log and World.world state. The tests cover the map, fog, camera panning,
 * selection, group orders, pathing, options codes, credits messages and music, plus static checks
 * on map data, passability and turning directions. Screen positions print as (column, -row), so
 * "tap 3 -8" means column 3, row 8. Each test builds its own Play in a using block, so the engine
 * is reset and the saved prefs are deleted when the test ends.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void LevelLoadsTerrainFogSpiceBothBasesAndCredits()
    {
        using Play play = new Play("Atreides Level 1");
        // Do with no commands returns a show of every object as it stands just after loading.
        string screen = play.Do();
        Assert.Contains("Credits Count (14, -0.5) text \"990\"", screen);
        Assert.Contains("Center (4.5, -4.5) sprite", screen);
        foreach (string building in new[] { "Center (22.5, -22.5)", "Windtrap (26.5, -22.5)", "Refinery (21, -25.5)", "Barracks (25.5, -25.5)", "Vehicle (23, -28.5)" })
            Assert.Contains(building, screen);
        // One building belongs to "Atreides 1" and five to "Ordos 1"; five is also the number of
        // names checked just above.
        Assert.Single(World.world.GetPlayerBuildings("Atreides 1"));
        Assert.Equal(5, World.world.GetPlayerBuildings("Ordos 1").Count);
        Assert.Equal(32, World.world.Width);
        // 1024 ground objects is one for each cell of the 32 by 32 map.
        Assert.Equal(1024, Engine.Objects.Count(o => o.GetComponent<GroundItem>() != null));
        Assert.Contains("Ground (11, -5) sprite \"Plato hill 1\"", play.Show("Ground (11, -5)"));
        Assert.Equal(77, World.world.GetSpice().Count);
        Assert.Equal(600, World.world.GetSpice()[new Point(5, 19)].cost);
        // A show filtered by "Fog (" lists only the fog cells still covered; an absent cell has
        // been cleared at load.
        string fog = play.Show("Fog (");
        Assert.DoesNotContain("Fog (4, -4)", fog);
        Assert.DoesNotContain("Fog (2, -8)", fog);
        Assert.Contains("Fog (20, -20)", fog);
        Assert.Contains("Fog (8, -2)", fog);
        // Loading the level also records its name in the "Load Level" pref.
        Assert.Equal("Atreides Level 1", PlayerPrefs.GetString("Load Level"));
        Assert.DoesNotContain(play.Log, l => l.StartsWith("Error"));
    }

    [Fact]
    public void OneFingerDragPansTheCameraWithinTheMap()
    {
        using Play play = new Play("Atreides Level 1");
        Transform cam = Play.Find<GameCamera>().transform;
        // A drag pans the camera without selecting: no "Unit Selection" marker appears even though
        // the drag starts on a unit's cell.
        Assert.DoesNotContain("Unit Selection", play.Do("drag 3 -8 2 -7.5"));
        Assert.Equal(16.53f, cam.position.x, 2);
        Assert.Equal(-10.27f, cam.position.y, 2);
        play.Do("drag 8 -6 0 2");
        // A large drag one way stops the camera at (28, -30) and the opposite drag below stops it
        // at (3, -1), which are the bounds these asserts show.
        Assert.Equal((28f, -30f), (cam.position.x, cam.position.y));
        play.Do("drag 20 -20 30 -40");
        Assert.Equal((3f, -1f), (cam.position.x, cam.position.y));
    }

    [Fact]
    public void TapSelectsWithMarkerAndInfoPanelAndThreeFingersDeselect()
    {
        using Play play = new Play("Atreides Level 1");
        string screen = play.Do("tap 3 -8");
        Assert.Contains("Unit Selection (3, -8) sprite \"Cursor unit\"", screen);
        Assert.Contains("Info Icon (14, -10) sprite \"Quad icon\"", screen);
        // The "\n" straight after the sprite name proves a full-health bar prints no scale.
        Assert.Contains("Health Bar (14, -11) sprite \"Health bar\"\n", screen);
        Assert.Contains("Hint Text", screen);
        Play.Find<Quad>().SetHealth(65);
        // The bar's scale is only refreshed on a later update, so a short wait runs before the
        // show.
        Assert.Contains("Health Bar (14, -11) sprite \"Health bar\" scale 0.5", play.Do("wait 0.1"));
        // A three-finger touch clears both the selection marker and the info panel.
        screen = play.Do("fingers 3");
        Assert.DoesNotContain("Unit Selection", screen);
        Assert.DoesNotContain("Info Icon", screen);
        screen = play.Do("tap 4 -4");
        foreach (string corner in new[] { "(4, -4)", "(5, -4)", "(4, -5)", "(5, -5)" })
            Assert.Contains("Building Corner " + corner + " sprite \"Build selector 1\"", screen);
        Assert.Contains("Info Icon (14, -10) sprite \"Constraction yard icon\"", screen);
        // The building at (22, -22) gets the "Build selector 2" corner sprite rather than "Build
        // selector 1".
        Assert.Contains("Building Corner (22, -22) sprite \"Build selector 2\"", play.Do("tap 22 -22"));
    }

    [Fact]
    public void BoxSelectsAtMostFiveOwnUnitsWhichMoveTogether()
    {
        using Play play = new Play("Atreides Level 1");
        // GetObjectIDOnMap takes the row first, so (8, 2) is the unit at screen (2, -8); all six
        // cells lie inside the box of columns 1..6, rows 7..10 drawn below.
        IActionObject[] units = new[] { (8, 2), (8, 3), (8, 4), (8, 5), (9, 2), (9, 3) }
            .Select(c => World.world.GetActionObject(World.world.GetObjectIDOnMap(c.Item1, c.Item2))).ToArray();
        Vector3[] start = units.Select(u => u.GetTransform().position).ToArray();
        Assert.Contains("YesSir", play.Do("box 1 -10 6 -7"));
        play.Do("wait 0.1", "tap 5 -11", "wait 8");
        // Only the first five units move while the sixth keeps its start position, so a box
        // selection holds at most five units.
        Assert.Equal(new[] { true, true, true, true, true, false }, units.Select((u, i) => u.GetTransform().position != start[i]));
        // Boxing an area of the other side's base after deselecting and panning must log no error.
        play.Do("fingers 3", "drag 8 -6 0 2", "box 20 -28 26 -33");
        Assert.DoesNotContain(play.Log, l => l.StartsWith("Error"));
    }

    [Fact]
    public void AnOrderedUnitFollowsAPathRoundTheHillAndClearsFog()
    {
        using Play play = new Play("Atreides Level 1");
        Trike trike = Play.Find<Trike>();
        Assert.Contains("Fog (13, -6)", play.Show("Fog ("));
        play.Do("tap 2 -8", "tap 13 -6");
        // Polls half a second at a time for up to 30 seconds until the trike reaches row 6, column
        // 13, the tapped cell.
        for (int i = 0; i < 60 && trike.GetPosition() != new Point(6, 13); i++)
        {
            play.Host.Run("wait 0.5");
            // Column 11, rows 2 to 9 are the hill; no path the trike holds on any poll may cross
            // them.
            Assert.DoesNotContain(trike.path, cell => cell.column == 11 && cell.row >= 2 && cell.row <= 9);
        }
        Assert.Equal(new Point(6, 13), trike.GetPosition());
        // Reaching the cell clears its fog.
        Assert.DoesNotContain("Fog (13, -6)", play.Show("Fog ("));
    }

    [Fact]
    public void AnOrderToAHillCellStopsExactlyOnTheCellBesideIt()
    {
        using Play play = new Play("Atreides Level 1");
        Quad quad = Play.Find<Quad>();
        play.Do("tap 3 -8", "tap 11 -8", "wait 20");
        Point cell = quad.GetPosition();
        // Stopping exactly on a cell means the transform sits at (column, -row) with no leftover
        // offset.
        Assert.Equal(new Vector3(cell.column, -cell.row, quad.transform.position.z), quad.transform.position);
        Assert.Equal(10, cell.column);
        // The ordered hill cell is column 11, row 8, so the stop is on column 10, one of the three
        // rows beside it.
        Assert.InRange(cell.row, 7, 9);
    }

    [Fact]
    public void AGroupOrderSkipsAUnitDestroyedWhileSelected()
    {
        using Play play = new Play("Atreides Level 1");
        play.Do("box 1 -10 6 -7", "wait 0.1");
        // int.MaxValue damage destroys the tank while it is still in the group selection.
        Play.Find<Tank>().Damage(int.MaxValue, null);
        play.Do("wait 0.1", "tap 5 -11", "wait 3");
        Assert.DoesNotContain(play.Log, l => l.StartsWith("Error"));
        // -1 at row 8, column 2 shows the map holds no object in that cell after the destruction.
        Assert.Equal(-1, World.world.GetObjectIDOnMap(8, 2));
    }

    [Fact]
    public void OptionsInALevelPauseTakeCodesAndLeaveOrRestartTheMission()
    {
        using Play play = new Play("Atreides Level 1");
        // Escape pauses the scene, and Back in the pause options resumes it.
        Assert.Contains("scene: Atreides Level 1 (paused)", play.Do("key Escape"));
        Assert.DoesNotContain("(paused)", play.Do("press Back"));
        Assert.Contains("Options Title", play.Do("press Pause"));
        Assert.Equal(0, Time.timeScale);
        // Codes are typed into the options window and confirmed with Enter; this one sets the
        // credits to 25000 and the next removes all fog.
        play.Do("type splurgeola", "press Enter");
        Assert.Equal(25000, Player.instance.credits);
        play.Do("type LOOKAROUND", "press Enter");
        Assert.DoesNotContain("Fog (", play.Show("Fog ("));
        // Restart mission reloads the level with its starting credits of 990 and its fog back.
        string screen = play.Do("press Restart mission", "wait 0.1");
        Assert.Contains("scene: Atreides Level 1\n", screen);
        Assert.Contains("Credits Count (14, -0.5) text \"990\"", screen);
        Assert.Contains("Fog (20, -20)", play.Show("Fog ("));
        play.Do("key Escape", "press Pick another house");
        Assert.Equal("Select Your House", Engine.ActiveScene);
        // Leaving for house selection resets the saved level to "NO LEVEL".
        Assert.Equal("NO LEVEL", PlayerPrefs.GetString("Load Level"));
    }

    [Fact]
    public void LowCreditsShowAMessageDeleteDestroysTheOwnSelectionAndCClearsFog()
    {
        using Play play = new Play("Atreides Level 1");
        World.world.GetCreditsController("Atreides 1").SetCredits(0);
        // About five seconds at zero credits raise the low-credits message, and 3.5 seconds later
        // it has gone.
        Assert.Contains("Message Sprite (8, -2) sprite \"Credits low\"", play.Do("wait 5.2"));
        Assert.DoesNotContain("Credits low", play.Do("wait 3.5"));
        Assert.DoesNotContain("Quad (3, -8)", play.Do("tap 3 -8", "key Delete"));
        // Delete removes the player's own selected Quad, but the Center at (22.5, -22.5) stays
        // after being selected and deleted.
        Assert.Contains("Center (22.5, -22.5)", play.Do("tap 22 -22", "key Delete"));
        Assert.Contains("Fog (", play.Show("Fog ("));
        play.Do("key C");
        Assert.DoesNotContain("Fog (", play.Show("Fog ("));
    }

    [Fact]
    public void MusicPlaysTracksInTurnCtrlRightSkipsAndSelectionsAndOrdersSound()
    {
        using Play play = new Play("Atreides Level 1");
        AudioSource music = Play.Find<MusicController>().audioSource;
        string first = music.clip.name;
        Assert.Contains(first, new[] { "TheLegoTune", "Trenching", "SpiceTrip", "Turbulence" });
        play.Do("wait 20.1");
        string second = music.clip.name;
        Assert.NotEqual(first, second);
        // Ctrl+Right skips to another track, and the new one is playing.
        play.Do("key LeftControl+RightArrow", "wait 0.2");
        Assert.NotEqual(second, music.clip.name);
        Assert.True(music.isPlaying);
        Assert.Contains("sounds YesSir", play.Do("tap 2 -8"));
        // The tap on (2, -10) reports its sound by clip name ("plays") where the other taps report
        // a sound type ("sounds").
        Assert.Contains("plays \"Acknowledged\"", play.Do("tap 2 -10"));
        Assert.Contains("sounds PositiveSelect", play.Do("fingers 3", "tap 22 -22"));
        Assert.Contains("sounds Command_center_ready", play.Do("tap 4 -4"));
    }

    [Fact]
    public void EveryLevelMapIsASquareOfKnownTilesWithRockUnderTheBases()
    {
        MapItemTypes types = new MapItemTypes();
        DuneMapFormat format = new DuneMapFormat();
        for (int n = 1; n <= 9; n++)
        {
            // The second argument asks the factory for the level's data without loading a scene;
            // no Play is needed.
            BaseLevel level = LevelFactory.GetLevelInformation("Atreides Level " + n, true);
            byte[] ground = level.GetGroundItems();
            Assert.Equal((32, 32, 1024), (level.Width, level.Height, ground.Length));
            Assert.All(ground, b => Assert.NotNull(format.GetMapItem(b)));
            // Pairs are (row, column), read from the flat array at row * 32 + column; for (28, 22)
            // that is index 918.
            foreach (var (row, column) in new[] { (4, 4), (5, 5), (22, 22), (28, 22) })
                Assert.Equal(World.GroundItemEnum.Rock, types.GetGroundType(ground[row * 32 + column]));
            // A "Spice high" tile is worth 800 and any "Spice low" tile 200, so four high tiles
            // already give 3200, above the 2700 floor.
            int spice = ground.Sum(b => format.GetMapItem(b) == "Spice high" ? 800 : format.GetMapItem(b).StartsWith("Spice low") ? 200 : 0);
            Assert.True(spice > 2700, "spice worth " + spice);
        }
    }

    [Fact]
    public void PassabilityDependsOnTheGroundAndTheMover()
    {
        // Each case pairs a tile byte with the expected passability for vehicles, worms and
        // soldiers.
        MapItemTypes types = new MapItemTypes();
        (byte tile, bool vehicle, bool worm, bool soldier)[] cases =
        {
            (0x7C, true, false, true), (0x50, true, true, true), (0xCF, true, true, true),
            (0x64, false, false, true), (0x22, false, false, false)
        };
        foreach (var (tile, vehicle, worm, soldier) in cases)
        {
            World.GroundItemEnum kind = types.GetGroundType(tile);
            Assert.Equal((vehicle, worm, soldier), (types.IsPassable(kind), types.IsPassableForWorm(kind), types.IsPassableForSoldier(kind)));
        }
        // A byte with no entry in the ground table makes the lookup throw rather than return a
        // default kind.
        Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => types.GetGroundType(0x00));
    }

    [Fact]
    public void TurnsGoTheShortWayRoundAndOppositeHeadingsTurnAnticlockwise()
    {
        bool clockwise;
        // The list holds the headings passed after the start, ending at the target, with the turn
        // sense in the out flag; a quarter turn from up to right is one step, clockwise.
        Assert.Equal(new[] { World.Directions2D.RIGHT }, World.Directions2D.GetDirectionsFromTo(Vector2.up, Vector2.right, out clockwise));
        Assert.True(clockwise);
        Assert.Equal(new[] { World.Directions2D.LEFT, World.Directions2D.DOWN_LEFT }, World.Directions2D.GetDirectionsFromTo(Vector2.up, new Vector2(-1, -1), out clockwise));
        Assert.False(clockwise);
        // Up to down is a half turn of three steps whichever way round, and the tie is taken
        // anticlockwise.
        Assert.Equal(3, World.Directions2D.GetDirectionsFromTo(Vector2.up, Vector2.down, out clockwise).Count);
        Assert.False(clockwise);
        // Each component comes back as a whole unit with its own sign, so (0.7, -0.8) gives (1,
        // -1).
        Assert.Equal(new Vector2(1, -1), World.Directions2D.MakeVector2OneOne(new Vector2(0.7f, -0.8f)));
    }

    [Fact]
    public void FogClearsASquareOfTheRadiusClampedToTheMap()
    {
        using Play play = new Play("Atreides Level 1");
        // Point takes the row first: row 30, column 1 with radius 2 spans columns -1..3 and rows
        // 28..32, which clamps to columns 0..3, rows 28..31.
        World.world.DeleteFogArea(new Point(30, 1), 2);
        play.Host.Run("wait 0.1");
        string fog = play.Show("Fog (");
        foreach (string cell in new[] { "(0, -28)", "(3, -28)", "(3, -31)", "(0, -31)" }) Assert.DoesNotContain("Fog " + cell + " ", fog);
        // Column 4 and row 27 lie just outside the cleared square, so they stay fogged.
        foreach (string cell in new[] { "(4, -28)", "(0, -27)", "(3, -27)" }) Assert.Contains("Fog " + cell + " ", fog);
    }
}

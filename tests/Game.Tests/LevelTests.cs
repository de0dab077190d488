using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    private static string Show(Play play, string filter)
    {
        play.Screen.GetStringBuilder().Clear();
        play.Host.Show(filter);
        return play.Screen.ToString();
    }

    [Fact]
    public void LevelLoadsTerrainFogSpiceBothBasesAndCredits()
    {
        using Play play = new Play("Atreides Level 1");
        string screen = play.Do();
        Assert.Contains("Credits Count (14, -0.5) text \"990\"", screen);
        Assert.Contains("Center (4.5, -4.5) sprite", screen);
        foreach (string building in new[] { "Center (22.5, -22.5)", "Windtrap (26.5, -22.5)", "Refinery (21, -25.5)", "Barracks (25.5, -25.5)", "Vehicle (23, -28.5)" })
            Assert.Contains(building, screen);
        Assert.Single(World.world.GetPlayerBuildings("Atreides 1"));
        Assert.Equal(5, World.world.GetPlayerBuildings("Ordos 1").Count);
        Assert.Equal(32, World.world.Width);
        Assert.Equal(1024, Engine.Objects.Count(o => o.GetComponent<GroundItem>() != null));
        Assert.Contains("Ground (11, -5) sprite \"Plato hill 1\"", Show(play, "Ground (11, -5)"));
        Assert.Equal(77, World.world.GetSpice().Count);
        Assert.Equal(600, World.world.GetSpice()[new Point(5, 19)].cost);
        string fog = Show(play, "Fog (");
        Assert.DoesNotContain("Fog (4, -4)", fog);
        Assert.DoesNotContain("Fog (2, -8)", fog);
        Assert.Contains("Fog (20, -20)", fog);
        Assert.Contains("Fog (8, -2)", fog);
        Assert.Equal("Atreides Level 1", PlayerPrefs.GetString("Load Level"));
        Assert.DoesNotContain(play.Log, l => l.StartsWith("Error"));
    }
}

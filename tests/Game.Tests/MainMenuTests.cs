/*
 * Checks that the main menu lists its buttons, that the arrow follows the arrow keys and W/S, that
 * Return opens house selection and that Escape ends the host.
 */
using UnityEngine;
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void MenuShowsArrowMovesStartAsksForHouseAndEscapeQuits()
    {
        using Play play = new Play("Main Menu");
        string screen = play.Do();
        foreach (string button in new[] { "Start game", "Options", "Support", "Credits" }) Assert.Contains(button + " (", screen);
        Assert.Contains("Arrow (-3, -0.5)", play.Do("key DownArrow"));
        Assert.Contains("Arrow (-3, -1)", play.Do("key DownArrow", "key S"));
        // The arrow moves in steps of 0.5, so screen y tells which entry is marked.
        Assert.Contains("Arrow (-3, 0)", play.Do("key UpArrow", "key UpArrow", "key W"));
        play.Do("key Return");
        Assert.Equal("Select Your House", Engine.ActiveScene);
        // The scene is restarted to test Escape, because Return above has left the menu.
        play.Host.Start("Main Menu");
        play.Do("key Escape");
        Assert.True(play.Host.Ended);
    }
}

/*
 * Plays the menu scenes end to end: the options window and its codes, credits, house selection,
 * the introduction and mission briefings, and the support and donation screens. Each test starts
 * its scene through Play, optionally with saved prefs, and reads single objects' lines from the
 * show output with Line. Scene changes are checked through Engine.ActiveScene, and the saved level
 * through PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>The show line of the object with that name, or null.</summary>
    private static string Line(string screen, string name)
    {
        // Matching on name plus " (" keeps "Credits" from matching "Credits Title" or other names
        // that begin the same way.
        return screen.Split('\n').FirstOrDefault(l => l.StartsWith(name + " ("));
    }

    [Fact]
    public void OptionsWindowOpensFromTheMenuAndItsLevelEntriesDoNothingThere()
    {
        using Play play = new Play("Main Menu");
        string screen = play.Do("press Options");
        Assert.Contains("Options Title", screen);
        Assert.DoesNotContain("Start game", screen);
        // The level-only entries are drawn half transparent when the options window is opened from
        // the menu.
        Assert.EndsWith("alpha 0.5", Line(screen, "Pick another house").TrimEnd());
        Assert.EndsWith("alpha 0.5", Line(screen, "Restart mission").TrimEnd());
        screen = play.Do("press Pick another house", "press Restart mission");
        Assert.Equal("Main Menu", Engine.ActiveScene);
        Assert.Contains("Options Title", screen);
        screen = play.Do("press Back");
        Assert.DoesNotContain("Options Title", screen);
        Assert.Contains("Start game", screen);
    }

    [Fact]
    public void PasswordStartsItsLevelBriefingAndAWrongCodeStays()
    {
        using Play play = new Play("Main Menu");
        string screen = play.Do("press Options", "type nope", "key Return");
        // A wrong code plays one of two rejection sounds and leaves the options window open.
        Assert.Matches("sounds .*(InvalidSelect|Scream)", Line(screen, "Sound Main Menu"));
        Assert.Contains("Options Title", screen);
        play.Do("type defthunter", "press Enter");
        // A valid code goes to its level's briefing and saves that level as the one to load.
        Assert.Equal("Introduction", Engine.ActiveScene);
        Assert.Equal("Atreides Level 5", PlayerPrefs.GetString("Load Level"));
        Assert.Contains("The rules seem to have changed.", play.Do("wait 3"));
    }

    [Fact]
    public void CreditsScreenFadesInAndOut()
    {
        using Play play = new Play("Main Menu");
        string screen = play.Do("press Credits", "wait 2.1");
        // After 2.1 seconds the credits background has faded halfway in.
        Assert.Contains("Credits background\" alpha 0.5", screen);
        Assert.Equal("Credits Title (0, 3) text \"Credits\"", Line(screen, "Credits Title").TrimEnd());
        Assert.DoesNotContain("Start game", screen);
        screen = play.Do("press Back", "wait 2.1");
        Assert.DoesNotContain("Credits Title", screen);
        Assert.Contains("Start game", screen);
        Assert.Contains("Arrow", screen);
    }

    [Fact]
    public void HouseCursorMovesByClickOrKeysAndADoublePressPicksAtreides()
    {
        using Play play = new Play("Select Your House");
        string screen = play.Do("press Ordos", "wait 1");
        // The cursor moves 3 units per house: Ordos sits at 0, D moves it to 3, and two A presses
        // reach -3 for Atreides.
        Assert.Contains("House Cursor (0, -1.5)", screen);
        Assert.Contains("text \"Comming soon\"", Line(screen, "House Message"));
        screen = play.Do("key D", "wait 1");
        Assert.Contains("House Cursor (3, -1.5)", screen);
        Assert.Contains("text \"Comming soon\"", Line(screen, "House Message"));
        screen = play.Do("key A", "key A", "wait 1");
        Assert.Contains("House Cursor (-3, -1.5)", screen);
        // Only the Atreides house shows an empty message; the others show the unavailable text.
        Assert.Contains("text \"\"", Line(screen, "House Message"));
        play.Do("press Atreides", "wait 0.5", "press Atreides", "wait 0.5");
        // Two presses half a second apart do not pick the house; only two presses in quick
        // succession do.
        Assert.Equal("Select Your House", Engine.ActiveScene);
        play.Do("press Atreides", "press Atreides", "wait 0.3");
        Assert.Equal("Introduction", Engine.ActiveScene);
        Assert.Equal("Atreides Introduction", PlayerPrefs.GetString("Load Level"));

        // The scene is restarted each time so Back and Escape are both tried from house selection.
        play.Host.Start("Select Your House");
        play.Do("press Back");
        Assert.Equal("Main Menu", Engine.ActiveScene);
        play.Host.Start("Select Your House");
        play.Do("key Escape");
        Assert.Equal("Main Menu", Engine.ActiveScene);
    }

    [Fact]
    public void HouseIntroductionEndsInYesForMissionOneOrNoForTheMenu()
    {
        using Play play = new Play("Introduction", ("Load Level", "Atreides Introduction"));
        Assert.Contains("plays \"CyrilsCouncil\"", play.Do());
        string screen = play.Do("wait 40");
        Assert.Contains("Do you wish to join House Atreides?", screen);
        Assert.Contains("No (", screen);
        // The introduction ends with Yes/No buttons, not Proceed.
        Assert.DoesNotContain("Proceed (", screen);
        play.Do("press Yes");
        // Yes stays in the Introduction scene and goes on to the level 1 briefing, whose greeting
        // follows within 2.5 seconds.
        Assert.Equal("Introduction", Engine.ActiveScene);
        Assert.Contains("Greetings, I am your Mentat Cyril.", play.Do("wait 2.5"));

        // The second run needs the introduction as its saved level, set before the scene starts.
        PlayerPrefs.SetString("Load Level", "Atreides Introduction");
        play.Host.Start("Introduction");
        play.Do("wait 40", "press No");
        Assert.Equal("Main Menu", Engine.ActiveScene);
        Assert.Equal("NO LEVEL", PlayerPrefs.GetString("Load Level"));
    }

    [Fact]
    public void MissionBriefingSkipsAPhraseGivesAdviceProceedsAndEscapes()
    {
        using Play play = new Play("Introduction", ("Load Level", "Atreides Level 1"));
        string screen = play.Do("wait 2.5");
        Assert.Contains("Greetings, I am your Mentat Cyril.", screen);
        string[] faces = Enumerable.Range(0, 10).Select(_ => play.Do("wait 0.1")).Select(s => Line(s, "Mentat Eyes") + Line(s, "Mentat Mouth")).ToArray();
        // Over ten frames of 0.1 seconds the Mentat's eyes and mouth show more than two different
        // combinations.
        Assert.True(faces.Distinct().Count() > 2);
        Assert.All(faces, f => Assert.Matches("sprite \"Atreides eyes \\d\".*sprite \"Atreides rot \\d\"", f));
        // Space skips the current phrase, so the following one appears within 0.6 seconds.
        Assert.Contains("Together we will purge", play.Do("key Space", "wait 0.6"));
        screen = play.Do("wait 40");
        Assert.Contains("Proceed (", screen);
        Assert.DoesNotContain("Yes (", screen);
        screen = play.Do("press Advice", "wait 2.5");
        Assert.Contains("First build concrete slabs", screen);
        // Advice starts a new speech and hides Proceed until that speech has ended.
        Assert.DoesNotContain("Proceed (", screen);
        play.Do("wait 45", "press Proceed");
        Assert.Equal("Atreides Level 1", Engine.ActiveScene);

        play.Host.Start("Introduction");
        play.Do("wait 2", "key Escape");
        Assert.Equal("Main Menu", Engine.ActiveScene);
    }

    [Fact]
    public void SupportSpeechOpensDonationsWhereAPurchaseAnswersUnpaid()
    {
        using Play play = new Play("Main Menu");
        string screen = play.Do("press Support", "wait 3");
        Assert.Contains("It is free game", Line(screen, "Mentat Text"));
        Assert.DoesNotContain("Start game", screen);
        // After the support speech the donation buttons replace the Mentat text.
        screen = play.Do("wait 33");
        Assert.Contains("Donate 60 (", screen);
        Assert.DoesNotContain("Mentat Text", screen);
        play.Do("press Donate 5", "wait 0.1");
        // The failure message names the product id of the pressed donation.
        Assert.Contains("Log: Purchase failed: donation_5_id", play.Log);
        Assert.Contains("Start game", play.Do("press Back"));
    }

    [Fact]
    public void DonationToAStoreThatNeverInitialisedSaysItIsNotAvailable()
    {
        using Play play = new Play("Main Menu");
        // The engine is reset and the menu loaded again, so the store can be disabled before it
        // runs.
        Engine.Reset();
        Engine.LoadNow("Main Menu");
        Play.Find<IAPStore>().enabled = false; // its Start, which initialises the store, never runs
        string screen = play.Do("press Support", "wait 36", "press Donate 1");
        Assert.Contains("Store is not available. Try to restart game and check internet", Line(screen, "Donations Message"));
    }

    [Fact]
    public void StartGameContinuesTheSavedLevelsBriefing()
    {
        using Play play = new Play("Main Menu", ("Load Level", "Atreides Level 7"));
        play.Do("press Start game");
        Assert.Equal("Introduction", Engine.ActiveScene);
        // Start game goes to the briefing of the level saved in prefs, here level 7.
        Assert.Contains("The battle goes well, but there is no time to relax.", play.Do("wait 3"));
    }
}

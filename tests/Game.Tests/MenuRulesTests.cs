/*
 * Checks the static campaign rules: the level order, level numbers taken from level names, the
 * speech text for each level and speech type, and the Mentat briefing frame sequence when a phrase
 * is skipped.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class MenuRulesTests
{
    [Fact]
    public void LevelsFollowInCampaignOrderAndGiveTheirNumber()
    {
        Assert.Equal("Atreides Level 2", Levels.GetNextLevel("Atreides Level 1"));
        Assert.Equal("Atreides Level 9", Levels.GetNextLevel("Atreides Level 8"));
        // After the last level the next entry is "End Game No Level", and a name outside the
        // campaign list throws.
        Assert.Equal("End Game No Level", Levels.GetNextLevel("Atreides Level 9"));
        Assert.Throws<KeyNotFoundException>(() => Levels.GetNextLevel("Atreides Introduction"));
        Assert.Equal(7, Levels.GetLevelNumber("Atreides Level 7"));
        Assert.Throws<System.IndexOutOfRangeException>(() => Levels.GetLevelNumber("Introduction"));
    }

    [Fact]
    public void SpeachesAreFoundByLevelAndType()
    {
        for (int level = 1; level <= 9; level++)
            foreach (Mentat.SpeachType type in new[] { Mentat.SpeachType.Mission, Mentat.SpeachType.Advise, Mentat.SpeachType.Completed, Mentat.SpeachType.Failed })
                Assert.NotEmpty(Speaches.GetTextOfSpeach(type, "Atreides Level " + level));
        Assert.Equal("Do you wish to join House Atreides?", Speaches.GetTextOfSpeach(Mentat.SpeachType.Mission, "Atreides Introduction").Last());
        Assert.Equal("It is very impotant for us.", Speaches.GetMessage(Mentat.SpeachType.Support, "Support", 2));
        // A speech type a scene lacks returns null, while an unknown level name throws.
        Assert.Null(Speaches.GetTextOfSpeach(Mentat.SpeachType.Completed, "Atreides Introduction"));
        Assert.Throws<KeyNotFoundException>(() => Speaches.GetTextOfSpeach(Mentat.SpeachType.Mission, "NO LEVEL"));
    }

    [Fact]
    public void BriefingShowsEveryPhraseInOrderWhenAKeySkipsDuringAPhrasesLastFrame()
    {
        string[] phrases = { "A first phrase that is long enough for the normal one.", "A short phrase.", "Last." };
        MentatAnimationSeqences.CreateAnimation(phrases);
        List<int> shown = new List<int>();
        FrameInfo frame;
        while ((frame = MentatAnimationSeqences.GetNextFrame()) != null)
        {
            if (frame.textID != -1 && !shown.Contains(frame.textID)) shown.Add(frame.textID);
            // Skipping during a phrase's long closing frame (eyes 3, over 2 seconds) must not drop
            // the next phrase, so all three ids still appear in order.
            if (frame.eyes == "eyes 3" && frame.duration > 2) MentatAnimationSeqences.GoToNextFrase();
        }
        Assert.Equal(new[] { 0, 1, 2 }, shown);

        MentatAnimationSeqences.CreateAnimation(phrases);
        MentatAnimationSeqences.GetNextFrame();
        MentatAnimationSeqences.GoToNextFrase();
        // A skip right after the first frame still leaves phrase 0 as the text of the next frame.
        Assert.Equal(0, MentatAnimationSeqences.GetNextFrame().textID);
    }
}

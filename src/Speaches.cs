/*
 * Stores the lines a mentat speaks for each level and serves them as whole arrays, as phrase
 * counts or as single phrases. The lines sit in a static dictionary keyed by each speech class's
 * tag, which the static constructor fills once before any member is first used. Each nested class
 * under Atreides exposes its lines through the four ISpeach getters and returns its own static
 * arrays. A level string containing "Introduction" is rewritten to the faction prefix from
 * LevelParser plus " Introduction"; any other string must equal a registered tag exactly. A caller
 * wanting one phrase at a time asks GetFrasesNumber for the count, then GetMessage for each index
 * below it.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Speaches {

    /// <summary>
    /// Holds eleven entries: Introduction, Support and Mission_1 to Mission_9, each keyed by its
    /// class's static tag.
    /// </summary>
    private static Dictionary<string, ISpeach> speaches;

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so every tag must be unique. Using each class's
    /// static tag as the key keeps the key equal to what that instance's GetTag returns.
    /// </summary>
    static Speaches() {
        speaches = new Dictionary<string, ISpeach>();
        // Atreides
        speaches.Add(Atreides.Introduction.tag, new Atreides.Introduction());
        speaches.Add(Atreides.Support.tag, new Atreides.Support());
        speaches.Add(Atreides.Mission_1.tag, new Atreides.Mission_1());
        speaches.Add(Atreides.Mission_2.tag, new Atreides.Mission_2());
        speaches.Add(Atreides.Mission_3.tag, new Atreides.Mission_3());
        speaches.Add(Atreides.Mission_4.tag, new Atreides.Mission_4());
        speaches.Add(Atreides.Mission_5.tag, new Atreides.Mission_5());
        speaches.Add(Atreides.Mission_6.tag, new Atreides.Mission_6());
        speaches.Add(Atreides.Mission_7.tag, new Atreides.Mission_7());
        speaches.Add(Atreides.Mission_8.tag, new Atreides.Mission_8());
        speaches.Add(Atreides.Mission_9.tag, new Atreides.Mission_9());
    }

    /// <summary>
    /// The indexer throws KeyNotFoundException for an unregistered string, and Contains needs a
    /// non-null level. "Atreides Level 3" returns the Mission_3 instance. An introduction level
    /// resolves to "Atreides Introduction" when GetFraction yields "Atreides".
    /// </summary>
    public static ISpeach GetSpeach(string level) {

        if (level.Contains("Introduction")) {

            return speaches[LevelParser.GetFraction(level) + " Introduction"];
        }

        return speaches[level];
    }

    /// <summary>
    /// Repeats the introduction rewrite inline instead of calling GetSpeach, then picks the getter
    /// for the speech type. An unknown type is logged and yields null.
    /// </summary>
    public static string[] GetTextOfSpeach(Mentat.SpeachType speach, string level) {

        if (level.Contains("Introduction")) {

            level = LevelParser.GetFraction(level) + " Introduction";
        }

        switch(speach) {

            // The array returned is the class's static array itself, so a caller writing into it
            // changes the text seen by every later call.
            case Mentat.SpeachType.Advise:
                return speaches[level].GetAdviseText();
            case Mentat.SpeachType.Completed:
                return speaches[level].GetCompletedText();
            case Mentat.SpeachType.Failed:
                return speaches[level].GetFailedText();
            case Mentat.SpeachType.Mission:
                return speaches[level].GetMissionText();
            // Support maps to the advise getter; for the Support class, whose tag is "Support",
            // that is its only text.
            case Mentat.SpeachType.Support:
                return speaches[level].GetAdviseText();
            default:
                Debug.LogWarning("Unknown speach type: " + speach);
                break;
        }

        return null;
    }
    
    /// <summary>
    /// Counts phrases through GetSpeach, so the same introduction rewrite applies. For example,
    /// Mission on "Atreides Level 1" gives 4, and an unknown type logs and gives 0.
    /// </summary>
    public static int GetFrasesNumber(Mentat.SpeachType speach, string level) {
        
        switch(speach) {

            case Mentat.SpeachType.Advise:
                return GetSpeach(level).GetAdviseText().Length;
            case Mentat.SpeachType.Completed:
                return GetSpeach(level).GetCompletedText().Length;
            case Mentat.SpeachType.Failed:
                return GetSpeach(level).GetFailedText().Length;
            case Mentat.SpeachType.Mission:
                return GetSpeach(level).GetMissionText().Length;
            case Mentat.SpeachType.Support:
                return GetSpeach(level).GetAdviseText().Length;
            default:
                Debug.LogWarning("Unknown speach type: " + speach);
                break;
        }

        return 0;
    }
    
    /// <summary>
    /// textID is zero-based and must be below GetFrasesNumber for the same type and level, or the
    /// array index throws. Advise on "Atreides Level 1" with textID 1 returns the refinery line. An
    /// unknown type logs and gives an empty string.
    /// </summary>
    public static string GetMessage(Mentat.SpeachType speach, string level, int textID) {

        switch(speach) {

            case Mentat.SpeachType.Advise:
                return GetSpeach(level).GetAdviseText()[textID];
            case Mentat.SpeachType.Completed:
                return GetSpeach(level).GetCompletedText()[textID];
            case Mentat.SpeachType.Failed:
                return GetSpeach(level).GetFailedText()[textID];
            case Mentat.SpeachType.Mission:
                return GetSpeach(level).GetMissionText()[textID];
            case Mentat.SpeachType.Support:
                return GetSpeach(level).GetAdviseText()[textID];
            default:
                Debug.LogWarning("Unknown speach type: " + speach);
                break;
        }

        return string.Empty;
    }

    /// <summary>
    /// Groups the Atreides speech classes; it has no instance state, and its constructor does
    /// nothing.
    /// </summary>
    public class Atreides {

        public Atreides() {
        }

        /// <summary>
        /// Has lines only for the Mission and Advise types. Its completed and failed getters log a
        /// warning and return null, so GetTextOfSpeach hands null back for those types.
        /// </summary>
        public class Introduction : ISpeach {

            public Introduction() {
            }

            /// <summary>
            /// Registered as the dictionary key; it is also the key that introduction level strings
            /// are rewritten to when the faction prefix is "Atreides".
            /// </summary>
            public static readonly string tag = "Atreides Introduction";
            // Mission
            public static readonly string missionText1 = "House Atreides has a long tradition of being fair and just administrators.";
            public static readonly string missionText2 = "Our people are loyal, hard working, and peaceable.";
            public static readonly string missionText3 = "Do you wish to join House Atreides?";
            /// <summary>
            /// Static initializers run in textual order, so the three strings are set before this
            /// array is built; array position gives the phrase index, with missionText1 at 0.
            /// </summary>
            public static readonly string[] missionTexts = {missionText1, missionText2, missionText3};
            // Advise
            public static readonly string adviseText1 = "It is free game with out any ads and purchases.";
            public static readonly string adviseText2 = "You can support our project if you want.";  
            public static readonly string adviseText3 = "It is very impotant for us.";
            /// <summary>
            /// Three advise phrases, indices 0 to 2; the same wording also appears in Support.
            /// </summary>
            public static readonly string[] adviseTexts = {adviseText1, adviseText2, adviseText3}; 

            /// <summary>
            /// Returns the same string the static constructor used as this class's key.
            /// </summary>
            public string GetTag() {
                return tag;
            }

            /// <summary>
            /// Reached through the Mission type; GetFrasesNumber reports 3 for it.
            /// </summary>
            public string[] GetMissionText() {
                return missionTexts;
            }

            public string[] GetCompletedText() {
                Debug.LogWarning("[Introduction] dose not implemented this method (GetCompletedText), use GetMissionText()"); 
                return null;
            }

            public string[] GetFailedText() {
                Debug.LogWarning("[Introduction] dose not implemented this method (GetFailedText), use GetMissionText()"); 
                return null;
            }

            /// <summary>
            /// Reached through both the Advise and Support types in the Speaches lookups.
            /// </summary>
            public string[] GetAdviseText() {
                return adviseTexts;
            }
        }

        /// <summary>
        /// Its tag has no faction prefix and no "Introduction", so only the exact level string
        /// "Support" reaches it. Only its advise getter returns text.
        /// </summary>
        public class Support : ISpeach {

            public Support() {
            }
                        
            public static readonly string tag = "Support";
            // Advise
            public static readonly string adviseText1 = "It is free game with out any ads and purchases.                           ";
            public static readonly string adviseText2 = "You can support our project if you want.          ";
            public static readonly string adviseText3 = "It is very impotant for us.";
            /// <summary>
            /// Three phrases, indices 0 to 2, served for both the Advise and Support types.
            /// </summary>
            public static readonly string[] adviseTexts = {adviseText1, adviseText2, adviseText3}; 

            public string GetTag() {
                return tag;
            }

            /// <summary>
            /// Logs a warning and returns null, as its completed and failed getters do too.
            /// </summary>
            public string[] GetMissionText() {
                Debug.LogWarning("[Introduction] dose not implemented this method (GetMissionText), use GetAdviseText()"); 
                return null;
            }

            public string[] GetCompletedText() {
                Debug.LogWarning("[Introduction] dose not implemented this method (GetCompletedText), use GetAdviseText()"); 
                return null;
            }

            public string[] GetFailedText() {
                Debug.LogWarning("[Introduction] dose not implemented this method (GetFailedText), use GetAdviseText()"); 
                return null;
            }

            /// <summary>
            /// The only getter here that returns text.
            /// </summary>
            public string[] GetAdviseText() {
                return adviseTexts;
            }
        }
        
        /// <summary>
        /// Reached with the level string "Atreides Level 1". All four getters return arrays: 4
        /// mission, 3 completed, 3 failed and 2 advise phrases.
        /// </summary>
        public class Mission_1 : ISpeach {

            public Mission_1() {
            }

            /// <summary>
            /// Must match the level string exactly, since no rewrite applies to level tags.
            /// </summary>
            public static readonly string tag = "Atreides Level 1";
            // Mission
            public static readonly string missionText1 = "Greetings, I am your Mentat Cyril.";
            public static readonly string missionText2 = "Together we will purge this planet of the foulness of the other Houses.";
            public static readonly string missionText3 = "The High Command wishes you to produce 1000 credits.";
            public static readonly string missionText4 = "You may earn credits by building a refinery and harvesting spice.";
            /// <summary>
            /// Four phrases, so GetMessage accepts mission indices 0 to 3.
            /// </summary>
            public static readonly string[] missionTexts = {missionText1, missionText2, missionText3, missionText4};
            // Completed
            public static readonly string completedText1 = "Congratulations!";
            public static readonly string completedText2 = "I knew that you would achieve your goal with very little trouble.";
            public static readonly string completedText3 = "I look forward to assisting you in future missions.";
            /// <summary>
            /// Three phrases, indices 0 to 2, served for the Completed type.
            /// </summary>
            public static readonly string[] completedTexts = {completedText1, completedText2, completedText3};
            // Failed
            public static readonly string failedText1 = "This is very disappointing.";
            public static readonly string failedText2 = "We had such high hopes for you.";
            public static readonly string failedText3 = "We must insist that you try again.";
            /// <summary>
            /// Three phrases, indices 0 to 2, served for the Failed type.
            /// </summary>
            public static readonly string[] failedTexts = {failedText1, failedText2, failedText3};
            // Advise
            public static readonly string adviseText1 = "First build concrete slabs, and then build a Windtrap and place it upon the concrete.";
            public static readonly string adviseText2 = "Do the same for a refinery so that you can reach your quota of 1000 credits.";
            /// <summary>
            /// Two phrases; index 1 is the quota advice.
            /// </summary>
            public static readonly string[] adviseTexts = {adviseText1, adviseText2}; 

            public string GetTag() {
                return tag;
            }

            public string[] GetMissionText() {
                return missionTexts;
            }

            public string[] GetCompletedText() {
                return completedTexts;
            }

            public string[] GetFailedText() {
                return failedTexts;
            }

            public string[] GetAdviseText() {
                return adviseTexts;
            }
        }

        /// <summary>
        /// Reached with "Atreides Level 2": 3 mission, 3 completed, 3 failed and 2 advise phrases.
        /// </summary>
        public class Mission_2 : ISpeach {

            public Mission_2() {
            }
            
            public static readonly string tag = "Atreides Level 2";
            // Mission
            public static readonly string missionText1 = "Greetings, I am honored to see you again.";
            public static readonly string missionText2 = "You are now required to either produce 2700 credits in a new harvesting area or remove the Ordos base in this region.";
            public static readonly string missionText3 = "Good luck!";
            /// <summary>
            /// Index 1 holds the objective sentence between the greeting and the closing wish.
            /// </summary>
            public static readonly string[] missionTexts = {missionText1, missionText2, missionText3};
            // Completed
            public static readonly string completedText1 = "Well done!";
            public static readonly string completedText2 = "Our effort to maintain fair play on this planet is opposed by both the Ordos and the Harkonnen.";
            public static readonly string completedText3 = "This region will help us greatly in our efforts.";
            public static readonly string[] completedTexts = {completedText1, completedText2, completedText3};
            // Failed
            public static readonly string failedText1 = "The loss of this region to the Ordos will hurt House Atreides greatly.";
            public static readonly string failedText2 = "Please try harder next time.";
            public static readonly string failedText3 = "The seriousness of your mission cannot be overemphasized!";
            public static readonly string[] failedTexts = {failedText1, failedText2, failedText3};
            // Advise
            public static readonly string adviseText1 = "If you have an Outpost, build a Barracks in order to produce soldiers.";
            public static readonly string adviseText2 = "I would do so to provide a greater defense for your harvesting operation.";
            /// <summary>
            /// Two advise phrases, indices 0 and 1, also served for the Support type.
            /// </summary>
            public static readonly string[] adviseTexts = {adviseText1, adviseText2}; 

            public string GetTag() {
                return tag;
            }

            public string[] GetMissionText() {
                return missionTexts;
            }

            public string[] GetCompletedText() {
                return completedTexts;
            }

            public string[] GetFailedText() {
                return failedTexts;
            }

            public string[] GetAdviseText() {
                return adviseTexts;
            }
        }

         /// <summary>
         /// Reached with "Atreides Level 3": 2 mission, 3 completed, 2 failed and 1 advise phrase.
         /// </summary>
         public class Mission_3 : ISpeach {

            public Mission_3() {
            }
            
            public static readonly string tag = "Atreides Level 3";
            // Mission
            public static readonly string missionText1 = "The battle with the other Houses has intensified, and we are now forced to engage in some selected offensive maneuvers.";
            public static readonly string missionText2 = "The Harkonnen are being extremely troublesome in your next region, and we must ask that you remove their presence from the area.";
            /// <summary>
            /// Two phrases, so only indices 0 and 1 are valid here.
            /// </summary>
            public static readonly string[] missionTexts = {missionText1, missionText2};
            // Completed
            public static readonly string completedText1 = "Hurrah!";
            public static readonly string completedText2 = "Although I prefer defense, a fine offensive against such a deserving foe as the Harkonnen is a joy to behold.";
            public static readonly string completedText3 = "House Atreides thanks you for your efforts!";
            public static readonly string[] completedTexts = {completedText1, completedText2, completedText3};
            // Failed
            public static readonly string failedText1 = "It is a cruel world, is it not?";
            public static readonly string failedText2 = "I`m not sure if I was expecting divine intervention, but as I watched your defeat I could not help thinking how unfair it was!";
            /// <summary>
            /// Two phrases; index 2 would throw in GetMessage, even though the completed array for
            /// this level has three.
            /// </summary>
            public static readonly string[] failedTexts = {failedText1, failedText2};
            // Advise
            public static readonly string adviseText1 = "You need to build a Vehicle Factory to produce the weapons necessary to complete your mission.";
            /// <summary>
            /// A single phrase at index 0, so GetFrasesNumber reports 1 for Advise.
            /// </summary>
            public static readonly string[] adviseTexts = {adviseText1}; 

            public string GetTag() {
                return tag;
            }

            public string[] GetMissionText() {
                return missionTexts;
            }

            public string[] GetCompletedText() {
                return completedTexts;
            }

            public string[] GetFailedText() {
                return failedTexts;
            }

            public string[] GetAdviseText() {
                return adviseTexts;
            }
        }

        /// <summary>
        /// Reached with "Atreides Level 4": 2 mission, 3 completed, 2 failed and 1 advise phrase.
        /// </summary>
        public class Mission_4 : ISpeach {

            public Mission_4() {
            }
            
            public static readonly string tag = "Atreides Level 4";
            // Mission
            public static readonly string missionText1 = "Your demonstration of military skills now forces us to assign you to another offensive campaign against House Harkonnen.";
            public static readonly string missionText2 = "They have continued to attack our peaceful harvesters, and must be removed from the area!";
            /// <summary>
            /// Two phrases, indices 0 and 1.
            /// </summary>
            public static readonly string[] missionTexts = {missionText1, missionText2};
            // Completed
            public static readonly string completedText1 = "Well done!";
            public static readonly string completedText2 = "No task seems too difficult for you.";
            public static readonly string completedText3 = "The Harkonnen will think twice before attacking our harvesters again!";
            public static readonly string[] completedTexts = {completedText1, completedText2, completedText3};
            // Failed
            public static readonly string failedText1 = "Although I understand the problems confronting you, I will confess that I am disappointed by your defeat.";
            public static readonly string failedText2 = "I am not sure what went wrong, but please do not let it happen again!";
            /// <summary>
            /// Two phrases, indices 0 and 1.
            /// </summary>
            public static readonly string[] failedTexts = {failedText1, failedText2};
            // Advise
            public static readonly string adviseText1 = "The addition of tanks in your forces is essential to your victory in this region.";
            /// <summary>
            /// A single phrase at index 0.
            /// </summary>
            public static readonly string[] adviseTexts = {adviseText1}; 

            public string GetTag() {
                return tag;
            }

            public string[] GetMissionText() {
                return missionTexts;
            }

            public string[] GetCompletedText() {
                return completedTexts;
            }

            public string[] GetFailedText() {
                return failedTexts;
            }

            public string[] GetAdviseText() {
                return adviseTexts;
            }
        }

        /// <summary>
        /// Reached with "Atreides Level 5": 3 mission, 3 completed, 2 failed and 1 advise phrase.
        /// </summary>
        public class Mission_5 : ISpeach {

            public Mission_5() {
            }
            
            public static readonly string tag = "Atreides Level 5";
            // Mission
            public static readonly string missionText1 = "The rules seem to have changed.";
            public static readonly string missionText2 = "The Emperor himself has been aiding the efforts of our competitors!";
            public static readonly string missionText3 = "As a part of our new strategy, we must ask that you eliminate the treacherous Ordos forces that presently control this region.";
            /// <summary>
            /// Three phrases; index 2 states the objective.
            /// </summary>
            public static readonly string[] missionTexts = {missionText1, missionText2, missionText3};
            // Completed
            public static readonly string completedText1 = "Congratulations again!";
            public static readonly string completedText2 = "There seems to be no limit to your talents.";
            public static readonly string completedText3 = "I have to think that some divine force motivated your decision to serve within House Atreides.";
            public static readonly string[] completedTexts = {completedText1, completedText2, completedText3};
            // Failed
            public static readonly string failedText1 = "This defeat of yours will not look good in my reports.";
            public static readonly string failedText2 = "I am not sure how much longer we can afford to support you.";
            /// <summary>
            /// Two phrases, indices 0 and 1.
            /// </summary>
            public static readonly string[] failedTexts = {failedText1, failedText2};
            // Advise
            public static readonly string adviseText1 = "The production of Carryalls will greatly speed up your harvesting operations.";
            /// <summary>
            /// A single phrase at index 0.
            /// </summary>
            public static readonly string[] adviseTexts = {adviseText1}; 

            public string GetTag() {
                return tag;
            }

            public string[] GetMissionText() {
                return missionTexts;
            }

            public string[] GetCompletedText() {
                return completedTexts;
            }

            public string[] GetFailedText() {
                return failedTexts;
            }

            public string[] GetAdviseText() {
                return adviseTexts;
            }
        }

        /// <summary>
        /// Reached with "Atreides Level 6": 3 mission, 4 completed, 2 failed and 1 advise phrase.
        /// </summary>
        public class Mission_6 : ISpeach {

            public Mission_6() {
            }
            
            public static readonly string tag = "Atreides Level 6";
            // Mission
            public static readonly string missionText1 = "As the battle for this planet intensifies, all efforts must be taken to ensure our success.";
            public static readonly string missionText2 = "Once again, we must call upon you to destroy our enemies in a troubled sector.";
            public static readonly string missionText3 = "House Harkonnen must be taught a lesson.";
            public static readonly string[] missionTexts = {missionText1, missionText2, missionText3};
            // Completed
            public static readonly string completedText1 = "Hurrah!";
            public static readonly string completedText2 = "We have them on the run now, and it`s all because of you.";
            public static readonly string completedText3 = "Your successes have been remarkable!";
            public static readonly string completedText4 = "Are you sure you didn`t graduate from one of the intergalactic military academies?";
            /// <summary>
            /// The only completed array in this class with four phrases, indices 0 to 3.
            /// </summary>
            public static readonly string[] completedTexts = {completedText1, completedText2, completedText3, completedText4};
            // Failed
            public static readonly string failedText1 = "There is a time for excuses, but this is not it!";
            public static readonly string failedText2 = "You have no choice but to apply yourself more diligently during your next assignment.";
            /// <summary>
            /// Two phrases, indices 0 and 1.
            /// </summary>
            public static readonly string[] failedTexts = {failedText1, failedText2};
            // Advise
            public static readonly string adviseText1 = "I advise you to produce and then place Rocket Turrets at strategic defensive positions around your installation.";
            /// <summary>
            /// A single phrase at index 0.
            /// </summary>
            public static readonly string[] adviseTexts = {adviseText1}; 

            public string GetTag() {
                return tag;
            }

            public string[] GetMissionText() {
                return missionTexts;
            }

            public string[] GetCompletedText() {
                return completedTexts;
            }

            public string[] GetFailedText() {
                return failedTexts;
            }

            public string[] GetAdviseText() {
                return adviseTexts;
            }
        }

        /// <summary>
        /// Reached with "Atreides Level 7": 3 mission, 3 completed, 2 failed and 1 advise phrase.
        /// </summary>
        public class Mission_7 : ISpeach {

            public Mission_7() {
            }
            
            public static readonly string tag = "Atreides Level 7";
            // Mission
            public static readonly string missionText1 = "The battle goes well, but there is no time to relax.";
            public static readonly string missionText2 = "We have an urgent need for you to subdue all Ordos forces in this region promptly.";
            public static readonly string missionText3 = "We are counting on you.";
            /// <summary>
            /// Three phrases, indices 0 to 2.
            /// </summary>
            public static readonly string[] missionTexts = {missionText1, missionText2, missionText3};
            // Completed
            public static readonly string completedText1 = "Excellent!";
            public static readonly string completedText2 = "Your skill seems to improve with each assignment, and your exploits give great confidence to those on the home front.";
            public static readonly string completedText3 = "Keep up the good work!";
            public static readonly string[] completedTexts = {completedText1, completedText2, completedText3};
            // Failed
            public static readonly string failedText1 = "My goodness, what an awful defeat!";
            public static readonly string failedText2 = "If you fail at your next assignment we will have to seriously consider sending you home!";
            /// <summary>
            /// Two phrases, indices 0 and 1.
            /// </summary>
            public static readonly string[] failedTexts = {failedText1, failedText2};
            // Advise
            public static readonly string adviseText1 = "The Sonic Tank is a powerful ally against enemy troops and structures.";
            /// <summary>
            /// A single phrase at index 0.
            /// </summary>
            public static readonly string[] adviseTexts = {adviseText1}; 

            public string GetTag() {
                return tag;
            }

            public string[] GetMissionText() {
                return missionTexts;
            }

            public string[] GetCompletedText() {
                return completedTexts;
            }

            public string[] GetFailedText() {
                return failedTexts;
            }

            public string[] GetAdviseText() {
                return adviseTexts;
            }
        }
        
         /// <summary>
         /// Reached with "Atreides Level 8": 2 mission, 3 completed, 2 failed and 1 advise phrase.
         /// </summary>
         public class Mission_8 : ISpeach {

            public Mission_8() {
            }
            
            public static readonly string tag = "Atreides Level 8";
            // Mission
            public static readonly string missionText1 = "Although you have earned a well deserved rest, I`m afraid we need to send you back into the field immediately.";
            public static readonly string missionText2 = "Both Ordos and Harkonnen forces have been spotted in this region, and now must be removed completely.";
            /// <summary>
            /// Two phrases, indices 0 and 1.
            /// </summary>
            public static readonly string[] missionTexts = {missionText1, missionText2};
            // Completed
            public static readonly string completedText1 = "A masterful victory!";
            public static readonly string completedText2 = "Frankly, we would not be able to remain on Dune without your military guidance.";
            public static readonly string completedText3 = "We have come to rely completely on you sir, and cannot imagine further success without you!";
            public static readonly string[] completedTexts = {completedText1, completedText2, completedText3};
            // Failed
            public static readonly string failedText1 = "A defeat is never welcome, but this loss is particularly devastating!";
            public static readonly string failedText2 = "All of our efforts may soon prove futile unless you can provide a victory in your next campaign!";
            /// <summary>
            /// Two phrases, indices 0 and 1.
            /// </summary>
            public static readonly string[] failedTexts = {failedText1, failedText2};
            // Advise
            public static readonly string adviseText1 = "Utilize Rocket turrets as a defense against Ornithopters.";
            /// <summary>
            /// A single phrase at index 0.
            /// </summary>
            public static readonly string[] adviseTexts = {adviseText1}; 

            public string GetTag() {
                return tag;
            }

            public string[] GetMissionText() {
                return missionTexts;
            }

            public string[] GetCompletedText() {
                return completedTexts;
            }

            public string[] GetFailedText() {
                return failedTexts;
            }

            public string[] GetAdviseText() {
                return adviseTexts;
            }
        }
        
        /// <summary>
        /// Reached with "Atreides Level 9", the highest level tag registered: 3 mission, 3
        /// completed, 2 failed and 1 advise phrase.
        /// </summary>
        public class Mission_9 : ISpeach {

            public Mission_9() {
            }

            public static readonly string tag = "Atreides Level 9";
            // Mission
            public static readonly string missionText1 = "Your next assignment will determine the entire outcome of our efforts here on Dune.";
            public static readonly string missionText2 = "You are instructed to subdue Emperor Frederick`s forces.";
            public static readonly string missionText3 = "All of our hopes and dreams are riding with you, and we humbly beg of you to provide one final victory for our noble House Atreides.";
            /// <summary>
            /// Three phrases, indices 0 to 2.
            /// </summary>
            public static readonly string[] missionTexts = {missionText1, missionText2, missionText3};
            // Completed
            public static readonly string completedText1 = "Good Morning, your lordship, and congratulations!";
            public static readonly string completedText2 = "You showed great compassion in dealing with a distasteful task.";
            public static readonly string completedText3 = "Together we have succeeded in purging this planet of the foulness of the other Houses.";
            /// <summary>
            /// Three phrases, indices 0 to 2, served for the Completed type.
            /// </summary>
            public static readonly string[] completedTexts = {completedText1, completedText2, completedText3};
            // Failed
            public static readonly string failedText1 = "Your defects must have been inherited.";
            public static readonly string failedText2 = "Nobody could possibly learn the colossal stupidity that you have displayed.";
            /// <summary>
            /// Two phrases, indices 0 and 1.
            /// </summary>
            public static readonly string[] failedTexts = {failedText1, failedText2};
            // Advise
            public static readonly string adviseText1 = "Utilize your Palace`s special option whenever possible, for it costs nothing and it will recharge.";
            /// <summary>
            /// A single phrase at index 0, served for both Advise and Support.
            /// </summary>
            public static readonly string[] adviseTexts = {adviseText1};

            /// <summary>
            /// Returns the same string used as the key for this class.
            /// </summary>
            public string GetTag() {
                return tag;
            }

            /// <summary>
            /// Reached through the Mission type; GetFrasesNumber reports 3.
            /// </summary>
            public string[] GetMissionText() {
                return missionTexts;
            }

            /// <summary>
            /// Reached through the Completed type; GetFrasesNumber reports 3.
            /// </summary>
            public string[] GetCompletedText() {
                return completedTexts;
            }

            /// <summary>
            /// Reached through the Failed type; GetFrasesNumber reports 2.
            /// </summary>
            public string[] GetFailedText() {
                return failedTexts;
            }

            /// <summary>
            /// Reached through the Advise and Support types; GetFrasesNumber reports 1.
            /// </summary>
            public string[] GetAdviseText() {
                return adviseTexts;
            }
        }
    }
}

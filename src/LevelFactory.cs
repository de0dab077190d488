/*
 * Turns a level name into a new level object of the matching class, passing isLoadGround through
 * so the caller decides whether the ground map is read from resources.
 */
using UnityEngine;

public class LevelFactory
{
    public static BaseLevel GetLevelInformation(string levelName, bool isLoadGround)
    {
        // Cases match the Levels.ATREIDES_LEVEL_n strings exactly, so a name with other spacing or
        // letter case falls to the default.
        switch (levelName)
        {
            case Levels.ATREIDES_LEVEL_1:
                {
                    return new Levels.AtreidesLevel_1(isLoadGround);
                }
            case Levels.ATREIDES_LEVEL_2:
                {
                    return new Levels.AtreidesLevel_2(isLoadGround);
                }
            case Levels.ATREIDES_LEVEL_3:
                {
                    return new Levels.AtreidesLevel_3(isLoadGround);
                }
            case Levels.ATREIDES_LEVEL_4:
                {
                    return new Levels.AtreidesLevel_4(isLoadGround);
                }
            case Levels.ATREIDES_LEVEL_5:
                {
                    return new Levels.AtreidesLevel_5(isLoadGround);
                }
            case Levels.ATREIDES_LEVEL_6:
                {
                    return new Levels.AtreidesLevel_6(isLoadGround);
                }
            case Levels.ATREIDES_LEVEL_7:
                {
                    return new Levels.AtreidesLevel_7(isLoadGround);
                }
            case Levels.ATREIDES_LEVEL_8:
                {
                    return new Levels.AtreidesLevel_8(isLoadGround);
                }
            case Levels.ATREIDES_LEVEL_9:
                {
                    return new Levels.AtreidesLevel_9(isLoadGround);
                }
            default:
                {
                    // Any other name, including menu names such as Levels.MAIN_MENU, is logged and
                    // yields null, so callers must check the result before use.
                    Debug.LogError("Unknown level name: " + levelName);
                    return null;
                }
        }
    }
}

/*
 * Picks words out of a level name: "Atreides Level 3" gives "Atreides" and "3".
 */
using System;

public static class LevelParser
{
    public static string GetFraction(String level)
    {
        return level.Split(' ')[0];
    }

    public static string GetLevelNumber(String level)
    {
        return level.Split(' ')[2];
    }
}

// The host program: it plays the Unity engine's part for the game's scripts. It builds each
// scene's objects in code, runs the frames, turns typed commands into touches, keys and button
// presses, and prints what the screen shows.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        PlayerPrefs.FilePath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        GameHost host = new GameHost(Console.Out);
        host.Start(args.Length > 0 ? string.Join(" ", args) : "Main Menu");
        string line;
        while (!host.Ended && (line = Console.ReadLine()) != null) host.Run(line);
        return 0;
    }
}

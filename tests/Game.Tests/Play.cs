// Runs the game in-process through the host's scenes and input, as the console does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play : IDisposable
{
    public readonly StringWriter Screen = new StringWriter();
    public readonly GameHost Host;
    public readonly List<string> Log = new List<string>();
    private readonly string prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid() + ".json");

    public Play(string scene, params (string key, string value)[] saved)
    {
        PlayerPrefs.FilePath = prefs;
        foreach (var (key, value) in saved) PlayerPrefs.SetString(key, value);
        Debug.Logged += OnLogged;
        Host = new GameHost(Screen);
        Host.Start(scene);
    }

    private void OnLogged(string type, string text) { Log.Add(type + ": " + text); }

    /// <summary>Runs the commands, then returns what a following show prints.</summary>
    public string Do(params string[] commands)
    {
        foreach (string c in commands) Host.Run(c);
        return Show("");
    }

    /// <summary>What show with that filter prints now.</summary>
    public string Show(string filter)
    {
        Screen.GetStringBuilder().Clear();
        Host.Show(filter);
        return Screen.ToString();
    }

    /// <summary>Runs quarter seconds until the condition holds or the time is up.</summary>
    public bool WaitFor(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds && !condition(); t += 0.25f) Host.Run("wait 0.25");
        return condition();
    }

    public static T Find<T>(string objectName = null) where T : Component
    {
        return Engine.Objects.Where(o => objectName == null || o.name == objectName)
            .Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    /// <summary>The first object of that class whose tag names the side ("Atreides 1", "Ordos").</summary>
    public static T Side<T>(string side) where T : Component
    {
        return Engine.Objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null && ((IActionObject)c).GetTag().Contains(side));
    }

    public void Dispose()
    {
        Debug.Logged -= OnLogged;
        Engine.Reset(); // the scene ends with the test, while World.world is still its own
        if (File.Exists(prefs)) File.Delete(prefs);
    }
}

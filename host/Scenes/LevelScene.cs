// The nine level scenes "Atreides Level 1" ... "Atreides Level 9", built by one builder.
using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
    private static void LevelScene()
    {
        Debug.LogError("Scene '" + Engine.ActiveScene + "' is not built yet");
    }
}

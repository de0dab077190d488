// The "Select Your House" and "Introduction" scenes.
using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
    private static void SelectYourHouseScene()
    {
        Debug.LogError("Scene 'Select Your House' is not built yet");
    }

    private static void IntroductionScene()
    {
        Debug.LogError("Scene 'Introduction' is not built yet");
    }
}

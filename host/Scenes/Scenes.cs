// The scenes the host can build, by their exact names. Their order is the build index.
using UnityEngine;

public static partial class Scenes
{
    public static void RegisterAll()
    {
        Engine.RegisterScene("Main Menu", MainMenuScene);
        Engine.RegisterScene("Select Your House", SelectYourHouseScene);
        Engine.RegisterScene("Introduction", IntroductionScene);
        for (int level = 1; level <= 9; level++) Engine.RegisterScene("Atreides Level " + level, LevelScene);
    }
}

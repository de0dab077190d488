// The "Select Your House" and "Introduction" scenes.
using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
    /// <summary>
    /// The order fixes each house's slot: index 0, 1, 2 at x -3, 0, 3.
    /// </summary>
    private static readonly string[] SelectableHouses = { "Atreides", "Ordos", "Harkonnen" };

    private static void SelectYourHouseScene()
    {
        Camera(0, 0, 1);
        SoundMainMenu();

        GameObject holder = Obj("Select Your House");
        SelectYourHouse select = holder.AddComponent<SelectYourHouse>();
        Text(Obj("Select Your House Title", 0, 4, holder), "Select your house");
        select.message = Text(Obj("House Message", 0, -3, holder), "");

        // The cursor starts under slot 0; HouseCursor puts slot n at start.x + 3n.
        GameObject cursor = Obj("House Cursor", -3, -1.5f);
        Sprite(cursor, "House cursor");
        cursor.AddComponent<HouseCursor>().tr_trans = cursor.transform;

        for (int i = 0; i < SelectableHouses.Length; i++)
        {
            // x = -3 + 3 * i gives -3, 0, 3, which matches the cursor's start at -3 for slot 0 and
            // its step of 3.
            GameObject button = Button(SelectableHouses[i], -3 + 3 * i, 0, holder, null, "OnButtonClicked").gameObject;
            button.GetComponent<tk2dButton>().targetObject = button;
            HouseButtonHandler handler = button.AddComponent<HouseButtonHandler>();
            // position is the slot index the cursor is moved to; house is the name the handler
            // passes on.
            handler.position = i;
            handler.house = SelectableHouses[i];
        }
        // Back targets holder, so OnBackButton reaches SelectYourHouse.
        Button("Back", 0, -5, holder, holder, "OnBackButton");
    }

    private static void IntroductionScene()
    {
        tk2dCamera cam = Camera(0, 0, 1);
        SoundMainMenu();

        GameObject musicHolder = Obj("Music Main Menu");
        MusicMainMenu music = musicHolder.AddComponent<MusicMainMenu>();
        music.audioSource = musicHolder.AddComponent<AudioSource>();
        // One 180-second clip per MusicEnum name, in the order Clips returns them.
        music.music = Clips<MusicMainMenu.MusicEnum>(180);

        GameObject mentatHolder = Obj("Mentat");
        // true makes the mentat's face active from the start, unlike in the main menu.
        Mentat mentat = Mentat(mentatHolder, cam, true);
        // Both button groups start inactive at y = -9, the same spot, and send their messages to
        // mentatHolder.
        mentat.go_ProceedAdviceButtons = Obj("Proceed Advice Buttons", 0, -9, mentatHolder, false);
        Button("Proceed", -3, -9, mentat.go_ProceedAdviceButtons, mentatHolder, "OnProceedButton");
        Button("Advice", 3, -9, mentat.go_ProceedAdviceButtons, mentatHolder, "OnAdviceButton");
        mentat.go_yesNoButtons = Obj("Yes No Buttons", 0, -9, mentatHolder, false);
        Button("Yes", -3, -9, mentat.go_yesNoButtons, mentatHolder, "OnYesButton");
        Button("No", 3, -9, mentat.go_yesNoButtons, mentatHolder, "OnNoButton");
    }
}

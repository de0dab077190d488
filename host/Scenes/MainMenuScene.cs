// The "Main Menu" scene: the menu with its arrow, Options, the credits screen, the mentat for
// the support speech, the donations page and its store.
using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
    /// <summary>
    /// Each id becomes one button of the donations grid, and its place in this array fixes the
    /// button's place: column i % 5, row i / 5.
    /// </summary>
    private static readonly string[] DonationIds =
    {
        IAPStore.DONATION_1_ID, IAPStore.DONATION_2_ID, IAPStore.DONATION_3_ID, IAPStore.DONATION_5_ID, IAPStore.DONATION_10_ID,
        IAPStore.DONATION_15_ID, IAPStore.DONATION_20_ID, IAPStore.DONATION_30_ID, IAPStore.DONATION_40_ID, IAPStore.DONATION_60_ID
    };

    /// <summary>
    /// Builds every object of the main menu at once. The camera comes first because the Options
    /// window and the mentat both keep a reference to it. The menu buttons send their messages to
    /// menuHolder, where the MainMenu component receives them.
    /// </summary>
    private static void MainMenuScene()
    {
        tk2dCamera cam = Camera(0, 0, 1);
        SoundMainMenu();

        GameObject menuHolder = Obj("Main Menu");
        MainMenu menu = menuHolder.AddComponent<MainMenu>();
        menu.go_this = Obj("Menu", 0, 0, menuHolder);
        menu.go_buttons = Obj("Menu Buttons", 0, 0, menu.go_this);
        // The arrow sits 3 units left of the button column; Arrow moves it through tr_trans.
        menu.go_arrow = Obj("Arrow", -3, 0, menu.go_this);
        Sprite(menu.go_arrow, "Arrow");
        Arrow arrow = menu.go_arrow.AddComponent<Arrow>();
        arrow.tr_trans = menu.go_arrow.transform;
        // The buttons stack down in steps of 0.5 (y 0, -0.5, -1, then -1.5 for Credits).
        Button("Start game", 0, 0, menu.go_buttons, menuHolder, "OnStartGameButton");
        Button("Options", 0, -0.5f, menu.go_buttons, menuHolder, "OnOptionsButton");
        Button("Support", 0, -1f, menu.go_buttons, menuHolder, "OnSupportButton");

        GameObject creditsHolder = Obj("Credits Screen");
        CreditsAndDevelopers credits = creditsHolder.AddComponent<CreditsAndDevelopers>();
        // Credits sits in the menu's button list, but it targets creditsHolder, so OnCreditsButton
        // reaches CreditsAndDevelopers rather than MainMenu; creditsHolder therefore has to exist
        // first.
        Button("Credits", 0, -1.5f, menu.go_buttons, creditsHolder, "OnCreditsButton");
        // The credits content starts inactive, and its background and texts start with alpha 0, so
        // nothing of it shows until CreditsAndDevelopers changes them.
        credits.go_content = Obj("Credits Content", 0, 0, creditsHolder, false);
        credits.backGround = Sprite(Obj("Credits Background", 0, 0, credits.go_content), "Credits background");
        credits.backGround.color = new Color(1, 1, 1, 0);
        credits.tm_credits = new[]
        {
            Text(Obj("Credits Title", 0, 3, credits.go_content), "Credits"),
            Text(Obj("Credits Developers", 0, 2, credits.go_content), "Developers")
        };
        foreach (tk2dTextMesh t in credits.tm_credits) t.color = new Color(1, 1, 1, 0);
        // The Back button also starts inactive; the GameObject is kept so CreditsAndDevelopers can
        // switch it on.
        credits.go_backButton = Button("Back", 0, -4, creditsHolder, creditsHolder, "OnBackButton", false).gameObject;

        OptionsWindow(cam);

        GameObject mentatHolder = Obj("Mentat");
        // Passing false leaves the mentat's face inactive. Here the mentat gets no Proceed/Advice
        // or Yes/No buttons, unlike in the Introduction scene.
        Mentat(mentatHolder, cam, false);

        GameObject donationsHolder = Obj("Donations");
        Donations donations = donationsHolder.AddComponent<Donations>();
        // The donations page starts inactive; every donation control is created under it.
        donations.go_donations = Obj("Donations Page", 0, 0, donationsHolder, false);
        donations.tm_message = Text(Obj("Donations Message", 0, -3, donations.go_donations), "");
        for (int i = 0; i < DonationIds.Length; i++)
        {
            // Each id needs at least one '_'; the label is the text between the first '_' and the
            // next one.
            string label = "Donate " + DonationIds[i].Split('_')[1];
            // x = -4 + 2 * (i % 5) gives -4, -2, 0, 2, 4, and integer division gives y = 1 for i
            // 0–4 and y = 0 for i 5–9. For example, i = 7 lands at (0, 0). The target is null here
            // and is set on the next line.
            GameObject button = Button(label, -4 + 2 * (i % 5), 1 - (i / 5), donations.go_donations, null, "OnDonationButtonClick").gameObject;
            // The button targets itself, so OnDonationButtonClick reaches the
            // DonationButtonHandler on the same object, which knows its itemID.
            button.GetComponent<tk2dButton>().targetObject = button;
            button.AddComponent<DonationButtonHandler>().itemID = DonationIds[i];
        }
        // Back targets donationsHolder, so OnBackButtonClick goes to the Donations component.
        Button("Back", 0, -4, donations.go_donations, donationsHolder, "OnBackButtonClick");

        // The store gets its own root object, apart from the donations page.
        Obj("IAP Store").AddComponent<IAPStore>();
    }

    /// <summary>The Options window of the menu and the levels: password field, house, restart, back.</summary>
    private static Options OptionsWindow(tk2dCamera cam)
    {
        GameObject holder = Obj("Options Holder");
        Options options = holder.AddComponent<Options>();
        // Options keeps the camera passed in, the same one the scene built.
        options.cam_camera = cam;
        // The window starts hidden; everything below is its child and is hidden with it.
        options.go_this = Obj("Options Window", 0, 0, holder, false);
        Sprite(Obj("Options Background", 0, 0, options.go_this), "Options background");
        Text(Obj("Options Title", 0, 3, options.go_this), "Options");
        // Two empty marker objects, 6 units wide and 1 unit high apart, whose transforms Options
        // reads for the password field's area.
        options.tr_LeftUpField = Obj("Password Field Left Up", -3, 2.5f, options.go_this).transform;
        options.tr_RightDownField = Obj("Password Field Right Down", 3, 1.5f, options.go_this).transform;
        // Enter is made with no target and then pointed at itself, so OnButtonClicked reaches its
        // EnterButtonHandler.
        GameObject enter = Button("Enter", 4, 2, options.go_this, null, "OnButtonClicked").gameObject;
        enter.GetComponent<tk2dButton>().targetObject = enter;
        enter.AddComponent<EnterButtonHandler>();
        options.go_pickHouse = OptionButton("Pick another house", 0, 0.5f, options.go_this, OptionButtons.PickAnotherHouse);
        // Button attaches its label's tk2dTextMesh to the button object itself, so GetComponent
        // finds the text here.
        options.tm_pickHouse = options.go_pickHouse.GetComponent<tk2dTextMesh>();
        options.go_restartMission = OptionButton("Restart mission", 0, -0.5f, options.go_this, OptionButtons.RestartMission);
        options.tm_restartMission = options.go_restartMission.GetComponent<tk2dTextMesh>();
        // Back targets holder, so OnBackButton goes to the Options component.
        Button("Back", 0, -3, options.go_this, holder, "OnBackButton");
        return options;
    }

    /// <summary>
    /// Same self-targeting pattern as Enter; kind tells the OptionButtonHandler which option its
    /// object stands for.
    /// </summary>
    private static GameObject OptionButton(string label, float x, float y, GameObject parent, OptionButtons kind)
    {
        GameObject go = Button(label, x, y, parent, null, "OnButtonClicked").gameObject;
        go.GetComponent<tk2dButton>().targetObject = go;
        go.AddComponent<OptionButtonHandler>().button = kind;
        return go;
    }
}

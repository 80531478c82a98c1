// The start-up and menu scenes: Intro, BeforeMenu, Menu, About and PlayOrDesign.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The intro's only behaviour comes from the IntroLogo component added to its 512 by 256 logo
    /// image.
    /// </summary>
    static void Intro()
    {
        Make.Camera();
        var canvas = Make.Canvas();
        Make.Image(canvas, "Logo", 0, 0, 512, 256).gameObject.AddComponent<IntroLogo>();
    }

    static void BeforeMenu()
    {
        Make.Camera();
        Make.Add<BeforeMenuScene>("BeforeMenuScene");
    }

    static void Menu()
    {
        Make.Camera();
        Make.EventSystem();
        // MenuUI is made before the buttons because its methods are their click handlers, and its
        // playButton, loadingObject, exitPromptObject and loadingOverlay fields are filled as
        // those objects are made below.
        var menu = Make.Add<MenuUI>("MenuUI");
        menu.globalAudioData = Assets.globalAudio;
        var canvas = Make.Canvas();
        // The background covers the whole screen, so raycastTarget is turned off to keep it from
        // taking the clicks meant for the buttons.
        Make.Image(canvas, "Background", 0, 0, Screen.width, Screen.height).raycastTarget = false;
        var play = Make.Button(canvas, "PlayButton", 0, -40, 320, 120, menu.OnPlayButton);
        play.gameObject.AddComponent<PlayButton>();
        menu.playButton = play.gameObject;
        Make.Button(canvas, "AvatarCreatorButton", 0, -190, 320, 100, menu.ShowAvatarCreator);
        Make.Button(canvas, "AboutButton", -540, -290, 120, 120, menu.ShowAbout).gameObject.AddComponent<AboutButton>();
        var muteToggle = Make.Toggle(canvas, "MuteButton", 540, -290, 120, 120);
        var mute = muteToggle.gameObject.AddComponent<MuteButton>();
        mute.tween = true;
        // The toggle itself is passed as the listener's argument, so OnMuteButton gets the toggle
        // whose value changed.
        muteToggle.onValueChanged.AddPersistentListener<Toggle>(mute.OnMuteButton, muteToggle);
        Make.Button(canvas, "UnlockButton", -540, 290, 160, 60, menu.Unlock);
        Make.Button(canvas, "ResetButton", -360, 290, 160, 60, menu.Reset);
        // The loading text has the same rectangle as the Play button (0, -40, 320 by 120) and
        // starts hidden; it is handed to the menu as loadingObject.
        var loading = Make.Text(canvas, "Loading", 0, -40, 320, 120, "Loading...").gameObject;
        loading.SetActive(false);
        menu.loadingObject = loading;
        var prompt = Make.Image(canvas, "ExitPrompt", 0, 0, 600, 300);
        var exit = prompt.gameObject.AddComponent<GameExitPrompt>();
        Make.Text(prompt.transform, "Question", 0, 60, 560, 80, "Quit the game?");
        Make.Button(prompt.transform, "Yes", -120, -80, 180, 80, exit.OnYes);
        Make.Button(prompt.transform, "No", 120, -80, 180, 80, exit.OnNo);
        // The prompt is hidden only after its question text and Yes and No buttons are made, so
        // they stay inside it and are hidden with it; Yes and No go to its GameExitPrompt.
        prompt.gameObject.SetActive(false);
        menu.exitPromptObject = prompt.gameObject;
        menu.loadingOverlay = Make.LoadingOverlay(canvas);
    }

    static void About()
    {
        Make.Camera();
        Make.EventSystem();
        var canvas = Make.Canvas();
        var version = Make.Text(canvas, "VersionText", 0, 200, 400, 60).gameObject.AddComponent<VersionText>();
        version.prefix = "v";
        var site = Make.Button(canvas, "WebsiteButton", 0, 0, 400, 80);
        // The button opens the page through an OpenWebsiteOnClick added to it, with the address
        // stored as the listener's string argument.
        site.onClick.AddPersistentListener<string>(site.gameObject.AddComponent<OpenWebsiteOnClick>().OpenURL, "https://example.com/");
        var close = Make.Button(canvas, "CloseButton", 560, 300, 100, 100);
        close.onClick.AddPersistentListener(close.gameObject.AddComponent<AboutSceneCloseButton>().GotoPrevScene);
    }

    static void PlayOrDesign()
    {
        Make.Camera();
        Make.EventSystem();
        // OnPlay sets CommonVars.IsSceneTransitioningFromMenuToLevelmap before it loads the level
        // map; OnDesign loads the avatars and levels list straight away.
        var choice = Make.Add<PlayOrDesign>("PlayOrDesign");
        var canvas = Make.Canvas();
        Make.Button(canvas, "PlayButton", -250, 0, 400, 300, choice.OnPlay);
        Make.Button(canvas, "DesignButton", 250, 0, 400, 300, choice.OnDesign);
    }
}

// The level map, where the campaign's levels are chosen, and the LevelUp and LevelFailed screens
// that end a level.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Built on the first LevelMap call with its unlock and tap clips, then shared by every map
    /// button of this and later builds.
    /// </summary>
    static LevelmapAudioDataObject mapAudio;

    /// <summary>The loading view: the coming level's targets and projectiles, and the filling bar.</summary>
    static GameObject LoadingView(Transform canvas, bool withSplash)
    {
        var view = Make.Image(canvas, "LoadingView", 0, 0, Screen.width, Screen.height);
        // Only the map's loading view gets the splash. It gets a 3x10 copy of Campaign.levels by
        // theme and level, three toilet images at x -200, 0 and 200, and a hidden turd image kept
        // as a template for the row.
        if (withSplash)
        {
            var splash = view.gameObject.AddComponent<SceneLoaderSplash>();
            splash.themeData = new ThemeLevelDataCollection[3];
            for (int t = 0; t < 3; t++)
            {
                splash.themeData[t] = new ThemeLevelDataCollection { themeLevelData = new LevelDataObject[10] };
                for (int l = 0; l < 10; l++) splash.themeData[t].themeLevelData[l] = Campaign.levels[t, l];
            }
            var toilets = Make.UI(view.transform, "Toilets", 0, 120, 600, 120);
            for (int i = 0; i < 3; i++) Make.Image(toilets, "Toilet", -200 + 200 * i, 0, 100, 100);
            splash.toilets = toilets;
            var turds = Make.UI(view.transform, "Turds", 0, -40, 600, 100);
            Make.Row(turds);
            var turd = Make.Image(turds, "Turd", 0, 0, 80, 80);
            turd.gameObject.SetActive(false);
            splash.turdImageObject = turd.transform;
        }
        var bar = Make.Image(view.transform, "LoadingBar", 0, -200, 600, 40);
        // A filled image that starts at 0, driven by SceneLoaderPercentage; the whole view starts
        // hidden until a loader shows it.
        bar.type = Image.Type.Filled;
        bar.fillAmount = 0;
        bar.gameObject.AddComponent<SceneLoaderPercentage>();
        view.gameObject.SetActive(false);
        return view.gameObject;
    }

    static void LevelMap()
    {
        if (mapAudio == null)
        {
            mapAudio = ScriptableObject.CreateInstance<LevelmapAudioDataObject>();
            mapAudio.buttonUnlockSound = Make.Clip("unlock");
            mapAudio.buttonTapSound = Make.Clip("tap");
        }
        var map = Make.Add<Levelmap>("Map");
        Make.Camera();
        Make.EventSystem();
        var locked = Make.Sprite("Locked", 150, 150);
        // There are 30 buttons with n from 1 to 30. x = 4n - 14 runs from -10 (n 1) to 106 (n 30),
        // and y alternates: even n at 1.5, odd n at -1.5, so level 1 sits at (-10, -1.5).
        for (int t = 1; t <= 3; t++)
            for (int l = 1; l <= 10; l++)
            {
                int n = (t - 1) * 10 + l;
                var b = Make.Obj("Level" + n, map.transform, 4 * n - 14, n % 2 == 0 ? 1.5f : -1.5f);
                b.AddComponent<SpriteRenderer>().sprite = Make.Sprite("Unlocked", 150, 150);
                b.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
                var label = Make.Obj("Canvas", b.transform);
                label.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
                var text = Make.Obj("Text", label.transform);
                text.AddComponent<Text>().raycastTarget = false;
                var button = b.AddComponent<LevelMapButton>();
                button.theme = t;
                button.level = l;
                button.disabledSprite = locked;
                button.audioData = mapAudio;
                GameObject Star(int i)
                {
                    // Star i sits at x -0.9 + 0.6i, so stars 1 to 3 sit at -0.3, 0.3 and 0.9, 1
                    // above the button. All start hidden.
                    var s = Make.Obj("Star" + i, b.transform, -0.9f + 0.6f * i, 1f);
                    s.AddComponent<SpriteRenderer>().sprite = Make.Sprite("Star", 40, 40);
                    s.SetActive(false);
                    return s;
                }
                button.star1 = Star(1); button.star2 = Star(2); button.star3 = Star(3);
            }
        var icon = Make.Obj("Icon", map.transform, -10, 0);
        icon.AddComponent<SpriteRenderer>().sprite = Make.Sprite("Icon", 80, 80);
        map.icon = icon.transform;
        var glow = Make.Obj("Glow", map.transform);
        glow.AddComponent<SpriteRenderer>().sprite = Make.Sprite("Glow", 200, 200);
        glow.SetActive(false);
        map.glow = glow.transform;

        var canvas = Make.Canvas();
        var menu = Make.Button(canvas, "MenuButton", -580, 300, 100, 100, map.GotoMenu);
        var about = Make.Button(canvas, "AboutButton", 580, 300, 100, 100, map.ShowAbout);
        var popup = Make.Image(canvas, "Popup", 0, 0, 700, 400);
        Make.Text(popup.transform, "Message", 0, 60, 600, 200, "Tap a level to play it");
        // The Ok button hides the popup through a persistent SetActive(false) listener; no
        // component is needed for it.
        Make.Button(popup.transform, "Ok", 0, -120, 200, 80).onClick.AddPersistentListener<bool>(popup.gameObject.SetActive, false);
        map.popup = popup.gameObject;
        // While a level loads, the menu and about buttons are hidden and the splash loading view
        // is shown in their place.
        map.hideWhenLoading = new[] { menu.gameObject, about.gameObject };
        map.showWhenLoading = new[] { LoadingView(canvas, true) };
    }

    static void LevelUp()
    {
        Make.Camera();
        Make.EventSystem();
        var up = Make.Add<Levelup>("Levelup");
        up.starSound = Make.Clip("star");
        // Levelup picks its message from these three strings and shows it in msgObject.
        up.messages = new[] { "Well done!", "Great throw!", "Bullseye!" };
        var canvas = Make.Canvas();
        var box = Make.Image(canvas, "Box", 0, 0, 800, 500);
        up.box = box.gameObject;
        up.msgObject = Make.Text(box.transform, "Message", 0, 180, 700, 60);
        up.scoreText = Make.Text(box.transform, "Score", 0, 100, 400, 60, "0");
        up.stars = new GameObject[3];
        for (int i = 0; i < 3; i++) up.stars[i] = Make.Image(box.transform, "Star" + (i + 1), -150 + 150 * i, 0, 120, 120).gameObject;
        var next = Make.Button(box.transform, "NextButton", 200, -170, 160, 80, up.OnNextLevelButton);
        var menu = Make.Button(box.transform, "MenuButton", -200, -170, 160, 80, up.OnMenuButton);
        var map = Make.Button(box.transform, "LevelMapButton", 0, -170, 160, 80, up.OnLevelMapButton);
        up.nextLevelButton = next.gameObject;
        // All three buttons are listed to be disabled while the result animates, and the next
        // button is also kept on its own in nextLevelButton.
        up.disableWhileAnimating = new[] { next.gameObject, menu.gameObject, map.gameObject };
        // The result screens use the loading view without the splash: only the filling bar.
        up.loadingObject = LoadingView(canvas, false);
    }

    static void LevelFailed()
    {
        Make.Camera();
        Make.EventSystem();
        var failed = Make.Add<LevelFailed>("LevelFailed");
        // The retry, menu and map buttons bind straight to LevelFailed's handlers, so the
        // component has to be added first, as it is here.
        failed.messages = new[] { "So close!", "Try again!", "Missed it!" };
        var canvas = Make.Canvas();
        var box = Make.Image(canvas, "Box", 0, 0, 800, 500);
        failed.msgObject = Make.Text(box.transform, "Message", 0, 150, 700, 60);
        Make.Button(box.transform, "RetryButton", 200, -170, 160, 80, failed.RetryClicked);
        Make.Button(box.transform, "MenuButton", -200, -170, 160, 80, failed.MenuClicked);
        Make.Button(box.transform, "LevelMapButton", 0, -170, 160, 80, failed.LevelMapClicked);
        failed.loadingObject = LoadingView(canvas, false);
    }
}

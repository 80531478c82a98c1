// The campaign levels level1_1 to level3_10: one plain layout filled from each level's data. The
// catapult stands at the left, an obstacle in the middle, the closets on the ground to the right.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Registers 30 scenes, "level1_1" to "level3_10". data is declared inside the loop, so each
    /// lambda keeps its own level. For example, t 2 and l 3 give "level2_3" with Campaign.levels[1,
    /// 2].
    /// </summary>
    static void RegisterLevels()
    {
        for (int t = 1; t <= 3; t++)
            for (int l = 1; l <= 10; l++)
            {
                var data = Campaign.levels[t - 1, l - 1];
                Add("level" + t + "_" + l, () => Level(data));
            }
    }

    /// <summary>
    /// The sprite is w*100 by h*100 pixels, truncated to int; the collider takes w and h directly.
    /// For example, the ground of 67x2 gets a 6700x200 sprite and a 67x2 collider.
    /// </summary>
    static GameObject Solid(string name, Vector3 at, float w, float h, int order = 0)
    {
        var g = Make.Obj(name);
        g.transform.position = at;
        var r = g.AddComponent<SpriteRenderer>();
        r.sprite = Make.Sprite(name, (int)(w * 100), (int)(h * 100));
        r.sortingOrder = order;
        g.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        return g;
    }

    static void Level(LevelDataObject data)
    {
        // The game manager comes first: the others look it up in their Awake.
        var manager = Make.Add<GameManager>("GameManager");
        manager.levelData = data;
        manager.globalSounds = Assets.globalAudio;
        manager.splatterPrefabs = new[] { Campaign.splatter };
        manager.groundSplatterPrefab = Campaign.groundSplatter;
        Make.EventSystem();

        // The camera container with its perspective camera, following and touch control.
        var container = Make.Obj("CameraContainer");
        // The container holds the camera, so ProjectileFollow and TouchControl move the container.
        // Its x is kept between the left (0–10) and right (30–45) limits set below.
        container.transform.position = new Vector3(10, 8.3f, -30);
        var cam = Make.Add<Camera>("Main Camera", container.transform);
        cam.tag = "MainCamera";
        cam.orthographic = false;
        cam.fieldOfView = 60;
        cam.gameObject.AddComponent<Shake>();
        var follow = container.AddComponent<ProjectileFollow>();
        follow.leftMinX = 0; follow.leftMaxX = 10; follow.rightMinX = 30; follow.rightMaxX = 45;
        container.AddComponent<TouchControl>();
        manager.cameraContainer = container;

        // The catapult: bands front and back, the thread, the projectile point.
        var catapult = Make.Obj("Catapult");
        catapult.transform.position = new Vector3(0, 0, -1);
        var post = Solid("Post", new Vector3(0, -2, 0), 0.6f, 2f, 2);
        // Solid always adds a collider; the post's collider is switched off here.
        post.GetComponent<BoxCollider2D>().enabled = false;
        // worldPositionStays is true, so the post stays at world (0, -2, 0) and its local position
        // becomes (0, -2, 1) under the catapult at z -1.
        post.transform.SetParent(catapult.transform, true);
        GameObject Band(string name, float x)
        {
            // Each band is a child of the catapult at (x, 0.3), with x 0.4 for the back band and
            // -0.4 for the front. Its LineRenderer starts disabled.
            var b = Make.Obj(name, catapult.transform, x, 0.3f);
            b.AddComponent<SpriteRenderer>().sprite = Make.Sprite(name, 20, 60);
            b.AddComponent<LineRenderer>().enabled = false;
            return b;
        }
        manager.catapultBack = Band("CatapultBack", 0.4f);
        manager.catapultFront = Band("CatapultFront", -0.4f);
        Make.Obj("thread", catapult.transform).AddComponent<SpriteRenderer>().sprite = Make.Sprite("thread", 80, 10);
        manager.catapult = catapult;
        manager.catapultProjectileTransform = Make.Obj("ProjectilePoint", catapult.transform).transform;

        // Ground, bounds, the level's obstacle and closets.
        var ground = Solid("Ground", new Vector3(13.5f, -4, 0), 67, 2, 1);
        ground.AddComponent<Ground>();
        var bounds = Make.Obj("Bounds");
        // Layer 2 is Unity's built-in Ignore Raycast layer. The trigger box is centred at (20, 15)
        // and is 100x50, so it covers x -30 to 70 and y -10 to 40.
        bounds.layer = 2;
        bounds.transform.position = new Vector3(20, 15, 0);
        var boundsBox = bounds.AddComponent<BoxCollider2D>();
        boundsBox.size = new Vector2(100, 50);
        boundsBox.isTrigger = true;
        bounds.AddComponent<ProjectileBoundsChecker>().projectileLayer = 1 << Campaign.ProjectileLayer;
        // n is the level's place among the 30, taking the theme as 1-based: theme 2 with level 4
        // gives 14. The obstacle index (n - 1) % length cycles through Campaign.obstacles, so a
        // list of 4 gives index 1 here.
        int n = (data.GetThemeAsInt() - 1) * 10 + data.level;
        var obstacle = Object.Instantiate(Campaign.obstacles[(n - 1) % Campaign.obstacles.Length]);
        obstacle.transform.position = new Vector3(14, -1.5f, 0);
        // Closets stand at x 25, 33, 41… (8 apart), each with a trigger pit 1.6 above it and a
        // SlowdownCam of radius 4 at the same x. A numberOfTargets of 0 places none.
        for (int i = 0; i < data.numberOfTargets; i++)
        {
            var closet = Solid("Closet", new Vector3(25 + 8 * i, -2, 0), 2, 2, 3);
            closet.AddComponent<DataContainer>().data = Campaign.closetData;
            closet.AddComponent<Animator>();
            var pit = Make.Obj("Pit", closet.transform, 0, 1.6f);
            var pitBox = pit.AddComponent<BoxCollider2D>();
            pitBox.size = new Vector2(1.8f, 1.2f);
            pitBox.isTrigger = true;
            pit.AddComponent<ClosetPit>();
            closet.AddComponent<Closet>();
            Make.Add<SlowdownCam>("SlowdownCam", null, 25 + 8 * i, 0).radius = 4f;
        }

        Campaign.Pool();
        Make.Add<PreviousTrajectoryManager>("PreviousTrajectoryManager").dotPrefab = Campaign.dot;

        // The UI: projectile row, closet bars, exit prompt and button, cheat, camera buttons, help.
        var canvas = Make.Canvas();
        var list = Make.UI(canvas, "ProjectileListUI", -250, -300, 10, 10);
        list.gameObject.AddComponent<ProjectileListUI>();
        Make.Image(canvas, "ProjectileListBaseUI", -380, -300, 400, 100).raycastTarget = false;
        var bars = Make.UI(canvas, "ClosetFillListUI", 400, 300, 10, 10);
        bars.gameObject.AddComponent<ClosetFillListUI>().closetFillUIPrefab = Campaign.closetUI;
        var prompt = Make.Image(canvas, "ExitPrompt", 0, 0, 600, 300);
        var exit = prompt.gameObject.AddComponent<ExitPrompt>();
        Make.Text(prompt.transform, "Question", 0, 60, 560, 80, "Leave the level?");
        Make.Button(prompt.transform, "Yes", -120, -80, 180, 80, exit.OnYes);
        Make.Button(prompt.transform, "No", 120, -80, 180, 80, exit.OnNo);
        prompt.gameObject.SetActive(false);
        var exitButton = Make.Button(canvas, "ExitButton", -580, 300, 100, 100);
        // ExitToMapButtonUI is added to the button's own object, and its method is stored as a
        // persistent listener on the button's click event.
        exitButton.onClick.AddPersistentListener(exitButton.gameObject.AddComponent<ExitToMapButtonUI>().ExitToLevelMap);
        var cheat = Make.Button(canvas, "CheatAndWinButton", -460, 300, 100, 100);
        cheat.onClick.AddPersistentListener(cheat.gameObject.AddComponent<CheatAndWinButton>().CheatAndWin);
        var webPanel = Make.Image(canvas, "WebGLUI", 520, -240, 220, 220);
        var web = webPanel.gameObject.AddComponent<WebGLUI>();
        webPanel.gameObject.AddComponent<BlockInputByCanvas>();
        Make.Held(webPanel.transform, "ZoomIn", -55, 55, web.OnZoomInDown, web.OnZoomUp);
        Make.Held(webPanel.transform, "ZoomOut", 55, 55, web.OnZoomOutDown, web.OnZoomUp);
        Make.Held(webPanel.transform, "PanLeft", -55, -55, web.OnPanLeftDown, web.OnPanUp);
        Make.Held(webPanel.transform, "PanRight", 55, -55, web.OnPanRightDown, web.OnPanUp);
        // The tutorial overlay is built only for theme 1, level 1. Its images start disabled and
        // its close button inactive.
        if (data.GetThemeAsInt() == 1 && data.level == 1)
        {
            var tutorial = Make.Image(canvas, "TutorialUI", 0, 0, Screen.width, Screen.height);
            tutorial.enabled = false;
            Make.Image(tutorial.transform, "Help", 0, 0, 600, 400).enabled = false;
            var ui = tutorial.gameObject.AddComponent<TutorialUI>();
            var ok = Make.Button(tutorial.transform, "Close", 0, -250, 200, 80, ui.Close);
            ok.gameObject.SetActive(false);
        }
        // Every level gets a TutorialManager and a hidden help panel. The help button passes
        // CATAPULT_HELP to ShowHelp as its persistent argument.
        var help = Make.Add<TutorialManager>("TutorialManager");
        help.catapultHelp = Make.Sprite("CatapultHelp", 600, 400);
        var bg = Make.Image(canvas, "HelpPanel", 0, 0, Screen.width, Screen.height);
        help.bg = bg.gameObject;
        help.container = Make.Image(bg.transform, "Container", 0, 0, 600, 400).gameObject;
        Make.Button(bg.transform, "Close", 0, -250, 200, 80, help.Close);
        bg.gameObject.SetActive(false);
        Make.Button(canvas, "HelpButton", -340, 300, 100, 100).onClick
            .AddPersistentListener<TutorialManager.Help>(help.ShowHelp, TutorialManager.Help.CATAPULT_HELP);
    }
}

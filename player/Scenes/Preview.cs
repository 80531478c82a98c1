// LevelPreview, where a made level is played, and its result scenes EditorLevelComplete and EditorLevelFailed.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The field is static, so it outlives scene loads: the first LevelPreview build makes the turd
    /// prefab and every later build reuses it.
    /// </summary>
    static GameObject turdPrefab;

    static void LevelPreview()
    {
        if (turdPrefab == null)
            turdPrefab = Campaign.Prefab("Turd", g =>
            {
                g.tag = "Projectile";
                g.transform.localScale = Vector3.one * 0.3f;
                // A kinematic body is not moved by physics forces or gravity, so the turd stays
                // put until code moves it.
                g.AddComponent<Rigidbody2D>().isKinematic = true;
                g.AddComponent<CircleCollider2D>();
                var turd = g.AddComponent<PlayableTurd>();
                turd.gameLayerName = "Default";
                var particles = new GameObject("Particles");
                particles.transform.SetParent(g.transform, false);
                particles.AddComponent<ParticleSystem>();
                particles.AddComponent<ParticleSystemRenderer>();
            });
        // The manager and the preview are made first so the camera, prefabs, UI and overlays below
        // can be wired into their fields; LevelPreview.LoadLevelFromData later finds this manager
        // with FindObjectOfType and calls Init on it.
        var manager = Make.Add<LevelGameplayManager>("LevelGameplayManager");
        Make.EventSystem();
        var preview = Make.Add<LevelPreview>("LevelPreview");
        preview.gameAssetList = Avatars.assetList;
        preview.levelContainer = Make.Obj("LevelContainer").transform;
        var container = Make.Obj("CameraContainer");
        container.transform.position = new Vector3(0, 0, -8.5f);
        // The perspective camera is a child of the container at z -8.5, and the manager gets both
        // the camera and the container's transform.
        var cam = Make.Add<Camera>("Main Camera", container.transform);
        cam.tag = "MainCamera";
        cam.orthographic = false;
        container.AddComponent<LevelPreviewProjectileFollowCam>();
        manager.mainCamera = cam;
        manager.cameraContainerTransform = container.transform;
        // LevelPreview.buildTurd instantiates this cached prefab once for each selected turd.
        manager.tempTurdPrefab = turdPrefab;
        manager.splatterPrefab = Campaign.splatter;
        manager.groundSplatterPrefab = Campaign.groundSplatter;
        manager.toiletUI = Campaign.closetUI;
        var baseUI = Make.Add<ProjectileBaseUI>("ProjectileBaseUI", null, -6, -2.9f);
        baseUI.baseObject = Make.Obj("Base", baseUI.transform);
        baseUI.baseObject.AddComponent<SpriteRenderer>().sprite = Make.Sprite("Base", 500, 40);
        baseUI.baseObject.SetActive(false);
        baseUI.slots = new Transform[6];
        // The six slots get x arguments 2, 1.1, 0.2, -0.7, -1.6 and -2.5, so they are 0.9 apart
        // and slot 0 is the rightmost. LoadLevelFromData puts the i-th selected turd on slots[i],
        // and ProjectileBaseUI.NextTurdReady moves each waiting turd one slot down towards 0.
        for (int i = 0; i < 6; i++) baseUI.slots[i] = Make.Obj("Slot" + i, baseUI.transform, 2 - 0.9f * i, 0).transform;
        Campaign.Pool();

        var canvas = Make.Canvas();
        manager.toiletFillListUI = Make.UI(canvas, "ToiletFillList", 400, 300, 10, 10).gameObject;
        var toast = Make.UI(canvas, "Toast", 0, -200, 800, 80).gameObject.AddComponent<Toast>();
        toast.text = Make.Text(toast.transform, "Text", 0, 0, 800, 80);
        // The text starts hidden; Toast.Show turns it on and hides it again after showTime, 3
        // seconds by default.
        toast.text.gameObject.SetActive(false);
        manager.toastMsg = toast.gameObject;
        preview.backButton = Make.Button(canvas, "Back", -580, 300, 100, 100);
        var webPanel = Make.Image(canvas, "WebGLUI", 520, -240, 220, 220);
        var web = webPanel.gameObject.AddComponent<WebGLUILevelEditor>();
        // Each held control starts its action on press and stops it on release; both zoom controls
        // share OnZoomUp and both pan controls share OnPanUp.
        Make.Held(webPanel.transform, "ZoomIn", -55, 55, web.OnZoomInDown, web.OnZoomUp);
        Make.Held(webPanel.transform, "ZoomOut", 55, 55, web.OnZoomOutDown, web.OnZoomUp);
        Make.Held(webPanel.transform, "PanLeft", -55, -55, web.OnPanLeftDown, web.OnPanUp);
        Make.Held(webPanel.transform, "PanRight", 55, -55, web.OnPanRightDown, web.OnPanUp);
        var black = Make.Image(canvas, "BlackOverlay", 0, 0, Screen.width, Screen.height);
        black.color = Color.black;
        // The CanvasGroup gives the black full-screen overlay a single alpha for it and anything
        // under it.
        black.gameObject.AddComponent<CanvasGroup>();
        manager.loadingBlackOverlay = black.gameObject;
        // LevelPreview.goBack shows this overlay before it loads the previous scene.
        preview.loadingOverlay = Make.LoadingOverlay(canvas);
    }

    static void EditorLevelComplete()
    {
        Make.Camera();
        Make.EventSystem();
        var canvas = Make.Canvas();
        var complete = canvas.gameObject.AddComponent<EditorLevelComplete>();
        complete.starSound = Make.Clip("star");
        complete.star1 = Make.Image(canvas, "Star1", -150, 60, 120, 120);
        complete.star2 = Make.Image(canvas, "Star2", 0, 60, 120, 120);
        complete.star3 = Make.Image(canvas, "Star3", 150, 60, 120, 120);
        // A local helper gives each star image its own ParticleSystem child, filling p1 to p3 in
        // the same order as star1 to star3.
        ParticleSystem Particles(Image star) => Make.Add<ParticleSystem>("Particles", star.transform);
        complete.p1 = Particles(complete.star1); complete.p2 = Particles(complete.star2); complete.p3 = Particles(complete.star3);
        complete.scoreText = Make.Text(canvas, "Score", 0, -60, 400, 60);
        Make.Button(canvas, "Restart", -120, -200, 180, 80, complete.Restart);
        Make.Button(canvas, "Back", 120, -200, 180, 80, complete.BackToMenu);
        complete.loadingOverlay = Make.LoadingOverlay(canvas);
    }

    static void EditorLevelFailed()
    {
        Make.Camera();
        Make.EventSystem();
        var canvas = Make.Canvas();
        var failed = canvas.gameObject.AddComponent<EditorLevelFailed>();
        Make.Text(canvas, "Message", 0, 100, 600, 80, "Try again!");
        Make.Button(canvas, "Restart", -120, -200, 180, 80, failed.Restart);
        Make.Button(canvas, "Back", 120, -200, 180, 80, failed.BackToMenu);
        // Restart and BackToMenu both call Show on this overlay before loading a scene, so it has
        // to be set here.
        failed.loadingOverlay = Make.LoadingOverlay(canvas);
    }
}

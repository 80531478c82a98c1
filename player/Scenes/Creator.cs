// The level creator scene and the level half of AvatarsAndLevelsList.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Both fields are filled on first use from Thumbnail and then kept, since static fields
    /// outlive any one scene build; later builds reuse the same asset and add no second close or
    /// delete button to it.
    /// </summary>
    static GameObject levelThumbnail, selectedTurd;

    /// <summary>A section panel: a scroll view with its vertical scrollbar and a button for each level object.</summary>
    static GameObject Section(Transform parent, string name, LevelObjectCategory category, out GameObject scrollView)
    {
        var panel = Make.Image(parent, name, 0, 0, 300, 600).gameObject;
        // The scroll view is built as a column (last argument true), so its content grows downward
        // with the buttons and the vertical scrollbar set on the next line is the one that moves
        // it.
        var scroll = Strip(panel.transform, "ScrollView", 0, 0, 280, 560, out var content, true);
        scroll.verticalScrollbar = Make.Image(scroll.transform, "Scrollbar", 135, 0, 10, 560).gameObject.AddComponent<Scrollbar>();
        scrollView = scroll.gameObject;
        // Only objects whose category equals the argument get a button, each 120x120 with a
        // 100x100 image handed to the selection button as img; a category with no objects leaves
        // an empty scroll view.
        foreach (var lo in LevelObjects.all.Where(o => o.category == category))
        {
            var b = Make.Button(content, lo.name, 0, 0, 120, 120);
            var select = b.gameObject.AddComponent<LevelObjectSelectionButton>();
            select.levelObject = lo;
            select.img = Make.Image(b.transform, "Image", 0, 0, 100, 100);
            // The match is on the exact name "Palm", and the visibility rule points at whatever
            // LevelObjects.Named returns for "Jungle".
            if (lo.name == "Palm") b.gameObject.AddComponent<LevelObjectButtonToggleWRTBg>().showForBackgroundObjects = new[] { LevelObjects.Named("Jungle") };
        }
        return panel;
    }

    static void LevelCreator()
    {
        // Built only on the first call; the AvatarThumbnail component and the 40x40 close button
        // at (60, 80) go onto that one shared asset.
        if (selectedTurd == null)
        {
            selectedTurd = Thumbnail("SelectedTurd");
            selectedTurd.AddComponent<AvatarThumbnail>();
            selectedTurd.AddComponent<SelectedAvatarThumbnail>().closeButton = Make.Button(selectedTurd.transform, "Close", 60, 80, 40, 40);
        }
        Make.Camera().name = "EditorCamera";
        Make.EventSystem();
        Make.Add<LevelCreatorSharedParams>("LevelCreatorSharedParams");
        // The creator sits on the canvas whose panels hold its buttons, as it looks them up below itself.
        var canvas = Make.Canvas();
        var editor = canvas.gameObject.AddComponent<LevelEditor>();
        var creator = canvas.gameObject.AddComponent<LevelCreator>();
        editor.levelEditCamera = Camera.main;
        editor.levelEditCamera.transform.position = new Vector3(5, 2, -10);
        // The four layer fields of LevelEditor are non-public instance fields, so they are set by
        // reflection; GetField returns null for a name that does not match, and the SetValue call
        // on that null then throws.
        foreach (var (field, layer) in new[] { ("levelEditAreaLayer", LevelObjects.EditArea), ("placedObjectLayer", LevelObjects.Placed),
            ("placedObjectLayerNoCollision", LevelObjects.PlacedNoCollision), ("levelEditBgLayer", LevelObjects.EditBg) })
            typeof(LevelEditor).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(editor, layer);
        editor.objectOverlayUIPrefab = Engine.MakeAsset(() =>
        {
            var overlay = new GameObject("ObjectOverlay", typeof(RectTransform));
            overlay.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
            var ui = overlay.AddComponent<LevelEditorObjectOverlayUI>();
            // The overlay component is added before its close button so that ui.onCloseClick has
            // an instance to bind to.
            ui.closeButton = Make.Button(overlay.transform, "Close", 1.2f, 1.2f, 0.6f, 0.6f, ui.onCloseClick);
            ui.selectionBoxPrefab = Campaign.Prefab("SelectionBox", g => g.AddComponent<OverlayUIDrawer>());
            return overlay;
        });
        editor.objectsPopupParent = Make.Obj("ObjectsPopup").transform;
        creator.gameAssetList = Avatars.assetList;
        creator.levelContainer = Make.Obj("LevelContainer").transform;
        var capture = Make.Add<Camera>("LevelCaptureCam", null, 20, 1);
        capture.transform.position = new Vector3(20, 1, -10);
        capture.orthographicSize = 8;
        // Disabled, so the camera renders nothing on its own each frame; it stays available to the
        // LevelCaptureCam component added below.
        capture.enabled = false;
        capture.gameObject.AddComponent<LevelCaptureCam>();

        creator.panel = Make.UI(canvas, "Panel", -10, 0, 320, 700);
        creator.panelToggleButton = Make.Button(canvas, "PanelToggle", 180, 0, 40, 120);
        var sections = Make.UI(creator.panel, "Sections", 0, 0, 300, 600);
        // Only the background section hands its scroll view on to the creator; the other sections
        // discard theirs with out _.
        creator.backgrounds = Section(sections, "Backgrounds", LevelObjectCategory.BACKGROUND, out creator.backgroundScrollview);
        var warning = Make.Image(creator.backgrounds.transform, "OverwriteWarning", 0, 0, 300, 300);
        Make.Text(warning.transform, "Text", 0, 60, 280, 120, "A new background removes everything placed");
        creator.backgroundOverwriteConfirmButton = Make.Button(warning.transform, "Ok", 0, -80, 160, 60);
        warning.gameObject.SetActive(false);
        creator.backgroundOverwriteWarning = warning.gameObject;
        creator.toilets = Section(sections, "Toilets", LevelObjectCategory.TOILET, out _);
        creator.grounds = Section(sections, "Grounds", LevelObjectCategory.GROUND, out _);
        creator.obstacles = Section(sections, "Obstacles", LevelObjectCategory.OBSTACLE, out _);
        // Built like Section but left empty: LevelEditTurdList fills the column content at run
        // time instead of from LevelObjects.
        var turds = Make.Image(sections, "Turds", 0, 0, 300, 600);
        var turdScroll = Strip(turds.transform, "ScrollView", 0, 0, 280, 560, out var turdContent, true);
        turdScroll.verticalScrollbar = Make.Image(turdScroll.transform, "Scrollbar", 135, 0, 10, 560).gameObject.AddComponent<Scrollbar>();
        var turdList = turds.gameObject.AddComponent<LevelEditTurdList>();
        turdList.levelCreator = creator;
        // If AvatarsAndLevelsList has not run yet, a bare "AvatarThumbnail" is made here, with no
        // AvatarThumbnail component and no delete button. The ?? does not store it back into the
        // field, so each such build makes a new one.
        turdList.avatarButtonPrefab = avatarThumbnail ?? Thumbnail("AvatarThumbnail");
        turdList.container = turdContent;
        creator.turds = turds.gameObject;

        // Every category button sits at x 220 and is 90x90; the y values below step by 100, from
        // 250 down to -150, so the five buttons stack without overlap.
        Button Category(string name, float y) => Make.Button(canvas, name, 220, y, 90, 90);
        creator.backgroundButton = Category("BackgroundButton", 250);
        creator.toiletButton = Category("ToiletButton", 150);
        creator.groundsButton = Category("GroundsButton", 50);
        creator.obstacleButton = Category("ObstacleButton", -50);
        creator.turdButton = Category("TurdButton", -150);
        // Each category button's normal sprite is the one it was built with; its highlighted
        // sprite is named after the button, e.g. "BackgroundButton" gives
        // "BackgroundButtonSelected".
        foreach (var b in new[] { creator.backgroundButton, creator.toiletButton, creator.groundsButton, creator.obstacleButton, creator.turdButton })
        {
            var c = b.gameObject.AddComponent<LevelObjectCategoryButton>();
            c.normalTexture = b.image.sprite;
            c.highlightedTexture = Make.Sprite(b.name + "Selected", 90, 90);
        }
        creator.saveButton = Make.Button(canvas, "Save", 580, 300, 100, 80);
        creator.previewButton = Make.Button(canvas, "Preview", 460, 300, 100, 80);
        creator.sendButton = Make.Button(canvas, "Send", 340, 300, 100, 80);
        creator.exitButton = Make.Button(canvas, "Exit", -580, 300, 100, 100);
        creator.selectedTurdsContainer = Make.UI(canvas, "SelectedTurds", 120, -300, 1020, 120);
        Make.Row(creator.selectedTurdsContainer);
        // The selected-turd thumbnails come from selectedTurd, the asset with the close button,
        // not from the plain list thumbnail.
        creator.AvatarThumbnailPrefab = selectedTurd;

        // Sized from Screen.width and Screen.height as they are when the scene is built; a later
        // change of resolution does not resize it.
        var dialog = Make.Image(canvas, "NameEntryDialog", 0, 0, Screen.width, Screen.height);
        var panel = Make.Image(dialog.transform, "Panel", 7.6f, 0, 600, 300);
        var name = dialog.gameObject.AddComponent<NameEntryDialog>();
        name.inputText = Make.Image(panel.transform, "Name", 0, 50, 500, 70).gameObject.AddComponent<InputField>();
        name.inputText.textComponent = Make.Text(name.inputText.transform, "Text", 0, 0, 480, 60);
        name.okButton = Make.Button(panel.transform, "Ok", 120, -80, 180, 80);
        name.cancelButton = Make.Button(panel.transform, "Cancel", -120, -80, 180, 80);
        dialog.gameObject.SetActive(false);
        creator.nameEntryDialog = name;

        var toast = Make.UI(canvas, "Toast", 0, -200, 800, 80).gameObject.AddComponent<Toast>();
        toast.text = Make.Text(toast.transform, "Text", 0, 0, 800, 80);
        toast.text.gameObject.SetActive(false);
        creator.toastMsg = toast.gameObject;
        // As with the avatar thumbnail, the fallback asset is built fresh each time and not kept
        // in deleteConfirm.
        creator.deleteConfirmDialogPrefab = deleteConfirm ?? DeleteConfirm();
        creator.loadingOverlay = Make.LoadingOverlay(canvas);
    }

    /// <summary>The level half of AvatarsAndLevelsList: the saved levels, their popup, and the import.</summary>
    static void LevelListHalf(Transform canvas)
    {
        // The level thumbnail and its 40x40 delete button at (60, 80) are built once and reused by
        // every later list build.
        if (levelThumbnail == null)
        {
            levelThumbnail = Thumbnail("LevelThumbnail");
            var delete = Make.Button(levelThumbnail.transform, "Delete", 60, 80, 40, 40);
            levelThumbnail.AddComponent<LevelThumbnail>().deleteBtn = delete;
        }
        // The list scene adds its own LevelCreatorSharedParams, as LevelCreator does; each scene
        // builds one.
        Make.Add<LevelCreatorSharedParams>("LevelCreatorSharedParams");
        var group = Make.UI(canvas, "Levels", 0, -150, 1200, 300);
        var list = group.gameObject.AddComponent<LevelList>();
        list.behindGroup = group.gameObject.AddComponent<CanvasGroup>();
        // A horizontal strip: list.levels is its content, and the "New" button is added to it
        // first so it leads the row.
        list.scrollView = Strip(group, "Scroll", 0, 0, 400, 220, out list.levels);
        list.newLevelButton = Make.Button(list.levels, "New", 0, 0, 160, 200);
        list.prevButton = Press(group, "Prev", -260, 0);
        list.nextButton = Press(group, "Next", 260, 0);
        // The Import button is kept in no field; it only calls list.PlayLevelImport.
        Make.Button(canvas, "Import", 580, 300, 100, 80, list.PlayLevelImport);
        list.levelThumbnailPrefab = levelThumbnail;
        list.deleteConfirmPrefab = deleteConfirm;
        list.loadingOverlay = Make.LoadingOverlay(canvas);
        var popup = Make.Image(canvas, "LevelPopup", 0, 0, 900, 500).gameObject.AddComponent<LevelPopup>();
        popup.gameAssetList = Avatars.assetList;
        popup.thumbnail = Make.Image(popup.transform, "Thumbnail", -200, 40, 400, 200);
        popup.text = Make.Text(popup.transform, "Name", 200, 100, 400, 60);
        popup.playButton = Make.Button(popup.transform, "Play", 200, -150, 160, 80);
        popup.editButton = Make.Button(popup.transform, "Edit", 0, -150, 160, 80);
        popup.closeButton = Make.Button(popup.transform, "Close", 420, 220, 60, 60);
        // The message panel and its text belong to the popup and start hidden; LevelPopup turns
        // them on through popup.msg.
        var msg = Make.Image(popup.transform, "Message", 0, 0, 700, 200);
        Make.Text(msg.transform, "Text", 0, 0, 680, 180);
        msg.gameObject.SetActive(false);
        popup.msg = msg.gameObject;
        list.levelPopup = popup;
    }
}

// The design side: AvatarsAndLevelsList (the saved avatars and levels) and AvatarCreator.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Set together on the first AvatarsAndLevelsList build. The level creator reads them too, and
    /// builds its own copies when they are still null.
    /// </summary>
    static GameObject avatarThumbnail, deleteConfirm;

    /// <summary>A button showing an image and a name, with its delete button.</summary>
    static GameObject Thumbnail(string name) => Engine.MakeAsset(() =>
    {
        // The parent is null, so the button is built outside any canvas as a reusable asset: a
        // 140x140 image above a 160x30 text child named "name".
        var b = Make.Button(null, name, 0, 0, 160, 200);
        Make.Image(b.transform, "Image", 0, 20, 140, 140);
        Make.Text(b.transform, "name", 0, -80, 160, 30);
        return b.gameObject;
    });

    /// <summary>The question before a delete, its own canvas on top.</summary>
    static GameObject DeleteConfirm() => Engine.MakeAsset(() =>
    {
        // The dialog component is added before the buttons so that dialog.Delete and dialog.Cancel
        // have an instance to bind to as click handlers.
        var canvas = Make.Canvas("DeleteConfirm", 10);
        var dialog = canvas.gameObject.AddComponent<DeleteConfirm>();
        Make.Text(canvas, "Question", 0, 60, 500, 60, "Delete it?");
        Make.Button(canvas, "Yes", -120, -60, 180, 80, dialog.Delete);
        Make.Button(canvas, "No", 120, -60, 180, 80, dialog.Cancel);
        return canvas.gameObject;
    });

    static PressButton Press(Transform parent, string name, float x, float y)
    {
        // An 80x120 button with a PressButton added; the lists' Prev/Next and the part strip's
        // Left/Right arrows all use it.
        return Make.Button(parent, name, x, y, 80, 120).gameObject.AddComponent<PressButton>();
    }

    /// <summary>A scroll view whose content lays its items out in a row, or a column, and is as long as they are.</summary>
    static ScrollRect Strip(Transform parent, string name, float x, float y, float w, float h, out Transform content, bool column = false)
    {
        var view = Make.Image(parent, name, x, y, w, h);
        // The view's own image is not a raycast target, so clicks over the strip reach the items
        // in it rather than stopping on the background.
        view.raycastTarget = false;
        var scroll = view.gameObject.AddComponent<ScrollRect>();
        // The offset and the pivot on the next line work as a pair. For a row the pivot sits on
        // the left edge at -w/2 (e.g. w 400 gives -200), so the content starts at the view's left
        // and grows right. For a column the pivot sits on the top edge at h/2, so it starts at the
        // top and grows down.
        scroll.content = Make.UI(view.transform, "Content", column ? 0 : -w / 2, column ? h / 2 : 0, w, h);
        scroll.content.pivot = column ? new Vector2(0.5f, 1) : new Vector2(0, 0.5f);
        var fitter = scroll.content.gameObject.AddComponent<ContentSizeFitter>();
        // Only the scrolling axis is fitted to its preferred size; the other axis keeps the view's
        // w or h.
        if (column) fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        else fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        Make.Row(scroll.content, column);
        content = scroll.content;
        return scroll;
    }

    static void AvatarsAndLevelsList()
    {
        if (avatarThumbnail == null)
        {
            avatarThumbnail = Thumbnail("AvatarThumbnail");
            var delete = Make.Button(avatarThumbnail.transform, "Delete", 60, 80, 40, 40);
            avatarThumbnail.AddComponent<AvatarThumbnail>().deleteBtn = delete;
            deleteConfirm = DeleteConfirm();
        }
        Make.Camera();
        Make.EventSystem();
        Make.Add<AvatarCreatorSharedParams>("AvatarCreatorSharedParams");
        var canvas = Make.Canvas();
        // The avatar list sits at y 180 on the same canvas where LevelListHalf puts the levels at
        // y -150, giving avatars above and levels below.
        var list = Make.Add<AvatarList>("AvatarList", canvas, 0, 180);
        list.scrollView = Strip(list.transform, "Scroll", 0, 0, 400, 220, out list.avatars);
        list.newButton = Make.Button(list.avatars, "New", 0, 0, 160, 200);
        list.prevButton = Press(list.transform, "Prev", -260, 0);
        list.nextButton = Press(list.transform, "Next", 260, 0);
        list.backButton = Make.Button(canvas, "Back", -580, 300, 100, 100);
        list.avatarThumbnailPrefab = avatarThumbnail;
        list.deleteConfirmPrefab = deleteConfirm;
        list.loadingOverlay = Make.LoadingOverlay(canvas);
        LevelListHalf(canvas);
    }

    static void AvatarCreator()
    {
        Make.Camera();
        Make.EventSystem();
        var creator = Make.Add<AvatarCreator>("AvatarCreator");
        creator.gameAssetList = Avatars.assetList;
        var avatar = Make.Obj("AvatarPosition");
        avatar.layer = Avatars.AvatarLayer;
        avatar.transform.position = new Vector3(0, 0.5f, 0);
        creator.avatarPosition = avatar.transform;
        var captureCam = Make.Add<Camera>("CaptureCam");
        // The camera stands 10 units in front of the avatar point at (0, 0.5); an orthographic
        // size of 2.56 shows 5.12 units of height.
        captureCam.transform.position = new Vector3(0, 0.5f, -10);
        captureCam.orthographicSize = 2.56f;
        // The mask holds only the avatar layer's bit (layer 8 would give 256), so captures draw
        // the avatar and nothing else; the camera is disabled so it renders only when used.
        captureCam.cullingMask = 1 << Avatars.AvatarLayer;
        captureCam.enabled = false;
        creator.avatarCaptureCamera = captureCam.gameObject.AddComponent<CaptureCam>();
        creator.avatarShapePropertyLinks = Avatars.Links();

        var canvas = Make.Canvas();
        creator.partButtonScrollView = Strip(canvas, "PartStrip", 0, -280, 900, 140, out creator.partButtons);
        creator.partButtonPrefab = Engine.MakeAsset(() =>
        {
            var b = Make.Button(null, "PartButton", 0, 0, 120, 120);
            Make.Image(b.transform, "Image", 0, 0, 100, 100);
            b.gameObject.AddComponent<PartButton>();
            return b.gameObject;
        });
        creator.partButtonLeft = Press(canvas, "Left", -520, -280);
        creator.partButtonRight = Press(canvas, "Right", 520, -280);
        var categories = Make.UI(canvas, "Categories", -540, 60, 160, 500);
        var names = new[] { "Shapes", "Eyes", "Glasses", "Hats", "Clothes" };
        // Button i gets the parts of (AvatarPartCategory)i, so the label at each index is paired
        // by position with the enum value of that number: "Shapes" with 0, "Eyes" with 1, and so
        // on. The y value 200 - 100 * i stacks them from 200 down to -200.
        for (int i = 0; i < names.Length; i++)
            Make.Button(categories, names[i], 0, 200 - 100 * i, 140, 90).gameObject.AddComponent<PartCategoryButton>().parts =
                Avatars.Of((AvatarPartCategory)i);
        creator.partDeleteButton = Make.Button(canvas, "DeletePart", 300, 100, 100, 100);
        // The part delete button starts hidden; AvatarCreator reaches it through partDeleteButton.
        creator.partDeleteButton.gameObject.SetActive(false);
        creator.backButton = Make.Button(canvas, "Back", -580, 300, 100, 100);
        creator.resetButton = Make.Button(canvas, "Reset", 460, 300, 120, 80);
        creator.saveButton = Make.Button(canvas, "Save", 580, 300, 100, 80);
        // A full-screen name entry box sized from the screen at build time, with its panel, input
        // and two buttons wired into the creator.
        var box = Make.Image(canvas, "NameEntry", 0, 0, Screen.width, Screen.height);
        var panel = Make.Image(box.transform, "Panel", 7.6f, 0, 600, 300);
        var input = Make.Image(panel.transform, "Name", 0, 50, 500, 70).gameObject.AddComponent<InputField>();
        input.textComponent = Make.Text(input.transform, "Text", 0, 0, 480, 60);
        creator.nameInput = input;
        creator.nameEntrySaveButton = Make.Button(panel.transform, "SaveName", 120, -80, 180, 80);
        creator.nameEntryCloseButton = Make.Button(panel.transform, "Close", -120, -80, 180, 80);
        creator.nameEntryBox = box.gameObject;
        creator.loadingOverlay = Make.LoadingOverlay(canvas);
    }
}

/*
 * Drives the level creator from the level list: each test joins small step helpers into one
 * ordered list of command strings, runs it through a PlayerRun, and then searches the text output
 * for printed object states, toasts and scene lines. Because the helpers return plain arrays, a
 * test can put steps such as a new level, a background, a toilet or a turd in any order and repeat
 * them. Most clicks are followed by a wait so that the scene has moved on far enough before the
 * next command or print. Several tests also open the level files written under the run's data path
 * and check their JSON.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The level creator jobs, through the player, entering from the level list.</summary>
public class LevelCreatorTests
{
    /// <summary>
    /// Path prefix for objects placed on the default Desert background, so it only finds objects
    /// after Background() has been called with its default.
    /// </summary>
    const string Objects = "LevelContainer/Desert(Clone)/Objects/";
    /// <summary>
    /// The first wait gives the list time to build before New is clicked, and the last gives the
    /// LevelCreator scene time to load before the next command.
    /// </summary>
    static readonly string[] NewLevel = { "wait 0.2", "click Canvas/Levels/Scroll/Content/New", "wait 0.5" };

    /// <summary>
    /// Opens a side section with its toolbar button and picks an item by name; for example
    /// Choose("Grounds", "GroundsButton", "Crate") clicks Canvas/GroundsButton, waits 0.1, clicks
    /// Canvas/Panel/Sections/Grounds/ScrollView/Content/Crate and waits 0.3.
    /// </summary>
    static string[] Choose(string section, string button, string name) =>
        new[] { "click Canvas/" + button, "wait 0.1", "click Canvas/Panel/Sections/" + section + "/ScrollView/Content/" + name, "wait 0.3" };
    /// <summary>
    /// The default of Desert is what the Objects prefix expects.
    /// </summary>
    static string[] Background(string name = "Desert") => Choose("Backgrounds", "BackgroundButton", name);
    /// <summary>
    /// The toilet is chosen from its own section in the same way as any other item.
    /// </summary>
    static string[] Toilet() => Choose("Toilets", "ToiletButton", "Toilet");
    /// <summary>
    /// Picks a turd by its position in the thumbnail list rather than by name, and waits longer
    /// after opening the section than Choose does.
    /// </summary>
    static string[] Turd(int i) => new[] { "click Canvas/TurdButton", "wait 0.5", "click Canvas/Panel/Sections/Turds/ScrollView/Content/AvatarThumbnail(Clone)[" + i + "]", "wait 0.1" };
    /// <summary>
    /// Types the name into the dialog and confirms it; the 0.5 wait covers the save and the move
    /// back to the list that follows.
    /// </summary>
    static string[] Name(string name) => new[] { "type Canvas/NameEntryDialog/Panel/Name " + name, "click Canvas/NameEntryDialog/Panel/Ok", "wait 0.5" };
    /// <summary>
    /// Flattens the parts in the given order into one command array.
    /// </summary>
    static string[] All(params IEnumerable<string>[] parts) => parts.SelectMany(p => p).ToArray();

    /// <summary>
    /// Every test that uses this helper starts in the level list and gets a new PlayerRun each
    /// time.
    /// </summary>
    static PlayerRun Run(params IEnumerable<string>[] parts)
    {
        var p = new PlayerRun();
        p.Run("AvatarsAndLevelsList", All(parts));
        return p;
    }

    [Fact]
    public void ANewLevelStartsWithABackgroundAndWarnsBeforeReplacingIt()
    {
        // Prints are placed at three points: before any background is chosen, after the Desert is
        // chosen, and after a toilet is placed and a second background is requested, which raises
        // the overwrite warning.
        var p = Run(NewLevel, new[] { "print Canvas/Toast/Text", "print Canvas/ToiletButton" }, Background(),
            new[] { "print LevelContainer/Desert(Clone)", "print EditorCamera", "print Canvas/ToiletButton" }, Toilet(),
            new[] { "click Canvas/BackgroundButton", "wait 0.1", "print Canvas/Panel/Sections/Backgrounds/OverwriteWarning",
                "print Canvas/Panel/Sections/Backgrounds/ScrollView", "click Canvas/Panel/Sections/Backgrounds/OverwriteWarning/Ok", "wait 0.1",
                "print Canvas/Panel/Sections/Backgrounds/ScrollView", "click Canvas/Panel/Sections/Backgrounds/ScrollView/Content/Jungle", "wait 0.3",
                "print LevelContainer/Jungle(Clone)", "print " + Objects + "Toilet(Clone)" });
        // Before a background is chosen, the toast asks for one and the toilet button cannot be
        // pressed.
        Assert.Contains("Canvas/Toast/Text: active=True pos=(0, 0) text=\"Start by selecting a background\"", p.output);
        Assert.Contains("Canvas/ToiletButton: active=True pos=(220, 150) fill=1 color=RGBA(1.000, 1.000, 1.000, 1.000) image=90x90 interactable=False", p.output);
        // Choosing the Desert places it at (27, 2) and puts the editor camera at x 5.
        Assert.Contains("LevelContainer/Desert(Clone): active=True pos=(27, 2)", p.output);
        Assert.Contains("EditorCamera: active=True pos=(5, 2, -10)", p.output);
        // The button's second print, made after the Desert was chosen, has to show it as
        // interactable.
        Assert.Contains("image=90x90 interactable=True", p.Line("Canvas/ToiletButton").Length > 0 ? p.output : "");
        // While the warning is shown the background list is hidden; after Ok the list is shown
        // again.
        Assert.Contains("Canvas/Panel/Sections/Backgrounds/OverwriteWarning: active=True", p.output);
        Assert.Contains("Canvas/Panel/Sections/Backgrounds/ScrollView: active=False", p.output);
        Assert.Contains("Canvas/Panel/Sections/Backgrounds/ScrollView: active=True", p.output);
        // The Jungle takes the Desert's place, and the toilet placed on the Desert is gone with
        // it, so the print reports a missing object.
        Assert.Contains("LevelContainer/Jungle(Clone): active=True", p.output);
        Assert.Contains("no object " + Objects + "Toilet(Clone)", p.output);
    }

    [Fact]
    public void PlacingFindsTheFirstFreeSpotAndRefusesAFourthToiletAndAFullView()
    {
        // Sixteen Ledge picks, which is 64 commands; the view runs out of room before the last
        // one.
        var crowd = Enumerable.Range(0, 16).SelectMany(i => Choose("Grounds", "GroundsButton", "Ledge")).ToArray();
        // Four toilet picks follow the crate, so the fourth goes past the limit of three.
        var p = Run(NewLevel, Background(), Choose("Grounds", "GroundsButton", "Crate"), Toilet(), Toilet(), Toilet(), Toilet(),
            new[] { "print Canvas/Toast/Text", "print " + Objects + "Crate(Clone)", "print " + Objects + "Toilet(Clone)[0]",
                "print " + Objects + "Toilet(Clone)[1]", "print " + Objects + "Toilet(Clone)[2]", "print EditorCamera" }, crowd,
            new[] { "print Canvas/Toast/Text", "print " + Objects + "Ledge(Clone)[15]" });
        // The fourth toilet is refused with this toast, and indices [0] to [2] are the only
        // toilets printed.
        Assert.Contains("text=\"Toilet limit is 3\"", p.output);
        // Placement goes to the first free spot: the crate takes the ground at x 0.11, the first
        // toilet stacks on top of it at y 0, and the next two move right along the ground to x
        // 2.51 and 4.19.
        Assert.Contains(Objects + "Crate(Clone): active=True pos=(0.11, -2) sprite=Crate", p.output);
        Assert.Contains(Objects + "Toilet(Clone)[0]: active=True pos=(0.11, 0) sprite=Toilet", p.output);
        Assert.Contains(Objects + "Toilet(Clone)[1]: active=True pos=(2.51, -2) sprite=Toilet", p.output);
        Assert.Contains(Objects + "Toilet(Clone)[2]: active=True pos=(4.19, -2) sprite=Toilet", p.output);
        // When no spot is left in the view, the placement is refused with a hint to scroll.
        Assert.Contains("text=\"Scroll the background to find space.\"", p.output);
        // Only fifteen ledges fit, at indices 0 to 14, so the sixteenth does not exist.
        Assert.Contains("no object " + Objects + "Ledge(Clone)[15]", p.output);
    }

    [Fact]
    public void APlacedObjectIsSelectedDraggedSnappedAndDeletedAndTheViewPans()
    {
        const string toilet = Objects + "Toilet(Clone)";
        // A drag is a press on the toilet, a move in screen pixels, a release and then a print, so
        // each drag adds one toilet line to the output.
        string[] Drag(int dx, int dy) => new[] { "press " + toilet, "move " + dx + " " + dy, "release", "wait 0.1", "print " + toilet };
        // The sequence is: a press that opens the overlay, three drags, delete with No and then
        // Yes, dragging the crate to the screen edge, panning with a press on empty space, and
        // toggling the side panel.
        var p = Run(NewLevel, Background(), Choose("Grounds", "GroundsButton", "Crate"), Toilet(),
            new[] { "press " + toilet, "print " + Objects + "ObjectOverlay(Clone)", "release" }, Drag(150, 0), Drag(-150, 60), Drag(-300, 0),
            new[] { "click " + Objects + "ObjectOverlay(Clone)/Close", "wait 0.1", "click DeleteConfirm(Clone)/No", "wait 0.1", "print " + toilet,
                "press " + toilet, "release", "click " + Objects + "ObjectOverlay(Clone)/Close", "wait 0.1", "click DeleteConfirm(Clone)/Yes", "wait 0.1",
                "print " + toilet, "press " + Objects + "Crate(Clone)", "move 700 0", "wait 1", "print EditorCamera", "release", "wait 0.1",
                "press 640 100", "move -2000 0", "release", "print EditorCamera", "click Canvas/PanelToggle", "wait 0.5", "print Canvas/Panel" });
        Assert.Contains(Objects + "ObjectOverlay(Clone): active=True", p.output);
        // Each toilet line is cut before " sprite" so that only the active state and position are
        // compared.
        var lines = p.output.Split('\n').Where(l => l.StartsWith(toilet + ":")).Select(l => l.Substring(0, l.IndexOf(" sprite"))).ToArray();
        // A drag of 150 px to the right snaps the toilet onto the ground at (7, -2), and the drag
        // back onto the crate puts it at (0.11, 0) again; the 300 px drag to the left leaves it at
        // that same spot.
        Assert.Equal(new[] { toilet + ": active=True pos=(7, -2)", toilet + ": active=True pos=(0.11, 0)", toilet + ": active=True pos=(0.11, 0)" }, lines.Take(3));
        // Holding the crate at the right edge for one second pans the editor camera from x 5 to x
        // 10.
        Assert.Contains("EditorCamera: active=True pos=(10, 2, -10)", p.output);
        // Four toilet lines: the three drags plus the print after answering No, which kept the
        // toilet; after Yes the print reports no object.
        Assert.Equal(4, lines.Length);
        Assert.Contains("no object " + toilet, p.output);
        // A press on empty space dragged 2000 px to the left pans the camera, which ends at x 40.
        Assert.Contains("EditorCamera: active=True pos=(40, 2, -10)", p.output);
        // PanelToggle moves the side panel to x -315.
        Assert.Contains("Canvas/Panel: active=True pos=(-315, 0)", p.output);
        // A press on another object ends the edit of the first, so a crate dragged under the
        // balloon is refused and goes back.
        p = Run(NewLevel, Background(), Choose("Obstacles", "ObstacleButton", "Balloon"), Choose("Grounds", "GroundsButton", "Crate"),
            new[] { "press " + Objects + "Balloon(Clone)", "release", "wait 0.1", "press " + Objects + "Crate(Clone)", "move 100 0", "release", "wait 0.1",
                "print " + Objects + "Crate(Clone)" });
        // The crate keeps its first spot.
        Assert.Contains(Objects + "Crate(Clone): active=True pos=(0.11, -2)", p.output);
    }

    [Fact]
    public void TurdsAreListedAddedUpToSixAndRemovedOnYes()
    {
        const string list = "Canvas/Panel/Sections/Turds/ScrollView/Content/AvatarThumbnail(Clone)";
        // Thumbnails 0 to 3 and then 0, 1 and 2 again give seven picks; repeats are allowed, and
        // the seventh pick goes past the limit of six.
        var p = Run(NewLevel, Background(), Turd(0), Turd(1), Turd(2), Turd(3), Turd(0), Turd(1), Turd(2),
            Enumerable.Range(0, 4).Select(i => "print " + list + "[" + i + "]/name"),
            new[] { "print Canvas/Toast/Text", "print " + list + "[1]", "print Canvas/SelectedTurds/SelectedTurd(Clone)[1]",
                "print Canvas/SelectedTurds/SelectedTurd(Clone)[5]", "print Canvas/SelectedTurds/SelectedTurd(Clone)[6]",
                "click Canvas/SelectedTurds/SelectedTurd(Clone)[0]/Close", "wait 0.1", "click DeleteConfirm(Clone)/Yes", "wait 0.1",
                "print Canvas/SelectedTurds/SelectedTurd(Clone)[4]", "print Canvas/SelectedTurds/SelectedTurd(Clone)[5]" });
        // The names are sorted before they are compared, so the order of the list itself is not
        // checked.
        var names = p.output.Split('\n').Where(l => l.StartsWith(list) && l.Contains("/name: ")).Select(l => l.Substring(l.IndexOf("text="))).OrderBy(n => n);
        Assert.Equal(new[] { "text=\"Dropper\"", "text=\"Normal\"", "text=\"Speeder\"", "text=\"Splitter\"" }, names);
        // The seventh pick is refused with this toast, and no index [6] exists.
        Assert.Contains("text=\"Turd limit is 6\"", p.output);
        // The list is a column, the chosen turds a row.
        Assert.Contains(list + "[1]: active=True pos=(0, -310)", p.output);
        // Chosen turds are spaced 170 apart: [1] is at x -260, so [5] is at -260 + 4 × 170 = 420.
        Assert.Contains("Canvas/SelectedTurds/SelectedTurd(Clone)[1]: active=True pos=(-260, 0)", p.output);
        Assert.Contains("Canvas/SelectedTurds/SelectedTurd(Clone)[5]: active=True pos=(420, 0)", p.output);
        Assert.Contains("no object Canvas/SelectedTurds/SelectedTurd(Clone)[6]", p.output);
        // Deleting [0] with Yes leaves five turds, at indices 0 to 4.
        Assert.Contains("Canvas/SelectedTurds/SelectedTurd(Clone)[4]: active=True", p.output);
        Assert.Contains("no object Canvas/SelectedTurds/SelectedTurd(Clone)[5]", p.output);
    }

    [Fact]
    public void SavingNamesTheLevelWritesItAndItsImageAndOpensTheList()
    {
        // The first Save is made on an empty level; later the name dialog is cancelled once before
        // the save under the name Windy.
        var p = Run(NewLevel, new[] { "click Canvas/Save", "wait 0.1", "print Canvas/Toast/Text" }, Background(), Toilet(), Turd(0),
            new[] { "click Canvas/Save", "wait 0.1", "click Canvas/NameEntryDialog/Panel/Cancel", "wait 0.2", "click Canvas/Save", "wait 0.1" },
            Name("Windy"), new[] { "wait 0.3", "print Canvas/Levels/Scroll/Content/LevelThumbnail(Clone)/name" });
        // Saving with nothing placed is refused with this toast.
        Assert.Contains("text=\"Add some items to save your level\"", p.output);
        // The save ends by loading the level list again after the creator.
        Assert.Contains("scene AvatarsAndLevelsList\nscene LevelCreator\n", p.output);
        // The last thing printed is the list's thumbnail, which shows the typed name.
        Assert.EndsWith("LevelThumbnail(Clone)/name: active=True pos=(0, -80) text=\"Windy\"\n", p.output);
        // Exactly one file is in levels, and Single fails if there is none or more than one.
        var file = Directory.GetFiles(Path.Combine(p.dataPath, "levels")).Single();
        var json = File.ReadAllText(file);
        // levelName holds the file name, while displayName holds what was typed.
        Assert.Contains("\"canPlayLevel\":false,\"levelName\":\"" + Path.GetFileName(file) + "\",\"displayName\":\"Windy\"", json);
        // The toilet is saved with category 1 and an x that starts 0.1, matching the placed
        // position of 0.11.
        Assert.Contains("{\"levelObjectJson\":{\"category\":1,\"levelObjectName\":\"Toilet\"},\"position\":{\"x\":0.1", json);
        // Turd(0) in this run saved the turd named dropper.
        Assert.Contains("\"selectedTurds\":[{\"builtIn\":true,\"avatarName\":\"dropper\"", json);
        // The level's image goes to levels/images under the level's file name with .png added.
        Assert.True(File.Exists(Path.Combine(p.dataPath, "levels", "images", Path.GetFileName(file) + ".png")));
    }

    [Fact]
    public void ASavedLevelOpensAgainWithItsObjectsAndTurdsAndSavesToTheSameFile()
    {
        // Saves a level first so that it can be opened from the list with Edit.
        var p = Run(NewLevel, Background(), Choose("Grounds", "GroundsButton", "Crate"), Toilet(), Turd(2), new[] { "click Canvas/Save", "wait 0.1" }, Name("Windy"));
        var file = Directory.GetFiles(Path.Combine(p.dataPath, "levels")).Single();
        // Reopening the level restores the crate, the toilet and the chosen turd, and saving again
        // fills the dialog with the old name.
        p.Run("AvatarsAndLevelsList", "wait 0.3", "click Canvas/Levels/Scroll/Content/LevelThumbnail(Clone)", "wait 0.1", "click Canvas/LevelPopup/Edit",
            "wait 0.5", "print " + Objects + "Crate(Clone)", "print " + Objects + "Toilet(Clone)", "print Canvas/SelectedTurds/SelectedTurd(Clone)/name",
            "click Canvas/Save", "wait 0.1", "print Canvas/NameEntryDialog/Panel/Name", "click Canvas/NameEntryDialog/Panel/Ok", "wait 0.5");
        Assert.Contains(Objects + "Crate(Clone): active=True pos=(0.11, -2)", p.output);
        Assert.Contains(Objects + "Toilet(Clone): active=True pos=(0.11, 0)", p.output);
        Assert.Contains("SelectedTurd(Clone)/name: active=True", p.output);
        Assert.Contains("input=\"Windy\"", p.output);
        // Confirming the same name writes to the same file and adds no new one.
        Assert.Equal(file, Directory.GetFiles(Path.Combine(p.dataPath, "levels")).Single());
        // Saving the reopened level under a new name writes a second file.
        p.Run("AvatarsAndLevelsList", "wait 0.3", "click Canvas/Levels/Scroll/Content/LevelThumbnail(Clone)", "wait 0.1", "click Canvas/LevelPopup/Edit",
            "wait 0.5", "click Canvas/Save", "wait 0.1", "type Canvas/NameEntryDialog/Panel/Name Breezy", "click Canvas/NameEntryDialog/Panel/Ok", "wait 0.5");
        Assert.Equal(2, Directory.GetFiles(Path.Combine(p.dataPath, "levels")).Length);
    }

    [Fact]
    public void PreviewAndSendNeedTurdsAndAToiletThenPadTheTurdsToSix()
    {
        // Preview is tried on an empty level, Send is tried with a turd but no toilet, and then
        // Send and Preview are tried with both.
        var p = Run(NewLevel, Background(), new[] { "click Canvas/Preview", "wait 0.1" }, Name("Windy"), new[] { "print Canvas/Toast/Text" },
            Turd(1), new[] { "click Canvas/Send", "wait 0.1" }, Name("Windy"), new[] { "print Canvas/Toast/Text" }, Toilet(),
            new[] { "click Canvas/Send", "wait 0.1" }, Name("Windy"), new[] { "print Canvas/SelectedTurds/SelectedTurd(Clone)[5]/name",
                "click Canvas/Preview", "wait 0.1" }, Name("Windy"));
        // Without a turd the refusal comes first; with a turd but no toilet the next refusal
        // follows.
        Assert.Contains("text=\"Add some turds to the level\"", p.output);
        Assert.Contains("text=\"Add atleast one toilet to play\"", p.output);
        // Slot [5] exists after the Send, so the one chosen turd was padded to six.
        Assert.NotNull(p.Line("Canvas/SelectedTurds/SelectedTurd(Clone)[5]/name"));
        // Send writes the level to the output as base64 between the two markers, on a line of its
        // own.
        Assert.Matches("\n##ATLEVELSTART##[A-Za-z0-9+/=]+##ATLEVELEND##\n", p.output);
        var json = File.ReadAllText(Directory.GetFiles(Path.Combine(p.dataPath, "levels")).Single());
        Assert.Contains("\"canPlayLevel\":true", json);
        // Takes 12 characters after the first avatarName key and cuts them at the closing quote;
        // for example "normal\",\"dis" gives normal, so this only works with names of up to 11
        // characters.
        var first = json.Substring(json.IndexOf("\"avatarName\":\"") + 14, 12);
        // That name occurs six times, meaning the single chosen turd was copied to fill six
        // places.
        Assert.Equal(6, json.Split("\"avatarName\":\"" + first.Substring(0, first.IndexOf('"'))).Length - 1);
        Assert.Contains("scene LevelPreview", p.output);
        // A sent level that is ready to play is saved as playable.
        p = Run(NewLevel, Background(), Toilet(), Turd(1), new[] { "click Canvas/Send", "wait 0.1" }, Name("Windy"));
        Assert.Contains("\"canPlayLevel\":true", File.ReadAllText(Directory.GetFiles(Path.Combine(p.dataPath, "levels")).Single()));
    }

    [Fact]
    public void ExitAndEscapeGoBackToTheList()
    {
        // Both Exit and the Escape key leave the creator and end on the level list.
        var p = Run(NewLevel, new[] { "click Canvas/Exit", "wait 0.2" });
        Assert.EndsWith("\nscene AvatarsAndLevelsList\n", p.output);
        Assert.Contains("scene LevelCreator\n", p.output);
        p = Run(NewLevel, new[] { "key Escape" });
        Assert.EndsWith("\nscene AvatarsAndLevelsList\n", p.output);
        Assert.Contains("scene LevelCreator\n", p.output);
    }
}

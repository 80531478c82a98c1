/*
 * Plays scripted clicks, typing and prints through PlayerRun and checks the printed object states
 * and the files written under its data path. Tests that call Run more than once on one PlayerRun
 * rely on the saved avatars still being there for the later runs, which is how editing,
 * overwriting and deleting are checked. The shared arrays are command sequences joined in order by
 * All.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The avatar list and avatar creator jobs, through the player.</summary>
public class AvatarTests
{
    /// <summary>
    /// These are path prefixes into the avatar list row and the part strip, with an index appended
    /// to pick one button.
    /// </summary>
    const string Row = "Canvas/AvatarList/Scroll/Content/";
    const string Strip = "Canvas/PartStrip/Content/PartButton(Clone)";

    /// <summary>Shape, eyes, glasses and a hat, with the refusals of parts chosen too early.</summary>
    static readonly string[] Build =
    {
        "click Canvas/Categories/Eyes", "click " + Strip + "[0]", "click Canvas/Categories/Shapes", "click " + Strip + "[1]",
        "click Canvas/Categories/Glasses", "click " + Strip + "[0]", "click Canvas/Categories/Eyes", "click " + Strip + "[1]",
        "click Canvas/Categories/Glasses", "click " + Strip + "[0]", "click Canvas/Categories/Hats", "click " + Strip + "[2]", "wait 0.2",
    };

    /// <summary>
    /// This returns to the list and opens a new avatar in the creator, with waits for the scene
    /// changes.
    /// </summary>
    static readonly string[] New = { "wait 0.2", "click " + Row + "New", "wait 0.3" };

    /// <summary>
    /// Types the name into the entry panel, then gives the save and the return to the list half a
    /// second.
    /// </summary>
    static string[] Save(string name) => new[] { "click Canvas/Save", "type Canvas/NameEntry/Panel/Name " + name, "click Canvas/NameEntry/Panel/SaveName", "wait 0.5" };

    /// <summary>
    /// Joins the sequences in the order given.
    /// </summary>
    static string[] All(params string[][] parts) => parts.SelectMany(p => p).ToArray();

    [Fact]
    public void PartsGoOnTheAvatarAtTheirNamedPositionsOneACategory()
    {
        var p = new PlayerRun();
        p.Run("AvatarsAndLevelsList", All(New, Build, new[] {
            "print " + Strip + "[0]", "print " + Strip + "[1]", "print Canvas/Left", "click Canvas/Categories/Eyes", "print Canvas/Left",
            "print AvatarPosition/ShapeTall(Clone)", "print AvatarPosition/EyesSleepy(Clone)", "print AvatarPosition/GlassesRound(Clone)",
            "print AvatarPosition/HatCrown(Clone)", "click Canvas/Categories/Hats", "click " + Strip + "[0]", "print AvatarPosition/HatCrown(Clone)",
            "click Canvas/DeletePart", "wait 0.1", "print AvatarPosition/HatCap(Clone)", "click Canvas/Reset", "wait 0.1", "print AvatarPosition/ShapeTall(Clone)" },
            Save("Empty"), new[] { "print " + Row + "AvatarThumbnail(Clone)/Image" }));
        // The two refusals come from the two early picks in Build, in that order.
        Assert.Contains("Please select shape first\nPlease select eyes\n", p.output);
        Assert.Contains("Canvas/Left: active=True pos=(-520, -280) fill=1 color=RGBA(1.000, 1.000, 1.000, 1.000) image=80x120 interactable=True", p.output);
        // The same button turns from interactable to not once Eyes is clicked.
        Assert.Contains("Canvas/Left: active=True pos=(-520, -280) fill=1 color=RGBA(1.000, 1.000, 1.000, 1.000) image=80x120 interactable=False", p.output);
        Assert.Contains("AvatarPosition/ShapeTall(Clone): active=True pos=(0, 0) sprite=ShapeTall", p.output);
        Assert.Contains("AvatarPosition/EyesSleepy(Clone): active=True pos=(0, 0.5) sprite=EyesSleepy", p.output);
        Assert.Contains("AvatarPosition/GlassesRound(Clone): active=True pos=(0, 0.55) sprite=GlassesRound", p.output);
        Assert.Contains("AvatarPosition/HatCrown(Clone): active=True pos=(0, 1.3) sprite=HatCrown", p.output);
        // Choosing a second hat removes the first, so each category holds one part.
        Assert.Contains("no object AvatarPosition/HatCrown(Clone)", p.output);
        // Strip item 0 among hats is HatCap, and DeletePart removes it.
        Assert.Contains("no object AvatarPosition/HatCap(Clone)", p.output);
        Assert.Contains("no object AvatarPosition/ShapeTall(Clone)", p.output);
        // Saved after Reset, with nothing to crop to, the image is the whole capture.
        Assert.Contains("image=512x512", p.Line(Row + "AvatarThumbnail(Clone)/Image"));
        // Strip buttons sit 130 apart, starting at 60.
        Assert.Contains(Strip + "[0]: active=True pos=(60, 0)", p.output);
        Assert.Contains(Strip + "[1]: active=True pos=(190, 0)", p.output);
    }

    [Fact]
    public void SavingAsksForANameWritesTheAvatarAndItsImageAndListsIt()
    {
        var p = new PlayerRun();
        p.Run("AvatarsAndLevelsList", All(New, Build,
            new[] { "click Canvas/Save", "click Canvas/NameEntry/Panel/SaveName", "print Canvas/NameEntry",
                "type Canvas/NameEntry/Panel/Name Stinky", "click Canvas/NameEntry/Panel/SaveName", "wait 0.5" },
            new[] { "print " + Row + "AvatarThumbnail(Clone)/name", "print " + Row + "AvatarThumbnail(Clone)/Image", "print " + Row + "New" }));
        Assert.Contains("scene AvatarCreator", p.output);
        Assert.Contains("Canvas/NameEntry: active=True", p.output);
        Assert.Contains("AvatarThumbnail(Clone)/name: active=True pos=(0, -80) text=\"Stinky\"", p.output);
        Assert.Contains("AvatarThumbnail(Clone)/Image: active=True pos=(0, 20) fill=1 color=RGBA(1.000, 1.000, 1.000, 1.000) image=259x329", p.output);
        // Single also proves that one save writes exactly one avatar file.
        var file = Directory.GetFiles(Path.Combine(p.dataPath, "avatars")).Single();
        var json = File.ReadAllText(file);
        Assert.Contains("\"displayName\":\"Stinky\"", json);
        Assert.Contains("\"properties\":\"Speeder\"", json);
        Assert.Contains("{\"category\":0,\"avatarPartName\":\"ShapeTall\"}", json);
        // The image takes the avatar file's full name with .png added, in an images folder beside
        // it.
        Assert.True(File.Exists(Path.Combine(p.dataPath, "avatars", "images", Path.GetFileName(file) + ".png")));
        // The New row printed last shows that saving ends back in the list.
        Assert.Equal(p.Line(Row + "New"), p.output.Split('\n').Last(l => l.Length > 0));
    }

    [Fact]
    public void EditingPutsThePartsBackAndSavesOverTheFileOrAsANewOne()
    {
        var p = new PlayerRun();
        p.Run("AvatarsAndLevelsList", All(New, Build, Save("Stinky")));
        string[] edit = { "click " + Row + "AvatarThumbnail(Clone)", "wait 0.3", "print AvatarPosition/GlassesRound(Clone)",
            "click Canvas/Categories/Clothes", "click " + Strip + "[1]" };
        // The name field opens already holding the avatar's name. Saving under that name writes
        // over the one file instead of adding another.
        p.Run("AvatarsAndLevelsList", All(new[] { "wait 0.2" }, edit, new[] { "click Canvas/Save", "print Canvas/NameEntry/Panel/Name", "click Canvas/NameEntry/Panel/SaveName", "wait 0.5" }));
        Assert.Contains("AvatarPosition/GlassesRound(Clone): active=True pos=(0, 0.55)", p.output);
        Assert.Contains("input=\"Stinky\"", p.output);
        var file = Directory.GetFiles(Path.Combine(p.dataPath, "avatars")).Single();
        Assert.Contains("ClothesScarf", File.ReadAllText(file));
        // The same edit saved as a different name adds a second file.
        p.Run("AvatarsAndLevelsList", All(new[] { "wait 0.2" }, edit, Save("Smelly")));
        Assert.Equal(2, Directory.GetFiles(Path.Combine(p.dataPath, "avatars")).Length);
    }

    [Fact]
    public void TheListShowsSavedAvatarsDeletesOnYesScrollsAndGoesBack()
    {
        var p = new PlayerRun();
        p.Run("AvatarsAndLevelsList", All(New, Build, Save("Stinky"), New, Build, Save("Windy")));
        var files = Directory.GetFiles(Path.Combine(p.dataPath, "avatars"));
        // Only the PNGs are removed; the avatar files stay.
        foreach (var f in files) File.Delete(Path.Combine(p.dataPath, "avatars", "images", Path.GetFileName(f) + ".png"));
        p.Run("AvatarsAndLevelsList", "wait 0.2", "print " + Row + "AvatarThumbnail(Clone)/Image", "print " + Row + "AvatarThumbnail(Clone)",
            "print " + Row + "AvatarThumbnail(Clone)[1]", "print " + Row + "New", "print Canvas/AvatarList/Scroll/Content", "press Canvas/AvatarList/Prev", "wait 0.2",
            "release", "print Canvas/AvatarList/Scroll/Content", "press Canvas/AvatarList/Next", "wait 0.2", "release", "print Canvas/AvatarList/Scroll/Content",
            "click " + Row + "AvatarThumbnail(Clone)/Delete", "click DeleteConfirm(Clone)/No", "wait 0.1", "print " + Row + "AvatarThumbnail(Clone)[1]");
        // The list still shows an image of the built size with the PNG gone.
        Assert.Contains("image=259x329", p.Line(Row + "AvatarThumbnail(Clone)/Image"));
        // Side by side in a row, New last; the row is as long as they are, shown from its end.
        Assert.Contains(Row + "AvatarThumbnail(Clone): active=True pos=(80, 0)", p.output);
        Assert.Contains(Row + "AvatarThumbnail(Clone)[1]: active=True pos=(250, 0)", p.output);
        Assert.Contains(Row + "New: active=True pos=(420, 0)", p.output);
        // The row starts at -300. Holding Prev for 0.2 seconds moves it to -256.67, and holding
        // Next brings it back to -300.
        Assert.Contains("Canvas/AvatarList/Scroll/Content: active=True pos=(-300, 0)", p.output);
        Assert.Contains("Canvas/AvatarList/Scroll/Content: active=True pos=(-256.67, 0)", p.output);
        // Searching only after the -256.67 line checks that Next returns the row to -300, not the
        // starting print.
        Assert.Contains("Canvas/AvatarList/Scroll/Content: active=True pos=(-300, 0)", p.output.Substring(p.output.IndexOf("(-256.67")));
        Assert.Contains(Row + "AvatarThumbnail(Clone)[1]: active=True", p.output);
        // Answering No keeps every file and both thumbnails.
        Assert.All(files, f => Assert.True(File.Exists(f)));
        p.Run("AvatarsAndLevelsList", "wait 0.2", "click " + Row + "AvatarThumbnail(Clone)/Delete", "click DeleteConfirm(Clone)/Yes", "wait 0.1",
            "print " + Row + "AvatarThumbnail(Clone)[1]", "click Canvas/Back", "wait 0.2");
        Assert.Contains("no object " + Row + "AvatarThumbnail(Clone)[1]", p.output);
        // Yes deletes exactly one of the two avatars.
        Assert.Single(files, File.Exists);
        Assert.EndsWith("scene PlayOrDesign\n", p.output);
        // Escape leaves for PlayOrDesign just as Back does.
        p.Run("AvatarsAndLevelsList", "wait 0.1", "key Escape");
        Assert.EndsWith("scene PlayOrDesign\n", p.output);
    }
}

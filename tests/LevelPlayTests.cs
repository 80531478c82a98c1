/*
 * Tests the level list and playing saved levels through PlayerRun, starting from levels that
 * LevelFiles writes into the run's data path. LevelPlayTests covers the list, refusals to play,
 * clipboard import and one throw traced in detail. LevelPlayEndTests throws turds with fixed pulls
 * into a toilet or onto the ground and checks the fills, splats, win and loss screens, the way
 * back to the creator and the camera limits. A throw taps the next turd so that it goes onto the
 * sling, waits, and then presses the flying turd, drags it by a screen offset and releases it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

/// <summary>The level list and playing a made level, through the player.</summary>
public class LevelPlayTests
{
    const string Row = "Canvas/Levels/Scroll/Content/";
    /// <summary>
    /// The turd on the sling, under the Desert's Objects.
    /// </summary>
    const string Flying = "LevelContainer/Desert(Clone)/Objects/Turd(Clone)";
    static readonly string[] Open = { "wait 0.3", "click " + Row + "LevelThumbnail(Clone)", "wait 0.1" };
    /// <summary>
    /// The 5 s wait covers the opening of a level: the black overlay is still shown at 0.3 s and is
    /// gone after 5 s.
    /// </summary>
    static readonly string[] Play = { "wait 0.3", "click " + Row + "LevelThumbnail(Clone)", "wait 0.1", "click Canvas/LevelPopup/Play", "wait 5" };

    /// <summary>A turn: the front turd onto the sling, then a full pull at the given screen direction.</summary>
    static string[] Throw(int dx, int dy, params string[] after) =>
        new[] { "click Turd(Clone)", "wait 1", "press " + Flying, "move " + dx + " " + dy, "release" }.Concat(after).ToArray();

    static string[] All(params IEnumerable<string>[] parts) => parts.SelectMany(p => p).ToArray();

    [Fact]
    public void TheListShowsLevelsOpensThePopupAndDeletesOnYes()
    {
        var p = new PlayerRun();
        // Two levels, each with one toilet at 45 and one turd.
        var files = new[] { "L1", "L2" }.Select(name => LevelFiles.Write(p.dataPath, name, new[] { 45f }, new[] { LevelFiles.Turd })).ToArray();
        var images = files.Select(f => Path.Combine(p.dataPath, "levels", "images", Path.GetFileName(f) + ".png")).ToArray();
        Directory.CreateDirectory(Path.GetDirectoryName(images[0]));
        // The same picture is copied in as each level's image, and it prints as 64x64.
        foreach (var image in images) File.WriteAllBytes(image, File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Resources/OldTurdData/images/normal.png")));
        p.Run("AvatarsAndLevelsList", All(Open, new[] { "print Canvas/LevelPopup/Name", "print Canvas/LevelPopup/Thumbnail", "print " + Row + "LevelThumbnail(Clone)/name",
            "print " + Row + "LevelThumbnail(Clone)/Image", "print " + Row + "LevelThumbnail(Clone)", "print " + Row + "LevelThumbnail(Clone)[1]", "print " + Row + "New",
            "click Canvas/LevelPopup/Close", "print Canvas/LevelPopup", "press Canvas/Levels/Prev", "wait 0.2",
            "release", "print Canvas/Levels/Scroll/Content", "click " + Row + "LevelThumbnail(Clone)/Delete", "click DeleteConfirm(Clone)/No", "wait 0.1",
            "print " + Row + "LevelThumbnail(Clone)[1]", "click " + Row + "LevelThumbnail(Clone)/Delete", "click DeleteConfirm(Clone)/Yes", "wait 0.1",
            "print " + Row + "LevelThumbnail(Clone)[1]", "click " + Row + "New", "wait 0.5", "print Canvas/Toast/Text" }));
        var name = p.Line(Row + "LevelThumbnail(Clone)/name");
        // The popup shows the same name text as the first thumbnail.
        Assert.Contains(name.Substring(name.IndexOf("text=")), p.Line("Canvas/LevelPopup/Name"));
        Assert.Contains("image=64x64", p.Line("Canvas/LevelPopup/Thumbnail"));
        Assert.Contains("image=64x64", p.Line(Row + "LevelThumbnail(Clone)/Image"));
        // Side by side in a row, New last.
        Assert.Contains(Row + "LevelThumbnail(Clone): active=True pos=(80, 0)", p.output);
        // Thumbnails are spaced 170 apart: 80, then 250, with New last at 420.
        Assert.Contains(Row + "LevelThumbnail(Clone)[1]: active=True pos=(250, 0)", p.output);
        Assert.Contains(Row + "New: active=True pos=(420, 0)", p.output);
        Assert.Contains("Canvas/LevelPopup: active=False", p.output);
        // Holding Prev for 0.2 s scrolls the content to x -256.67.
        Assert.Contains("Canvas/Levels/Scroll/Content: active=True pos=(-256.67, 0)", p.output);
        // Answering No keeps the second thumbnail, and Yes removes one level, so [1] then no
        // longer exists.
        Assert.Contains(Row + "LevelThumbnail(Clone)[1]: active=True", p.output);
        Assert.Contains("no object " + Row + "LevelThumbnail(Clone)[1]", p.output);
        // Exactly one level file and one image are left after the delete.
        Assert.Single(files, File.Exists);
        Assert.Single(images, File.Exists);
        Assert.Contains("scene LevelCreator", p.output);
        Assert.Contains("text=\"Start by selecting a background\"", p.output);
    }

    [Fact]
    public void PlayRefusesALevelWithoutAToiletOrATurdElsePadsTheTurdsAndPlays()
    {
        var p = new PlayerRun();
        LevelFiles.Write(p.dataPath, "L1", new float[0], new[] { LevelFiles.Turd });
        var noTurd = LevelFiles.Write(p.dataPath, "L2", new[] { 45f }, new string[0]);
        // Opens the i-th level's popup and presses Play, prints the refusal, dismisses it with a
        // tap elsewhere, checks that it is hidden and then closes the popup.
        string[] Refused(int i) => new[] { "click " + Row + "LevelThumbnail(Clone)[" + i + "]", "wait 0.1", "click Canvas/LevelPopup/Play", "wait 1",
            "print Canvas/LevelPopup/Message/Text", "print Canvas/LevelPopup/Message", "press 100 100", "release", "wait 0.1", "print Canvas/LevelPopup/Message",
            "click Canvas/LevelPopup/Close" };
        p.Run("AvatarsAndLevelsList", All(new[] { "wait 0.3" }, Refused(0), Refused(1)));
        // Two refusals in a row, each showing its own message until a tap.
        var texts = p.output.Split('\n').Where(l => l.StartsWith("Canvas/LevelPopup/Message/Text")).Select(l => l.Substring(l.IndexOf("text="))).OrderBy(t => t);
        Assert.Equal(new[] { "text=\"Add atleast one toilet to play this level.\"", "text=\"Add atleast one turd to play this level.\"" }, texts);
        Assert.Equal(2, p.output.Split("Canvas/LevelPopup/Message: active=True").Length - 1);
        Assert.Equal(2, p.output.Split("Canvas/LevelPopup/Message: active=False").Length - 1);
        // Removes the level with no turd and rewrites L1 with a toilet and two turds, so that only
        // a playable level is left.
        File.Delete(noTurd);
        var file = LevelFiles.Write(p.dataPath, "L1", new[] { 45f }, new[] { LevelFiles.Turd, LevelFiles.Speeder });
        p.Run("AvatarsAndLevelsList", All(Open, new[] { "click Canvas/LevelPopup/Play", "wait 0.5" }));
        Assert.EndsWith("scene LevelPreview\n", p.output);
        var json = File.ReadAllText(file);
        Assert.Contains("\"canPlayLevel\":true", json);
        // Two turds padded to six keep the first and repeat the last: normal once, then speeder
        // five times.
        Assert.Equal(5, json.Split("\"avatarName\":\"speeder\"").Length - 1);
    }

    [Fact]
    public void ImportPlaysALevelFromTheClipboardAndIgnoresOtherText()
    {
        var p = new PlayerRun();
        var level = Convert.ToBase64String(Encoding.UTF8.GetBytes(LevelFiles.Json("Shared", new[] { 45f }, Enumerable.Repeat(LevelFiles.Turd, 6).ToArray())));
        // Plain text on the clipboard gives a parse error; the marked level is played straight
        // away.
        p.Run("AvatarsAndLevelsList", "wait 0.3", "clipboard hello", "click Canvas/Import", "wait 0.5",
            "clipboard see ##ATLEVELSTART##" + level + "##ATLEVELEND## here", "click Canvas/Import", "wait 0.5", "print LevelContainer/Desert(Clone)/Objects/Toilet(Clone)",
            "print Turd(Clone)[5]");
        Assert.Contains("Cannot parse data\n", p.output);
        Assert.Contains("scene LevelPreview", p.output);
        Assert.Contains("LevelContainer/Desert(Clone)/Objects/Toilet(Clone): active=True pos=(45, -2)", p.output);
        Assert.Contains("Turd(Clone)[5]: active=True", p.output);
        // An imported level is played without being written to the levels folder.
        Assert.False(Directory.Exists(Path.Combine(p.dataPath, "levels")) && Directory.GetFiles(Path.Combine(p.dataPath, "levels")).Length > 0);
    }

    [Fact]
    public void AMadeLevelIsPlayedTurdByTurdWithItsPowersAndACameraThatFollows()
    {
        var p = new PlayerRun();
        LevelFiles.Write(p.dataPath, "L1", new[] { 45f }, new[] { LevelFiles.Speeder });
        // A speeder level is traced step by step: the opening, loading the sling, a tiny pull, a
        // full pull with its line and dots, then a tap in flight and a last tap on the thrown
        // turd.
        p.Run("AvatarsAndLevelsList", "wait 0.3", "click " + Row + "LevelThumbnail(Clone)", "wait 0.1", "click Canvas/LevelPopup/Play", "wait 0.3",
            "print CameraContainer", "print Canvas/BlackOverlay", "print ProjectileBaseUI/Base", "print Turd(Clone)[0]", "print Turd(Clone)[5]", "wait 4.7",
            "print Canvas/BlackOverlay", "print CameraContainer", "print ProjectileBaseUI/Base", "print Turd(Clone)[0]", "click Turd(Clone)", "wait 1",
            "print " + Flying, "print Turd(Clone)[0]", "press " + Flying, "move -5 5", "release", "print " + Flying,
            "press " + Flying, "move -260 -150", "print LevelContainer/Desert(Clone)/Slingshot/SlingBack", "print PoolDump/Dot(Clone)[9]", "release", "wait 0.5",
            "print " + Flying, "press 640 650", "release", "print " + Flying, "print CameraContainer", "press " + Flying, "release");
        // The camera opens over the toilet at x 45 before moving to the start.
        Assert.Contains("CameraContainer: active=True pos=(45, 0, -8.5)", p.output);
        Assert.Contains("Canvas/BlackOverlay: active=True", p.output);
        Assert.Contains("ProjectileBaseUI/Base: active=False", p.output);
        Assert.Contains("Turd(Clone)[0]: active=True pos=(-4, -2.9)", p.output);
        // Waiting turds line up to the left of the sling: [0] at x -4 and [5] at x -8.5.
        Assert.Contains("Turd(Clone)[5]: active=True pos=(-8.5, -2.9)", p.output);
        Assert.Contains("Canvas/BlackOverlay: active=False", p.output);
        Assert.Contains("ProjectileBaseUI/Base: active=True", p.output);
        Assert.Contains("Turd(Clone)[0]: active=True pos=(-4, -2.54)", p.output);
        // The turd on the sling is printed at (0, 0.06) twice, before and after the 5 px pull, so
        // a pull that small does not launch it.
        Assert.Equal(2, p.output.Split(Flying + ": active=True pos=(0, 0.06)").Length - 1);
        // While the turd is pulled, the sling's back band is drawn as a line starting at 0.30.
        Assert.Contains("line=(0.30, 0.00, 0.00)->", p.output);
        // The full pull shows aiming dots, of which at least ten exist.
        Assert.Contains("PoolDump/Dot(Clone)[9]: active=True", p.output);
        // Only a moving turd prints a velocity; the last two prints are from just after the launch
        // and just after the tap in flight.
        var speeds = p.output.Split('\n').Where(l => l.StartsWith(Flying) && l.Contains("v=(")).Select(l => l.Substring(l.IndexOf("v=("))).ToArray();
        Assert.Equal("v=(21.4, 6) tag=Projectile", speeds[speeds.Length - 2]);
        // The tap in flight raises the speed from (21.4, 6) to (40.6, 11.2), keeping roughly the
        // same direction.
        Assert.Equal("v=(40.6, 11.2) tag=Projectile", speeds[speeds.Length - 1]);
        // The last camera print is not at x 0, so the camera follows the turd.
        Assert.DoesNotContain("CameraContainer: active=True pos=(0,", p.output.Substring(p.output.LastIndexOf("CameraContainer")));
        // A tap on the thrown turd does nothing more.
        Assert.DoesNotContain("Exception", p.output);
    }
}

public class LevelPlayEndTests
{
    const string Row = "Canvas/Levels/Scroll/Content/";
    const string Flying = "LevelContainer/Desert(Clone)/Objects/Turd(Clone)";

    /// <summary>
    /// Presses and drags the turd on the sling, then waits for the given time before the after
    /// commands run.
    /// </summary>
    static string[] Throw(int dx, int dy, float wait, params string[] after) =>
        new[] { "click Turd(Clone)", "wait 1", "press " + Flying, "move " + dx + " " + dy, "release", "wait " + wait }.Concat(after).ToArray();
    static readonly string[] Play = { "wait 0.3", "click " + Row + "LevelThumbnail(Clone)", "wait 0.1", "click Canvas/LevelPopup/Play", "wait 5" };
    /// <summary>
    /// A pull of (-260, -150) lands in the toilet at x 45, and (-282, -103) lands short on the
    /// ground; both wait 3.5 s for the turd to land.
    /// </summary>
    static string[] IntoToilet(params string[] after) => Throw(-260, -150, 3.5f, after);
    static string[] OntoGround(params string[] after) => Throw(-282, -103, 3.5f, after);

    [Fact]
    public void TurdsFillAndCloseAToiletSplatOnItAndTheGroundAndLeaveBeyondTheRightBound()
    {
        var p = new PlayerRun();
        // Three toilets and five turds padded to six give room for 2 in each toilet, so one drop
        // fills 0.5.
        LevelFiles.Write(p.dataPath, "L1", new[] { 45f, 52f, 58f }, new[] { LevelFiles.Turd, LevelFiles.Turd, LevelFiles.Turd, LevelFiles.Turd, LevelFiles.Speeder });
        const string toilet = "LevelContainer/Desert(Clone)/Objects/Toilet(Clone)";
        p.Run("AvatarsAndLevelsList", Play.Concat(IntoToilet("print Canvas/ToiletFillList/ClosetUI(Clone)/Fill"))
            .Concat(IntoToilet("print Canvas/ToiletFillList/ClosetUI(Clone)/Fill", "print ClosetFillFX(Clone)")).Concat(IntoToilet("print " + toilet + "/Splatter(Clone)"))
            .Concat(OntoGround("print LevelContainer/Desert(Clone)/Ground/GroundSplatter(Clone)"))
            .Concat(Throw(-260, -150, 0.5f, "press 640 650", "release", "wait 3.5", "print " + Flying)).ToArray());
        // After the first drop the fill is half, and after the second it is full, which also plays
        // the fill effect.
        Assert.Contains("Canvas/ToiletFillList/ClosetUI(Clone)/Fill: active=True pos=(0, 0) fill=0.5", p.output);
        Assert.Contains("Canvas/ToiletFillList/ClosetUI(Clone)/Fill: active=True pos=(0, 0) fill=1", p.output);
        Assert.Contains("ClosetFillFX(Clone): active=True", p.output);
        // The third throw into the now full toilet splats on it.
        Assert.Contains(toilet + "/Splatter(Clone): active=True", p.output);
        Assert.Contains("LevelContainer/Desert(Clone)/Ground/GroundSplatter(Clone): active=True", p.output);
        // The boosted turd is removed, and the run ends with its missing-object line.
        Assert.EndsWith("no object " + Flying + "\n", p.output);
    }

    [Fact]
    public void AShareAboveThreeTenthsWinsWithStarsAndScoreElseTheLevelIsFailed()
    {
        var p = new PlayerRun();
        LevelFiles.Write(p.dataPath, "L1", new[] { 45f }, new[] { LevelFiles.Turd });
        var ground = Enumerable.Range(0, 4).SelectMany(i => OntoGround());
        // One turd padded to six: two into the toilet make 2/6, which is above 0.3, and the other
        // four go onto the ground.
        p.Run("AvatarsAndLevelsList", Play.Concat(IntoToilet()).Concat(IntoToilet()).Concat(ground)
            .Concat(new[] { "wait 1.2", "print Canvas/Star1", "print Canvas/Star2", "wait 3", "print Canvas/Score", "click Canvas/Restart", "wait 0.5" }).ToArray());
        Assert.Contains("LEVEL WON\nscene EditorLevelComplete", p.output);
        // A share of 2/6 earns the first star only; the second is drawn but disabled.
        Assert.Contains("Canvas/Star1: active=True pos=(-150, 60) fill=1 color=RGBA(1.000, 1.000, 1.000, 1.000) image=120x120\n", p.output);
        Assert.Contains("Canvas/Star2: active=True pos=(0, 60) enabled=False", p.output);
        Assert.Matches("Canvas/Score: active=True pos=\\(0, -60\\) text=\"SCORE: [1-5][0-9][0-9]\"", p.output);
        // Restart plays the level again in LevelPreview.
        Assert.EndsWith("scene LevelPreview\n", p.output);

        var loss = new PlayerRun();
        LevelFiles.Write(loss.dataPath, "L1", new[] { 45f }, new[] { LevelFiles.Turd });
        // Only one of six reaches the toilet, 1/6, which is below 0.3, so the level is lost; Back
        // returns to the list.
        loss.Run("AvatarsAndLevelsList", Play.Concat(IntoToilet()).Concat(Enumerable.Range(0, 5).SelectMany(i => OntoGround()))
            .Concat(new[] { "wait 1", "print Canvas/Message", "click Canvas/Back", "wait 0.5" }).ToArray());
        Assert.Contains("GAMEOVER\nscene EditorLevelFailed", loss.output);
        Assert.EndsWith("scene AvatarsAndLevelsList\n", loss.output);
    }

    [Fact]
    public void FromTheCreatorTheEndIsAToastAndBackReturnsToTheLevelInTheCreator()
    {
        var p = new PlayerRun();
        LevelFiles.Write(p.dataPath, "L1", new[] { 45f }, Enumerable.Repeat(LevelFiles.Turd, 6).ToArray());
        var turns = Enumerable.Range(0, 6).SelectMany(i => OntoGround());
        // The level is opened through Edit and then Preview, so play starts from the creator; all
        // six turns land on the ground.
        p.Run("AvatarsAndLevelsList", new[] { "wait 0.3", "click " + Row + "LevelThumbnail(Clone)", "wait 0.1", "click Canvas/LevelPopup/Edit", "wait 0.5",
            "click Canvas/Preview", "wait 5" }.Concat(turns).Concat(new[] { "wait 1", "print Canvas/Toast/Text", "click Canvas/Back", "wait 0.5",
            "print LevelContainer/Desert(Clone)/Objects/Toilet(Clone)" }).ToArray());
        var scenes = string.Join(",", p.output.Split('\n').Where(l => l.StartsWith("scene ")));
        // Back after the end returns to the creator and not to the list.
        Assert.Equal("scene AvatarsAndLevelsList,scene LevelCreator,scene LevelPreview,scene LevelCreator", scenes);
        Assert.Contains("Canvas/Toast/Text: active=True pos=(0, 0) text=\"Go back to continue editing or to save your level\"", p.output);
        // The toilet from the saved level is still in place in the creator.
        Assert.Contains("LevelContainer/Desert(Clone)/Objects/Toilet(Clone): active=True pos=(45, -2)", p.output);
    }

    [Fact]
    public void TheCameraZoomsAndPansByButtonsDragAndPinchInsideItsBounds()
    {
        var p = new PlayerRun();
        LevelFiles.Write(p.dataPath, "L1", new[] { 45f }, new[] { LevelFiles.Turd });
        // After Play the commands zoom out, pan right by button, drag, pinch, and then pan right
        // for 8 s to reach the bound.
        p.Run("AvatarsAndLevelsList", Play.Concat(new[] { "print CameraContainer", "press Canvas/WebGLUI/ZoomOut", "wait 1", "release", "print CameraContainer",
            "press Canvas/WebGLUI/PanRight", "wait 1", "release", "print CameraContainer", "press 640 360", "move 300 0", "release", "print CameraContainer",
            "pinch 400", "print CameraContainer", "press Canvas/WebGLUI/PanRight", "wait 8", "release", "print CameraContainer" }).ToArray());
        var camera = p.output.Split('\n').Where(l => l.StartsWith("CameraContainer")).ToArray();
        Assert.Equal(6, camera.Length);
        // The camera starts at x 2.67 and z -7.65; zooming out moves it to z -10.
        Assert.EndsWith("pos=(2.67, 0, -7.65)", camera[0]);
        Assert.EndsWith("pos=(2.67, 0, -10)", camera[1]);
        // Holding PanRight for 1 s moves it to x 12.84, and a 300 px drag moves it back by 9, to
        // 3.84.
        Assert.EndsWith("pos=(12.84, 0, -10)", camera[2]);
        Assert.EndsWith("pos=(3.84, 0, -10)", camera[3]);
        // A pinch of 400 zooms in to z -7.
        Assert.EndsWith("pos=(3.84, 0, -7)", camera[4]);
        // A long pan stops at x 45, the toilet's x, which is the right bound.
        Assert.EndsWith("pos=(45, 0, -7)", camera[5]);
    }
}

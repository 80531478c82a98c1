/*
 * Plays campaign levels through PlayerRun with scripted waits, presses, moves and prints, and
 * checks printed positions, sprites, velocities and scene changes. Throws are built from shared
 * sequences joined by Then or Concat, and the timings between throws decide whether each
 * projectile has landed before the next button click. One test runs a second scene on the same
 * PlayerRun to see what a win saved.
 */
using System.Linq;
using Xunit;

/// <summary>The campaign level jobs, through the player.</summary>
public class CampaignTests
{
    const string Button = "Canvas/ProjectileListUI/NormalButton(Clone)";

    /// <summary>The first turn of level1_1 up to the projectile resting on the catapult, tutorial closed.</summary>
    static readonly string[] FirstTurn = { "wait 2.2", "click " + Button, "wait 0.3", "click Canvas/TutorialUI/Close", "wait 2" };

    /// <summary>
    /// Copies start, then more, into one new array.
    /// </summary>
    static string[] Then(string[] start, params string[] more)
    {
        var all = new string[start.Length + more.Length];
        start.CopyTo(all, 0);
        more.CopyTo(all, start.Length);
        return all;
    }

    /// <summary>A pull at 18 degrees, stretched to the full band, lands in the first closet.</summary>
    static readonly string[] IntoCloset = { "press Normal(Clone)", "move -285 -93", "release" };
    /// <summary>A full pull at 30 degrees lands on the ground beyond the closet.</summary>
    static readonly string[] OntoGround = { "press Normal(Clone)", "move -260 -150", "release" };
    /// <summary>A full pull at 45 degrees flies past the ground's end and out of the bounds.</summary>
    static readonly string[] OutOfBounds = { "press Normal(Clone)", "move -200 -200", "release" };

    [Fact]
    public void ATurnBringsTheProjectileToTheCatapultAndAPullThrowsIt()
    {
        var p = new PlayerRun();
        // The button is printed at 0.9 seconds and again at 2.2 seconds to catch it sliding in.
        p.Run("level1_1", "wait 0.9", "print " + Button, "wait 1.3", "print " + Button, "click " + Button, "print Normal(Clone)",
            "wait 0.3", "click Canvas/TutorialUI/Close", "wait 2", "print Normal(Clone)",
            "press Normal(Clone)", "move -10 -5", "release", "print Normal(Clone)",
            "press Normal(Clone)", "move -285 -93", "print Catapult/CatapultFront", "print PoolDump/Dot(Clone)[9]", "release", "print Normal(Clone)");
        Assert.Contains(Button + ": active=True pos=(-130, 0)", p.output);
        Assert.Contains(Button + ": active=True pos=(0, 0)", p.output);
        // The projectile appears here before moving to the catapult.
        Assert.Contains("Normal(Clone): active=True pos=(-1.66, -5.59, -1) sprite=NormalIdle", p.output);
        // The resting print appears twice: once on arrival and once after the ten-pixel pull,
        // which throws nothing.
        Assert.Equal(2, p.output.Split("Normal(Clone): active=True pos=(0, 0, -1) sprite=NormalIdle v=(0, 0)\n").Length - 1);
        // A move of -285, -93 leaves the projectile at a hundredth of that in units: (-2.85,
        // -0.93).
        Assert.Contains("line=(-0.40, 0.30, -1.00)->(-2.85, -0.93, -1.10)", p.output);
        Assert.Contains("PoolDump/Dot(Clone)[9]: active=True pos=(18.54, 1.14, -5) sprite=Dot\n", p.output);
        // The launch velocity (21.4, 7) has a slope of about 0.327, matching the 18-degree pull.
        Assert.Contains("Normal(Clone): active=True pos=(-2.85, -0.93, -1) sprite=NormalThrow v=(21.4, 7) particles tag=Projectile", p.output);
        // A shot into the ground that ends at once keeps its dots until the next throw.
        var shortShot = new PlayerRun();
        // A pull up and to the right drives the shot into the ground.
        shortShot.Run("level1_1", Then(FirstTurn, "press Normal(Clone)", "move -150 150", "release", "wait 1", "print PreviousTrajectoryManager/Dot(Clone)[0]"));
        Assert.Contains("PreviousTrajectoryManager/Dot(Clone)[0]: active=True", shortShot.output);
    }

    [Fact]
    public void AProjectileInTheClosetScoresFillsAndClosesItThenTheNextTurnBegins()
    {
        var p = new PlayerRun();
        // The second throw goes into the same closet after it has closed. It splatters in the pit,
        // which the rule test shows turns solid when full.
        p.Run("level1_1", Then(FirstTurn, Then(IntoCloset, "wait 0.5", "print CameraContainer", "print PreviousTrajectoryManager/Dot(Clone)[0]",
            "wait 1.5", "print Canvas/ClosetFillListUI/ClosetUI(Clone)/Fill", "print ClosetFillFX(Clone)", "wait 2", "print " + Button,
            "click " + Button, "wait 2.5")).Concat(Then(IntoCloset, "wait 3", "print Closet/Pit/Splatter(Clone)")).ToArray());
        Assert.Contains("CameraContainer: active=True pos=(7.52, 5.1, -24.94)", p.output);
        Assert.Contains("PreviousTrajectoryManager/Dot(Clone)[0]: active=True", p.output);
        // A fill of 1 means this closet has closed.
        Assert.Contains("ClosetUI(Clone)/Fill: active=True pos=(0, 0) fill=1", p.output);
        Assert.Contains("ClosetFillFX(Clone): active=True", p.output);
        Assert.Contains(Button + ": active=True pos=(0, 0)", p.output);
        Assert.Contains("Closet/Pit/Splatter(Clone): active=True", p.output);
        var obstacle = new PlayerRun();
        // On level1_4 the shot hits a camel instead. The splatter is parented to the camel, and
        // the projectile is removed.
        obstacle.Run("level1_4", "wait 2.2", "click Canvas/ProjectileListUI/NormalButton(Clone)", "wait 2.5", "press Normal(Clone)", "move -300 -26",
            "release", "wait 1.5", "print Camel(Clone)/Splatter(Clone)", "print Normal(Clone)");
        Assert.Contains("Camel(Clone)/Splatter(Clone): active=True", obstacle.output);
        Assert.Contains("no object Normal(Clone)", obstacle.output);
    }

    [Fact]
    public void PowersFireOnATapInFlight()
    {
        var drop = new PlayerRun();
        // Pressing 640, 600 while the projectile is in the air fires its power. The dropper then
        // falls straight down.
        drop.Run("level1_2", "wait 2.2", "click Canvas/ProjectileListUI/DropperButton(Clone)", "wait 2.5", "press Dropper(Clone)", "move -200 -200",
            "release", "wait 0.8", "press 640 600", "release", "print Dropper(Clone)", "wait 0.3", "print DropFX(Clone)", "wait 4",
            "click Canvas/ProjectileListUI/SplitterButton(Clone)", "wait 2.5", "press Splitter(Clone)", "move -200 -200", "release", "wait 0.8",
            "press 640 600", "release", "print SplitterChild0", "print SplitterChild2");
        Assert.Contains("Dropper(Clone): active=True pos=(10.92, 7.24, -1) sprite=DropperPower v=(0, -15.2)", drop.output);
        Assert.Contains("DropFX(Clone): active=True", drop.output);
        // Splitter children share x speed 15.9 and are 10 apart in y speed: 2.9 and 12.9 for
        // children 0 and 2.
        Assert.Contains("SplitterChild0: active=True pos=(10.92, 7.45, -1) sprite=SplitterChild v=(15.9, 2.9) tag=Projectile", drop.output);
        Assert.Contains("SplitterChild2: active=True pos=(10.92, 7.65, -1) sprite=SplitterChild v=(15.9, 12.9) tag=Projectile", drop.output);
        var speed = new PlayerRun();
        speed.Run("level1_5", "wait 2.2", "click Canvas/ProjectileListUI/SpeederButton(Clone)", "wait 2.5", "press Speeder(Clone)", "move -200 -200",
            "release", "wait 0.5", "print Speeder(Clone)", "press 640 600", "release", "print Speeder(Clone)");
        Assert.Contains("sprite=SpeederThrow v=(15.9, 11)", speed.output);
        // The speeder's power raises its velocity from (15.9, 11) to (16.7, 11.2).
        Assert.Contains("sprite=SpeederPower v=(16.7, 11.2)", speed.output);
    }

    [Fact]
    public void UsingUpTheProjectilesWinsAtTheFirstStarMarkerElseFails()
    {
        var win = new PlayerRun();
        // One closet hit and two ground hits use up the projectiles. That run wins, while the loss
        // run below, with no closet hit, fails.
        win.Run("level1_1", Then(FirstTurn, Then(IntoCloset, "wait 4", "click " + Button, "wait 2.5"))
            .Concat(Then(OntoGround, "wait 6", "click " + Button, "wait 2.5")).Concat(Then(OntoGround, "wait 10", "print Canvas/Box/Score")).ToArray());
        Assert.Contains("scene LevelUp", win.output);
        Assert.Matches("Canvas/Box/Score: active=True pos=\\(0, 100\\) text=\"[1-9][0-9]+\"", win.output);
        // This runs a second scene on the same PlayerRun to read the stars the win saved.
        win.Run("LevelMap", "wait 0.1", "print Map/Level1/Star1", "print Map/Level1/Star2");
        Assert.Contains("Map/Level1/Star1: active=True", win.output);
        Assert.Contains("Map/Level1/Star2: active=False", win.output);

        var loss = new PlayerRun();
        loss.Run("level1_1", Then(FirstTurn, Then(OntoGround, "wait 3.5", "print Ground/GroundSplatter(Clone)", "wait 2.5", "click " + Button, "wait 2.5"))
            .Concat(Then(OutOfBounds, "wait 3.3", "print Normal(Clone)", "wait 1", "print Normal(Clone)", "wait 2", "click " + Button, "wait 2.5"))
            .Concat(Then(OntoGround, "wait 7")).ToArray());
        Assert.Contains("Ground/GroundSplatter(Clone): active=True", loss.output);
        // A 45-degree pull carries the projectile past x 50. One second later it is gone, as the
        // failed print shows.
        Assert.Contains("Normal(Clone): active=True pos=(50.38, -3.36, -1)", loss.output);
        Assert.Contains("command failed: print Normal(Clone): no object Normal(Clone)", loss.output);
        Assert.Contains("scene LevelFailed", loss.output);
        Assert.DoesNotContain("scene LevelUp", loss.output);

        var cheat = new PlayerRun();
        // The cheat button wins level2_3 without throwing.
        cheat.Run("level2_3", "wait 1.5", "click Canvas/CheatAndWinButton", "wait 1.2");
        Assert.EndsWith("scene LevelUp\n", cheat.output);
    }

    [Fact]
    public void TheExitPromptPausesAndLeavesForTheMap()
    {
        const string dropper = "Canvas/ProjectileListUI/DropperButton(Clone)";
        var p = new PlayerRun();
        // The dropper button is printed two seconds into the prompt, then two seconds after No.
        p.Run("level1_2", "wait 0.5", "key Escape", "print Canvas/ExitPrompt", "wait 2", "print " + dropper, "click Canvas/ExitPrompt/No",
            "wait 2", "print " + dropper, "click Canvas/ExitButton", "click Canvas/ExitPrompt/Yes", "wait 0.1", "print Map/Icon");
        Assert.Contains("Canvas/ExitPrompt: active=True", p.output);
        // The button still at -130 after the wait shows the prompt paused the level. The reading
        // of 0 comes after No resumes it.
        Assert.Contains(dropper + ": active=True pos=(-130, 0)", p.output);
        Assert.Contains(dropper + ": active=True pos=(0, 0)", p.output);
        Assert.Contains("scene LevelMap", p.output);
        Assert.Contains("Map/Icon: active=True pos=(-6, 2.1)", p.output);
    }

    [Fact]
    public void TheTutorialAndTheHelpPauseUntilClosed()
    {
        var p = new PlayerRun();
        // The help panel is opened before the first button appears, and the tutorial appears after
        // the first button click.
        p.Run("level1_1", "wait 0.5", "click HelpButton", "print Canvas/HelpPanel", "wait 2", "print " + Button, "click Canvas/HelpPanel/Close",
            "print Canvas/HelpPanel", "wait 1.7", "click " + Button, "wait 0.3", "print Canvas/TutorialUI", "wait 2", "print Normal(Clone)",
            "click Canvas/TutorialUI/Close", "wait 1.5", "print Normal(Clone)");
        Assert.Contains("Canvas/HelpPanel: active=True", p.output);
        Assert.Contains(Button + ": active=True pos=(-130, 0)", p.output);
        Assert.Contains("Canvas/HelpPanel: active=False", p.output);
        Assert.Contains("Canvas/TutorialUI: active=True pos=(0, 0) fill=1 color=RGBA(1.000, 1.000, 1.000, 1.000) image=1280x720\n", p.output);
        // The projectile stays at its start point while the tutorial is open and reaches the
        // catapult only after Close.
        Assert.Matches("Normal\\(Clone\\): active=True pos=\\(-1\\.[0-9]+, -5\\.[0-9]+, -1\\)[^\n]*\nNormal\\(Clone\\): active=True pos=\\(0, 0, -1\\)", p.output);
    }

    [Fact]
    public void TheCameraZoomsAndPansByButtonsDragAndPinchInsideItsLimits()
    {
        var p = new PlayerRun();
        // Each print follows one input: zoom button, pan button, drag, then two pinches.
        p.Run("level1_4", "wait 3", "press Canvas/WebGLUI/ZoomIn", "wait 0.5", "release", "print CameraContainer",
            "press Canvas/WebGLUI/PanLeft", "wait 0.3", "release", "print CameraContainer",
            "press 640 360", "move -200 0", "print CameraContainer", "release", "pinch -150", "print CameraContainer",
            "pinch 300", "print CameraContainer");
        Assert.Contains("CameraContainer: active=True pos=(5.37, -1, -15.31)", p.output);
        // Holding PanLeft for 0.3 seconds moves the container 5.16 units left.
        Assert.Contains("CameraContainer: active=True pos=(0.21, -1, -15.31)", p.output);
        // Dragging 200 pixels left moves the container 20 units right, the opposite way to the
        // drag.
        Assert.Contains("CameraContainer: active=True pos=(20.21, -1, -15.31)", p.output);
        Assert.Contains("CameraContainer: active=True pos=(20.21, 8.3, -30)", p.output);
        Assert.Contains("CameraContainer: active=True pos=(20.21, -1.2, -15)", p.output);
    }
}

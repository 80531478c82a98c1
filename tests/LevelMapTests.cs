/*
 * Runs the level map and the theme level scenes in a PlayerRun and checks the printed lines for
 * map buttons, locks, stars, dragging, loading through the loading view, Menu unlock and reset,
 * and the win and fail screens. Several Run calls often share one PlayerRun, so a later run sees
 * what an earlier one saved: the map after a win shows the unlocked level, and it shows the
 * results of unlock and reset.
 */
using Xunit;

/// <summary>The level map, level loading, unlock and reset, and the LevelUp and LevelFailed jobs, through the player.</summary>
public class LevelMapTests
{
    [Fact]
    public void TheMapShowsNumbersLocksAndAfterAWinStarsAndTheNewlyOpenedLevel()
    {
        var p = new PlayerRun();
        // In a fresh run only level 1 is open; Escape on the map goes to the Menu.
        p.Run("LevelMap", "wait 0.1", "print Map/Level1", "print Map/Level2", "print Map/Level12/Canvas/Text", "print Map/Icon", "key Escape");
        Assert.Contains("Map/Level1: active=True pos=(-10, -1.5) sprite=Unlocked", p.output);
        Assert.Contains("Map/Level2: active=True pos=(-6, 1.5) sprite=Locked", p.output);
        Assert.Contains("Map/Level12/Canvas/Text: active=True pos=(0, 0) text=\"12\"", p.output);
        Assert.Contains("Map/Icon: active=True pos=(-10, 0)", p.output);
        Assert.Contains("scene Menu", p.output);
        // The cheat button wins level 1; the 5.5 s wait lets the win screen finish before its map
        // button is clicked.
        p.Run("level1_1", "wait 1.5", "click Canvas/CheatAndWinButton", "wait 5.5", "click Canvas/Box/LevelMapButton", "wait 0.1",
            "print Map/Level2", "print Map/Glow", "print Map/Level1/Star3", "print Map/Icon", "print Map");
        Assert.Contains("Map/Level2: active=True pos=(-6, 1.5) sprite=Unlocked", p.output);
        // The glow sits on level 2, the level just opened, at that level's position.
        Assert.Contains("Map/Glow: active=True pos=(-6, 1.5)", p.output);
        Assert.Contains("Map/Level1/Star3: active=True", p.output);
        Assert.Contains("Map/Icon: active=True pos=(-10, -0.9)", p.output);
        Assert.Contains("Map: active=True pos=(8, 0)", p.output);
        // The glow is still on level 2 on a later visit to the map.
        p.Run("LevelMap", "wait 0.1", "print Map/Glow");
        Assert.Contains("Map/Glow: active=True pos=(-6, 1.5)", p.output);
    }

    [Fact]
    public void ADragMovesTheMapWithMomentumInsideItsLimitsAndIsNoTap()
    {
        var p = new PlayerRun();
        // The map is dragged 300 px to the left while held, released and left to coast, and then
        // dragged 5000 px to the right.
        p.Run("LevelMap", "wait 0.1", "press Map/Level1", "move -300 0", "print Map", "release", "wait 1", "print Map",
            "press 640 360", "move 5000 0", "release", "wait 0.5", "print Map");
        // While the press is held, the map follows the drag to x -3; after release, momentum
        // carries it to -16.75.
        Assert.Contains("Map: active=True pos=(-3, 0)", p.output);
        Assert.Contains("Map: active=True pos=(-16.75, 0)", p.output);
        // A 5000 px drag stops at 16.3, the map's limit.
        Assert.Contains("Map: active=True pos=(16.3, 0)", p.output);
        // No Loading line appears, so the drag that began on Level1 was not taken as a tap.
        Assert.DoesNotContain("Loading", p.output);
        // A drag that ends over an open level opens nothing; the next tap does.
        p.Run("LevelMap", "wait 0.1", "press Map/Level1", "move 300 0", "move -300 0", "wait 0.2", "release", "wait 2", "print Map",
            "press Map/Level1", "release", "wait 2");
        // The two moves cancel out, so the map is at 0 again; only the plain tap that follows
        // loads level 1.
        Assert.EndsWith("scene LevelMap\nMap: active=True pos=(0, 0)\nLoading theme 1, level 1\n", p.output);
    }

    [Fact]
    public void ATapOnAnOpenLevelLoadsItThroughTheSplashAndBar()
    {
        var p = new PlayerRun();
        // Level5 is locked, so clicking it leaves the loading view hidden; clicking Level1 moves
        // the icon and then shows the loading view with its toilets, turds and bar.
        p.Run("LevelMap", "wait 0.1", "click Map/Level5", "wait 1.5", "print Canvas/LoadingView", "click Map/Level1", "wait 0.5", "print Map/Icon",
            "wait 0.7", "print Canvas/LoadingView/Toilets/Toilet[1]", "print Canvas/LoadingView/Turds/Turd(Clone)[0]", "print Canvas/LoadingView/Turds/Turd(Clone)[1]",
            "print Canvas/LoadingView/Turds/Turd(Clone)[2]", "print Canvas/MenuButton",
            "print Canvas/LoadingView/LoadingBar", "wait 4");
        Assert.Contains("Canvas/LoadingView: active=False", p.output);
        // The icon is caught mid-move, with a y between -1.0 and -1.4x.
        Assert.Matches("Map/Icon: active=True pos=\\(-10, -1\\.[0-4]", p.output);
        Assert.Contains("Loading theme 1, level 1", p.output);
        Assert.Contains("Canvas/LoadingView/Toilets/Toilet[1]: active=False", p.output);
        // The loading view's turds are spaced 90 apart: -260, -170, -80.
        Assert.Contains("Canvas/LoadingView/Turds/Turd(Clone)[0]: active=True pos=(-260, 0)", p.output);
        Assert.Contains("Canvas/LoadingView/Turds/Turd(Clone)[1]: active=True pos=(-170, 0)", p.output);
        Assert.Contains("Canvas/LoadingView/Turds/Turd(Clone)[2]: active=True pos=(-80, 0)", p.output);
        Assert.Contains("Canvas/MenuButton: active=False", p.output);
        Assert.Matches("LoadingBar: active=True pos=\\(0, -200\\) fill=0\\.", p.output);
        // The run ends in the level's scene, followed by a line that logs the level number.
        Assert.EndsWith("scene level1_1\nFabric analytics level start = 1\n", p.output);
    }

    [Fact]
    public void UnlockOpensEveryLevelWithThreeStarsAndResetClearsThem()
    {
        var p = new PlayerRun();
        p.Run("Menu", "click Canvas/UnlockButton");
        p.Run("LevelMap", "wait 0.1", "print Map/Level30", "print Map/Level30/Star3", "print Map/Icon");
        // Unlock opens every level up to Level30, at x 106, with all three stars.
        Assert.Contains("Map/Level30: active=True pos=(106, 1.5) sprite=Unlocked", p.output);
        Assert.Contains("Map/Level30/Star3: active=True", p.output);
        p.Run("Menu", "click Canvas/ResetButton");
        p.Run("LevelMap", "wait 0.1", "print Map/Level30", "print Map/Level1/Star1");
        // Reset locks the levels again and clears the stars of level 1.
        Assert.Contains("Map/Level30: active=True pos=(106, 1.5) sprite=Locked", p.output);
        Assert.Contains("Map/Level1/Star1: active=False", p.output);
    }

    [Fact]
    public void LevelUpCountsTheScoreShowsStarsAndGoesOn()
    {
        var p = new PlayerRun();
        // Prints are taken at points after the cheat win, as the result box, the stars and the
        // counted score appear over time.
        p.Run("level1_2", "wait 1.5", "click Canvas/CheatAndWinButton", "wait 1.2", "print Canvas/Box", "print Canvas/Box/NextButton",
            "wait 2.4", "print Canvas/Box/Star2", "print Canvas/Box/Star3", "wait 1.6", "print Canvas/Box/Score", "print Canvas/Box/Star3",
            "click Canvas/Box/NextButton", "print Canvas/LoadingView", "wait 3");
        Assert.Contains("Canvas/Box: active=True pos=(0, -4.58)", p.output);
        // The Next button is still hidden 1.2 s after the win.
        Assert.Contains("Canvas/Box/NextButton: active=False", p.output);
        Assert.Contains("Canvas/Box/Star2: active=True", p.output);
        Assert.Contains("Canvas/Box/Star3: active=False", p.output);
        // The score counts up to a value from 600 to 699.
        Assert.Matches("Canvas/Box/Score: active=True pos=\\(0, 100\\) text=\"6[0-9][0-9]\"", p.output);
        Assert.Contains("Canvas/Box/Star3: active=True", p.output);
        Assert.Contains("Canvas/LoadingView: active=True", p.output);
        // Next loads level 3 of theme 1 through the loading view.
        Assert.Contains("Loading theme 1, level 3\n", p.output);
        Assert.EndsWith("scene level1_3\nFabric analytics level start = 3\n", p.output);
        p.Run("level3_10", "wait 1.5", "click Canvas/CheatAndWinButton", "wait 5.5", "print Canvas/Box/NextButton", "click Canvas/Box/MenuButton");
        // After a win on level3_10 no Next button is shown, and the Menu button goes to the Menu.
        Assert.Contains("Canvas/Box/NextButton: active=False", p.output);
        Assert.Contains("scene Menu\n", p.output);
        p.Run("level3_9", "wait 1.5", "click Canvas/CheatAndWinButton", "wait 5.5", "key Escape");
        Assert.Contains("scene Menu\n", p.output);
        // Escape waits, as the buttons do, until the result is saved.
        var early = new PlayerRun();
        // The first Escape comes 2.7 s after the win; the second, 2.5 s later, is the one that
        // reaches the Menu.
        early.Run("level1_2", "wait 1.5", "click Canvas/CheatAndWinButton", "wait 2.7", "key Escape", "wait 2.5", "key Escape");
        Assert.Contains("scene Menu\n", early.output);
        early.Run("LevelMap", "wait 0.1", "print Map/Level2/Star1");
        // The star of level 2 is shown on the map, so the win was saved even though Escape was
        // pressed early.
        Assert.Contains("Map/Level2/Star1: active=True", early.output);
    }

    [Fact]
    public void LevelFailedShowsAMessageInCapitalsAndRetriesTheLevel()
    {
        const string button = "Canvas/ProjectileListUI/NormalButton(Clone)";
        string[] outOfBounds = { "wait 2.5", "press Normal(Clone)", "move -200 -200", "release", "wait 6" };
        // The first turd comes in from its button; the tutorial is closed, and then the turd is
        // pulled down and to the left so that it flies out of bounds.
        var commands = new System.Collections.Generic.List<string> { "wait 2.2", "click " + button, "wait 0.3", "click Canvas/TutorialUI/Close", "wait 2",
            "press Normal(Clone)", "move -200 -200", "release", "wait 6" };
        // Two more turns of the same out-of-bounds throw make three misses in total.
        for (int i = 0; i < 2; i++) { commands.Add("click " + button); commands.AddRange(outOfBounds); }
        commands.AddRange(new[] { "print Canvas/Box/Message", "click Canvas/Box/RetryButton", "print Canvas/LoadingView", "wait 3" });
        var p = new PlayerRun();
        p.Run("level1_1", commands.ToArray());
        // The failure message is one of three texts, all in capitals.
        Assert.Matches("Message: active=True pos=\\(0, 150\\) text=\"(SO CLOSE!|TRY AGAIN!|MISSED IT!)\"", p.output);
        Assert.Contains("Canvas/LoadingView: active=True", p.output);
        Assert.Contains("Loading theme 1, level 1\n", p.output);
        // The LevelFailed scene line comes just before the print of the message.
        Assert.EndsWith("scene LevelFailed\n", p.output.Substring(0, p.output.IndexOf("Canvas/Box/Message")));
        // Retry loads level 1 again.
        Assert.EndsWith("scene level1_1\nFabric analytics level start = 1\n", p.output);
        p.Run("LevelFailed", "click Canvas/Box/LevelMapButton");
        // Starting directly in LevelFailed, the map button gives exactly these two scene lines.
        Assert.Equal("scene LevelFailed\nscene LevelMap\n", p.output);
        p.Run("LevelFailed", "wait 0.1", "click Canvas/Box/MenuButton");
        Assert.Contains("scene Menu", p.output);
        p.Run("LevelFailed", "wait 0.1", "key Escape");
        Assert.Contains("scene Menu", p.output);
    }
}

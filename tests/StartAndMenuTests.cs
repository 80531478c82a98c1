/*
 * Runs the player in its own process through PlayerRun, sending text commands (print, wait, click,
 * key) and matching what it prints. A line of the form "scene X" marks each scene load, and each
 * print gives an object's active state, position and fields such as color, text, isOn or playing.
 * Runs that share one PlayerRun share its data folder, so saved state carries from one start to
 * the next, while output holds only the latest run.
 */
using System.IO;
using Xunit;

/// <summary>The start-up, menu, mute, about, play-or-design and saved-progress jobs, through the player.</summary>
public class StartAndMenuTests
{
    [Fact]
    public void IntroFadesTheLogoInAndOutThenLoadsMenu()
    {
        var p = new PlayerRun();
        // With no scene given the player starts in Intro; the logo's alpha goes from 0, to 1 after
        // 1.2 s, and back toward 0 after 4.8 s.
        p.Run(null, "print Canvas/Logo", "wait 1.2", "print Canvas/Logo", "wait 3.6", "print Canvas/Logo", "wait 1");
        Assert.StartsWith("scene Intro", p.output);
        Assert.Contains("Canvas/Logo: active=True pos=(0, 0) fill=1 color=RGBA(1.000, 1.000, 1.000, 0.000) image=512x256\n" +
            "Canvas/Logo: active=True pos=(0, 0) fill=1 color=RGBA(1.000, 1.000, 1.000, 1.000)", p.output);
        // Searching from the last Logo line checks only the third print.
        Assert.Contains("RGBA(1.000, 1.000, 1.000, 0.0", p.output.Substring(p.output.LastIndexOf("Canvas/Logo")));
        Assert.EndsWith("scene Menu\nSoundManager (SoundManager)\n", p.output);
    }

    [Fact]
    public void BeforeMenuSceneGoesToMenuAfterATenthOfASecond()
    {
        var p = new PlayerRun();
        // At 0.08 s the scene has not changed and at 0.12 s it has, bracketing the
        // tenth-of-a-second switch.
        Assert.Equal("scene BeforeMenu\n", p.Run("BeforeMenu", "wait 0.08"));
        Assert.Equal("scene BeforeMenu\nscene Menu\n", p.Run("BeforeMenu", "wait 0.12"));
    }

    [Fact]
    public void MenuButtonsSlideInMusicStartsAndPlayLoadsPlayOrDesign()
    {
        var p = new PlayerRun();
        p.Run("Menu", "wait 1", "print Canvas/PlayButton", "print SoundManager", "wait 5.5", "print Canvas/PlayButton", "print Canvas/AboutButton",
            "print SoundManager", "click Canvas/PlayButton", "print Canvas/LoadingOverlay", "wait 0.2");
        // After 1 s the play button is still 5 units right of where it rests at 6.5 s.
        Assert.Contains("Canvas/PlayButton: active=True pos=(5, -40)", p.output);
        Assert.Contains("Canvas/PlayButton: active=True pos=(0, -40)", p.output);
        Assert.Contains("Canvas/AboutButton: active=True pos=(-540, -290)", p.output);
        // The newline right after the position shows no music is playing at 1 s; by 6.5 s the line
        // reports playing=music.
        Assert.Contains("SoundManager: active=True pos=(0, 0)\n", p.output);
        Assert.Contains("SoundManager: active=True pos=(0, 0) playing=music", p.output);
        Assert.Contains("Canvas/LoadingOverlay: active=True", p.output);
        Assert.EndsWith("scene PlayOrDesign\n", p.output);
        p.Run("Menu", "click Canvas/AvatarCreatorButton", "wait 0.1");
        Assert.EndsWith("scene AvatarsAndLevelsList\n", p.output);
    }

    [Fact]
    public void EscapeTogglesTheExitPromptWhichPausesAndQuits()
    {
        var p = new PlayerRun();
        // Escape opens the prompt, No closes it, two more Escapes open and close it, then Yes
        // quits, so "print Canvas" never runs.
        p.Run("Menu", "key Escape", "print Canvas/ExitPrompt", "wait 6", "print SoundManager", "click Canvas/ExitPrompt/No",
            "print Canvas/ExitPrompt", "key Escape", "key Escape", "print Canvas/ExitPrompt", "key Escape", "click Canvas/ExitPrompt/Yes", "print Canvas");
        Assert.Contains("Canvas/ExitPrompt: active=True", p.output);
        Assert.Contains("SoundManager: active=True pos=(0, 0)\n", p.output);
        // Splitting counts the closed states: one after No and one after the second Escape.
        Assert.Equal(2, p.output.Split("Canvas/ExitPrompt: active=False").Length - 1);
        Assert.DoesNotContain("Canvas:", p.output);
        Assert.Equal(0, p.exitCode);
    }

    [Fact]
    public void MuteIsSavedAndShownOnTheNextStart()
    {
        var p = new PlayerRun();
        p.Run("Menu", "wait 0.2", "click Canvas/MuteButton", "print Canvas/MuteButton");
        Assert.Contains("isOn=True", p.Line("Canvas/MuteButton"));
        Assert.True(File.Exists(Path.Combine(p.dataPath, "save.dat")));
        // A second start with the same data folder must read save.dat without error and still show
        // the button on.
        p.Run("Menu", "wait 0.2", "print Canvas/MuteButton");
        Assert.DoesNotContain("Exception", p.output);
        Assert.Contains("isOn=True", p.Line("Canvas/MuteButton"));
        p.Run("Menu", "wait 0.2", "click Canvas/MuteButton");
        p.Run("Menu", "wait 0.2", "print Canvas/MuteButton");
        Assert.Contains("isOn=False", p.Line("Canvas/MuteButton"));
    }

    [Fact]
    public void AboutShowsTheVersionOpensTheLinkAndClosesBackToMenu()
    {
        var p = new PlayerRun();
        p.Run("Menu", "click Canvas/AboutButton", "wait 0.1", "print Canvas/VersionText", "click Canvas/WebsiteButton", "click Canvas/CloseButton");
        Assert.Contains("scene About", p.output);
        Assert.Contains("text=\"v0.7.9\"", p.Line("Canvas/VersionText"));
        Assert.Contains("OpenURL https://example.com/", p.output);
        Assert.EndsWith("scene Menu\n", p.output);
    }

    [Fact]
    public void PlayOrDesignLeadsToTheLevelMapWithItsPopupAndToTheDesignList()
    {
        var p = new PlayerRun();
        p.Run("PlayOrDesign", "click Canvas/PlayButton", "wait 0.1", "print Canvas/Popup", "click Canvas/Popup/Ok", "print Canvas/Popup");
        Assert.Contains("scene LevelMap\nCanvas/Popup: active=True", p.output);
        Assert.Contains("Canvas/Popup: active=False", p.output);
        // Starting LevelMap again with the same folder shows the popup hidden, so its dismissal
        // was saved.
        p.Run("LevelMap", "wait 0.1", "print Canvas/Popup");
        Assert.Contains("Canvas/Popup: active=False", p.output);
        p.Run("PlayOrDesign", "click Canvas/DesignButton");
        Assert.EndsWith("scene AvatarsAndLevelsList\n", p.output);
    }
}

/*
 * Calls CommonVars directly to check how levels follow one another across themes and what a won
 * level records. CommonVars keeps static state, so each test calls Init and replaces playedLevels
 * before checking.
 */
using System.Collections.Generic;
using Xunit;

/// <summary>Rules of the level order and of what a won level saves.</summary>
public class CommonVarsTests
{
    [Fact]
    public void TheLevelOrderCrossesThemesAndStopsAtTheEnds()
    {
        CommonVars.Init();
        // The level after the tenth of theme 1 is the first of theme 2.
        Assert.Equal(new ThemeLevelData { theme = 2, level = 1 }, CommonVars.GetNextLevel(1, 10));
        // The last level of theme 3 has no next level and returns itself.
        Assert.Equal(new ThemeLevelData { theme = 3, level = 10 }, CommonVars.GetNextLevel(3, 10));
        Assert.Equal(new ThemeLevelData { theme = 1, level = 10 }, CommonVars.GetPreviousLevel(2, 1));
        Assert.Equal(new ThemeLevelData { theme = 1, level = 10 }, CommonVars.GetPreviousLevel(1, 1));
        Assert.True(CommonVars.IsLastLevel(3, 10));
        Assert.False(CommonVars.IsLastLevel(2, 10));
        // Theme 3, level 4 is number 24: two earlier themes of 10 levels each, plus 4.
        Assert.Equal(24, CommonVars.GetChronologicalLevelNumber(3, 4));
    }

    [Fact]
    public void TheLastPlayableLevelFollowsTheFurthestPlayed()
    {
        CommonVars.Init();
        CommonVars.playedLevels = new List<ThemeLevelData>();
        // With nothing played, the first level is the one open to play.
        Assert.Equal(new ThemeLevelData { theme = 1, level = 1 }, CommonVars.GetLastPlayableLevel());
        CommonVars.playedLevels = new List<ThemeLevelData> { new ThemeLevelData { theme = 2, level = 10 }, new ThemeLevelData { theme = 1, level = 3 } };
        // The list order doesn't matter: (2, 10) is furthest even though listed first, so the next
        // level, (3, 1), is playable.
        Assert.Equal(new ThemeLevelData { theme = 3, level = 1 }, CommonVars.GetLastPlayableLevel());
    }

    [Fact]
    public void AWonLevelIsRecordedAndLevelUpStoresItsScoreAndStars()
    {
        CommonVars.Init();
        CommonVars.playedLevels = new List<ThemeLevelData>();
        // The first win of a level unlocks a new one. Repeating it neither unlocks another nor
        // adds a second entry.
        CommonVars.UpdateLevelData(1, 4);
        Assert.True(CommonVars.newLevelUnlocked);
        CommonVars.UpdateLevelData(1, 4);
        Assert.False(CommonVars.newLevelUnlocked);
        Assert.Single(CommonVars.playedLevels);
        CommonVars.UpdateLevelDataScore(1, 4, 480, 2);
        CommonVars.UpdateLevelDataScore(1, 5, 900, 3);
        Assert.Equal(new ThemeLevelData { theme = 1, level = 4, score = 480, stars = 2 }, CommonVars.GetPlayedLevel(1, 4));
        // A score given for a level never recorded as won is not stored, and the lookup returns an
        // empty entry.
        Assert.Equal(new ThemeLevelData(), CommonVars.GetPlayedLevel(1, 5));
        // The last played level keeps no score or stars.
        Assert.Equal(new ThemeLevelData { theme = 1, level = 4 }, CommonVars.lastPlayedLevel);
    }
}

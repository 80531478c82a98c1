using System;

/// <summary>
/// One level's place in the campaign, theme and level from 1, with its saved stars and score.
/// </summary>
[Serializable]
public struct ThemeLevelData
{
    public int theme;
    public int level;
    public int stars;
    public int score;
}

/*
 * Level definition asset holding the theme, level number, available projectiles and target data;
 * ExitPrompt reads theme and level to record the last played level.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Level/CreateLevelData", fileName = "LevelData.asset")]
public class LevelDataObject : ScriptableObject {
    public enum Theme {
        Theme1 = 1,
        Theme2 = 2,
        Theme3 = 3
    }

    public Theme       theme;
    public int         level;
    public ProjectileDataObject[]   projectiles;
    public int         numberOfTargets;
    public int[]       targetFillCounts;
    public int[]       starScoreMarkers;

    //i.e. theme = Theme.Theme3;-> returns 3;
    public int GetThemeAsInt()
    {
        switch (theme)
        {
            case Theme.Theme1:
                return 1;
            case Theme.Theme2:
                return 2;
            case Theme.Theme3:
                return 3;
            // An underlying value outside 1 to 3, such as the unnamed default 0, maps to 0.
            default:
                return 0;
        }
    }
}

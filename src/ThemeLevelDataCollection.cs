using System;

/// <summary>
/// The level data of one theme, in level order.
/// </summary>
[Serializable]
public class ThemeLevelDataCollection
{
    public LevelDataObject[] themeLevelData;
}

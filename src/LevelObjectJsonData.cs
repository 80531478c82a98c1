using System;

/// <summary>
/// A level object as saved: its category and asset name.
/// </summary>
[Serializable]
public class LevelObjectJsonData
{
    public LevelObjectCategory category;
    public string levelObjectName;
}

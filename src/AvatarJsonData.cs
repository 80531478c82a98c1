using System;

/// <summary>
/// An avatar part as saved: its category and asset name.
/// </summary>
[Serializable]
public class AvatarJsonData
{
    public AvatarPartCategory category;
    public string avatarPartName;
}

using System;
/// <summary>
/// Serialized datastructure that holds all avatar information.
/// </summary>
[Serializable]
public class AvatarJsonDataCollection
{
	public bool builtIn;
    public string avatarName = string.Empty;
    public string displayName = string.Empty;
    public AvatarJsonData[] data = new AvatarJsonData[0];
    public string properties = string.Empty;
    public string imageb64 = string.Empty;
}

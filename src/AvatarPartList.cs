using UnityEngine;

/// <summary>
/// Avatar part asset listing.
/// 
/// </summary>
[System.Serializable]
[CreateAssetMenu(fileName= "Avatar",menuName = "Create AvatarPartList")]
public class AvatarPartList : ScriptableObject 
{
	public string avatarPartDataPath;
}

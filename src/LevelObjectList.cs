using UnityEngine;

/// <summary>
/// Level object asset listing.
/// </summary>
[System.Serializable]
[CreateAssetMenu(fileName= "LevelObjectList",menuName = "Create LevelObjectList")]
public class LevelObjectList : ScriptableObject 
{
    public string levelObjectDataPath;
}

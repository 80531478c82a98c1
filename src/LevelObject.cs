/*
 * ScriptableObject asset describing a placeable level object: its category, thumbnail and two
 * prefab asset paths, prefab and playPrefab, plus conversion to LevelObjectJsonData.
 */
using System;
using UnityEngine;

/// <summary>
/// Basic structure of a level object.
/// </summary>
[CreateAssetMenu(fileName= "LevelObject",menuName = "Create LevelObject")]
public class LevelObject: ScriptableObject 
{
	public LevelObjectCategory category;

	[Tooltip("This makes sure when adding this object, it removes other elements under the same category")]
	public bool removeOthersInSameCategory;
	public Sprite thumbnail;

    [AssetPath.Attribute(typeof(GameObject))]
    public string prefab;

    [AssetPath.Attribute(typeof(GameObject))]
    public string playPrefab;

	public LevelObjectJsonData ToJson()
	{
		// Only the category and the asset name are written; the thumbnail and prefab paths stay
		// out of the JSON.
		var dataJson = new LevelObjectJsonData
		{
			category = category,
			levelObjectName = this.name,
		};

		return dataJson;
	}
}

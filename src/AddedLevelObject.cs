using System;
using UnityEngine;

/// <summary>
/// Datastructure of an level object that is added in gameplay.
/// 
/// Serializable so it can be saved to disk.
/// </summary>
[Serializable]
public class AddedLevelObject
{
	/// <summary>
	/// The current referenced level object.
	/// </summary>
	[NonSerialized]
	public LevelObject levelObject;

	/// <summary>
	/// The level object json.
	/// </summary>
    public LevelObjectJsonData levelObjectJson;

	/// <summary>
	/// The current position.
	/// </summary>
	public Vector3 position;

	/// <summary>
	/// The current instantiated game object.
	/// </summary>
	[NonSerialized]
	public GameObject gameObject;
}

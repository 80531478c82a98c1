using System;
using System.Collections.Generic;

/// <summary>
/// All the level objects part of a level structured for serialization to disk.
/// </summary>
[Serializable]
public class AddedLevelObjectDataCollection
{
    /// <summary>
    /// Whether the saved level can be played.
    /// </summary>
    public bool canPlayLevel;
	/// <summary>
	/// The name of the level (will be used as filename) (Should not contain fileunsafe chars)
	/// </summary>
	public string levelName = string.Empty;

	/// <summary>
	/// The display name for UI purpose. This could be set by the user
	/// </summary>
	public string displayName = string.Empty;

	/// <summary>
	/// The collection of level objects, this can be saved in the serialized json as each level object is also serializable.
	/// </summary>
	public List<AddedLevelObject> addedLevelObjects = new List<AddedLevelObject>();


	/// <summary>
	/// Turd avatars chosen for this level, saved whole with their parts.
	/// </summary>
	public List<AvatarJsonDataCollection> selectedTurds = new List<AvatarJsonDataCollection>();

}

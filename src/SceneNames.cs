/*
 * Scene names as string constants; the shared-params classes compare the newly active scene's name
 * against these to decide what to load.
 */
using UnityEngine;

public class SceneNames {

	public const string MENU = "Menu";
	public const string LEVELMAP = "LevelMap";


	public const string LEVELUP = "LevelUp";
	public const string LEVELFAILED = "LevelFailed";

	public const string ABOUT = "About";
	/// <summary>
	/// This must match the scene's name exactly, since the checks use plain string equality.
	/// </summary>
	public const string AVATAR_CREATOR = "AvatarCreator";

	public const string AVATARS_AND_LEVELS_LIST = "AvatarsAndLevelsList";
	public const string LEVEL_CREATOR = "LevelCreator";
	public const string PLAY_OR_DESIGN = "PlayOrDesign";
	public const string LEVEL_PREVIEW = "LevelPreview";

	public const string EDITOR_LEVEL_FAILED = "EditorLevelFailed";
	public const string EDITOR_LEVEL_COMPLETE = "EditorLevelComplete";

}

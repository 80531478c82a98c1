// The scenes, each built by name in its plainest form; every scene holds the SoundManager object.
using System;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    /// <summary>
    /// These strings are the names that scene loads look up, so they must match calls elsewhere,
    /// such as "LevelPreview" and "AvatarsAndLevelsList" in EditorLevelFailed.
    /// </summary>
    public static void Register()
    {
        Add("Intro", Intro);
        Add("BeforeMenu", BeforeMenu);
        Add("Menu", Menu);
        Add("About", About);
        Add("PlayOrDesign", PlayOrDesign);
        Add("LevelMap", LevelMap);
        Add("LevelUp", LevelUp);
        Add("LevelFailed", LevelFailed);
        Add("AvatarsAndLevelsList", AvatarsAndLevelsList);
        Add("AvatarCreator", AvatarCreator);
        Add("LevelCreator", LevelCreator);
        Add("LevelPreview", LevelPreview);
        Add("EditorLevelComplete", EditorLevelComplete);
        Add("EditorLevelFailed", EditorLevelFailed);
        RegisterLevels();
    }

    /// <summary>
    /// Every builder is wrapped so that the SoundManager is made before that scene's own objects.
    /// </summary>
    static void Add(string name, Action build) => SceneManager.RegisterScene(name, () =>
    {
        Make.SoundManager();
        build();
    });
}

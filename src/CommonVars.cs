using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Static game state shared across scenes, with saving and loading through SaveData and level-order
/// helpers; themes and levels are numbered from 1.
/// </summary>
public class CommonVars  {
	public const string version = "v0.7.9";
	public static bool DEVELOPER_MODE = false;
	//-------------TAKE DATA FROM JUST LOADED LEVEL------------
	public static LevelDataObject levelData;
	
	//---------TAKE DATA FROM THE JUST PLAYED LEVEL----------
	public static int levelScore = 0; // as in score - showing how many bubbles and obstacles we have destroyed
	public static int starScore = 0; // Data to store number of collectables we have got
	public static bool soundMuted;
	public static bool musicPlayedOnce;
	
	private static Dictionary<int, int> totalLevels; // a dict containing stage index and number of levels in it
	private static int totalThemes=3; // how many stages we have
	public static string lastSceneNameForAboutCloseButton = "Menu"; // which scene to go when about screen is closed
	
	//------------TAKE DATA FROM LAST PLAYED LEVEL-------------
	public static ThemeLevelData lastPlayedLevel; // keeps the data for last played level, can be used for showing nect or previous buttons
	public static List<ThemeLevelData> playedLevels; // list containing all played levels
	public static bool newLevelUnlocked;
	
	//OTHER DATA
	public static bool startedPlaying;

	public const string SAVE_VERSION = "version";
	public const string SAVE_TOTAL_LEVELS = "totallevels";
	public const string SAVE_LAST_PLAYED_LEVEL = "lastplayedlevel";
	public const string SAVE_PLAYED_LEVELS = "playedlevels";
	public const string SAVE_NEW_LEVEL_UNLOCKED = "newlevelunlocked";
	public const string SAVE_SOUND_MUTED = "soundmuted";
	public const string SAVE_STARTED_PLAYING = "startedplaying";

	private static bool initialized = false;

	// Once we begin the async load, we store the pointer to the load
	public static AsyncOperation sceneLoadAsync;
	public static bool IsSceneTransitioningFromMenuToLevelmap;
	
	public static ThemeLevelData goingToLoad;
	
	// called from another script, this handles setting all the defaults for the game
	public static void Init()
	{		
		// Only runs once per app run, so scene reloads do not reload the save over changed values.
		if (initialized) 
		{
			return;
		}
		
		SaveData.Init();
		
		initialized = true;		

		SetDefaults();		
		
		if (SoundManager.instance)
		{
			SoundManager.instance.SetMute(soundMuted);
		}
	}
	
	// used to mute and unmute sound
	public static void MuteSounds(bool mute)
	{
		soundMuted = mute;
		
		if (SoundManager.instance)
		{
			SoundManager.instance.SetMute(mute);
			Save();
		}
	}	
	
	// set the initial defaults for all variables and load the saved values over them
	static void SetDefaults()
	{
		// Defaults of 10 levels in each of themes 1 to 3; a saved dictionary replaces them.
		totalLevels = new Dictionary<int, int>();
		totalLevels.Add(1, 10);
		totalLevels.Add(2, 10);
		totalLevels.Add(3, 10);
		
		soundMuted = SaveData.GetValue<bool>(SAVE_SOUND_MUTED, false);		
		totalLevels = SaveData.GetValue<Dictionary<int, int>>(SAVE_TOTAL_LEVELS, totalLevels);
		// Theme 0, level 0 means no level has been played yet.
		lastPlayedLevel=new ThemeLevelData { theme = 0, level = 0 };
		lastPlayedLevel = SaveData.GetValue<ThemeLevelData>(SAVE_LAST_PLAYED_LEVEL, lastPlayedLevel);
		playedLevels = new List<ThemeLevelData>();
		
		playedLevels = SaveData.GetValue<List<ThemeLevelData>>(SAVE_PLAYED_LEVELS, playedLevels);
		newLevelUnlocked = SaveData.GetValue<bool>(SAVE_NEW_LEVEL_UNLOCKED, false);
		startedPlaying = SaveData.GetValue<bool>(SAVE_STARTED_PLAYING, false);
	}
	
	// used for testing the code by unlocking all levels
	public static void UnlockAllLevelsWithSampleData()
	{
		lastPlayedLevel = new ThemeLevelData { theme = 0, level = 0 };		
		
		playedLevels = new List<ThemeLevelData>();
		for (int i=0; i<totalThemes; i++)
		{
			int theme = i+1;
			int totalLevelsInStage = totalLevels[theme];
			for (int j=1; j<=totalLevelsInStage; j++)
			{
				ThemeLevelData levelData = new ThemeLevelData();
				levelData.theme = theme;
				levelData.level = j;
				levelData.stars = 3;
				levelData.score = 600;
				playedLevels.Add(levelData);				
			}
		}
		
		newLevelUnlocked = false;
		startedPlaying=true;
		
		Save();
	}
	
	// we can use this function from anywhere to clear game data when required
	public static void ClearLevelData()
	{
		lastPlayedLevel = new ThemeLevelData { theme = 0, level = 0 };
		playedLevels = new List<ThemeLevelData>();
		newLevelUnlocked = false;
		startedPlaying = false;
		Save();
	}
	
	/**** NOTE: WHENEVER A VARIABLE IS UPDATED, IT SHOULD BE UPDATED HERE AS WELL *****/
	// save these game data to the disc, and we use these next time the game is played.
	public static void Save()
	{
		SaveData.SetValue<Dictionary<int, int>>(SAVE_TOTAL_LEVELS, totalLevels);
		SaveData.SetValue<ThemeLevelData>(SAVE_LAST_PLAYED_LEVEL, lastPlayedLevel);
		SaveData.SetValue<List<ThemeLevelData>>(SAVE_PLAYED_LEVELS, playedLevels);	
		SaveData.SetValue<string>(SAVE_VERSION, version);
		SaveData.SetValue<bool>(SAVE_SOUND_MUTED, soundMuted);
		SaveData.SetValue<bool>(SAVE_STARTED_PLAYING, startedPlaying);
		SaveData.SetValue<bool>(SAVE_NEW_LEVEL_UNLOCKED, newLevelUnlocked);
		SaveData.Save();
	}
	
	public static void DeleteSaveFile()
	{
		SaveData.Delete();
	}
	
	// to be called from the last completed level, this sets data about the last completed level.
	public static void UpdateLevelData(int theme, int level)
	{		
		ThemeLevelData lastData = new ThemeLevelData();
		lastData.theme = theme;
		lastData.level = level;
		lastPlayedLevel = lastData;
		
		newLevelUnlocked = false;
		
		if (!HasPlayedLevel(theme, level))
		{
			playedLevels.Add(lastData);
			newLevelUnlocked =true;
		}
	}
	
	// when a particular level is completed, it stores data in playedLevels array, which contains stars collected and score acquired.
	public static void UpdateLevelDataScore(int theme, int level, int score, int stars)
	{
		// Entries are structs, so each one is copied, changed and written back; a level not in the
		// list is ignored.
		for (int i=0; i<playedLevels.Count; i++)
		{
			ThemeLevelData data = playedLevels[i];
			if (data.theme == theme && data.level == level)
			{
				data.score = score;
				data.stars = stars;
				playedLevels[i] = data;
			}
		}
	}
	
	public static bool HasPlayedLevel(int theme, int level)
	{
		foreach (ThemeLevelData data in playedLevels)
		{
			if (data.theme == theme && data.level == level)
			{
				return true;
			}
		}
		return false;
	}
	// returns a class containing score and stars completed for a particular level in a theme 
	public static ThemeLevelData GetPlayedLevel(int theme, int level)
	{
		for (int i=0; i<playedLevels.Count; i++)
		{
			ThemeLevelData data = playedLevels[i];
			if (data.theme == theme && data.level == level)
			{
				return data;
			}
		}
		// An unplayed level gives a default entry with zero score and stars.
		return new ThemeLevelData();
	}
	
	// Get the last playable level, which is used n continue button in the menu	
	public static ThemeLevelData GetLastPlayableLevel()
	{
		ThemeLevelData lastData = new ThemeLevelData();
		if (playedLevels.Count == 0)
		{
			lastData.theme = 1;
			lastData.level=1;
			return lastData;
		}
		
		// Sorting by theme and then level makes the last entry the furthest level reached; the
		// sorted list replaces playedLevels.
		playedLevels = playedLevels.OrderBy(x=>x.theme).ThenBy(x=>x.level).ToList();
		lastData = playedLevels[playedLevels.Count-1];
		return GetNextLevel(lastData.theme, lastData.level);
	}

	// use when level is either locked or after unlocking it
	public static ThemeLevelData GetPreviousLevel(int theme, int level)
	{
		// Goes back across themes, e.g. (2,1) gives (1,10); (1,1) gives (1,10) because theme is
		// clamped to 1.
		level--;
		if (level==0)
		{
			theme--;
			if (theme==0)
			{
				theme=1;
			}
			level = totalLevels[theme];
		}
		return new ThemeLevelData { theme = theme, level = level };
	}
	
	// Get data for the next level, or the last level of the last stage when all levels are complete
	public static ThemeLevelData GetNextLevel(int theme, int level)
	{
		// Moves forward across themes, e.g. (1,10) gives (2,1); after the last level it stays on
		// the last level, (3,10).
		level++;
		
		if (level>totalLevels[theme])
		{
			level = 1;
			theme++;
			if (theme>totalThemes)
			{
				theme = totalThemes;
				level = totalLevels[theme];
			}
		}
		return new ThemeLevelData { theme = theme, level = level };
	}
	
	/// <summary>
	/// Determines whether this instance is last level of the game
	/// </summary>
	/// <returns><c>true</c> if this instance is last level of the game; otherwise, <c>false</c>.</returns>
	/// <param name="theme">Theme.</param>
	/// <param name="level">Level.</param>
	public static bool IsLastLevel (int theme, int level)
	{
		if (theme >= totalThemes && level >= totalLevels[theme])
		{
			return true;
		}
		return false;
	}
	// get the count of total levels in a particular theme, we'll use this in levels screen and when getting the last or next level
	public static int GetTotalLevelsInTheme(int theme)
	{
		return totalLevels[theme];
	}
	
	public static int GetChronologicalLevelNumber(int theme, int level)
	{
		int currentThemeLoopIndex = theme;
		int levelsCount = 0;
		// Adds the level counts of every earlier theme, e.g. theme 3 level 4 gives 10+10+4 = 24.
		while((currentThemeLoopIndex = currentThemeLoopIndex -1)>0)
		{
			levelsCount += GetTotalLevelsInTheme (currentThemeLoopIndex);
		}
		levelsCount += level;
		return levelsCount;
	}
	
	public static void LoadLevel(int theme, int level)
	{
		goingToLoad = new ThemeLevelData();
		goingToLoad.theme = theme;
		goingToLoad.level = level;
		
		Debug.Log("Loading theme "+theme+", level "+level);
		
		// Scene names follow "level{theme}_{level}". The scene does not activate until something
		// sets allowSceneActivation to true.
		sceneLoadAsync = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("level"+theme+"_"+level);		
		sceneLoadAsync.allowSceneActivation = false;

		EventManager.TriggerEvent(GameManager.EVENT_LOADING_LEVEL);
	}
}

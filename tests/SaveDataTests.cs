/*
 * Checks saved progress through CommonVars and SaveData, each test first pointing GAME_DATA_PATH
 * at a new temporary folder so no test reads a file left by another. One test saves CommonVars
 * state and reads the raw keys back through SaveData.GetValue, another writes a serializable class
 * that is not an allowed type and expects Load to refuse it, and the third checks that muting
 * drives AudioListener.volume while a SoundManager exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using UnityEngine;
using Xunit;

/// <summary>Rules of saved progress: what CommonVars saves is read back, other types are refused.</summary>
public class SaveDataTests
{
    [Serializable]
    class Intruder { public string command = "run"; }

    /// <summary>
    /// The variable is set for the whole process, which holds because the assembly disables
    /// parallel test runs.
    /// </summary>
    static void FreshFolder() =>
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-rule-" + Guid.NewGuid().ToString("N")));

    [Fact]
    public void ReadsBackWhatCommonVarsSaved()
    {
        FreshFolder();
        CommonVars.Init();
        CommonVars.UnlockAllLevelsWithSampleData();
        CommonVars.UpdateLevelData(2, 4);
        CommonVars.MuteSounds(true);
        CommonVars.Save();
        SaveData.Load();
        var played = SaveData.GetValue(CommonVars.SAVE_PLAYED_LEVELS, new List<ThemeLevelData>());
        // The sample data yields 30 played levels, so index 29 is the last, expected as theme 3
        // level 10 with three stars.
        Assert.Equal(30, played.Count);
        Assert.Equal(new ThemeLevelData { theme = 3, level = 10, stars = 3, score = 600 }, played[29]);
        Assert.Equal(new ThemeLevelData { theme = 2, level = 4 }, SaveData.GetValue(CommonVars.SAVE_LAST_PLAYED_LEVEL, new ThemeLevelData()));
        Assert.Equal(10, SaveData.GetValue(CommonVars.SAVE_TOTAL_LEVELS, new Dictionary<int, int>())[3]);
        Assert.True(SaveData.GetValue(CommonVars.SAVE_SOUND_MUTED, false));
        // Unmutes again so later tests in this process do not start muted.
        CommonVars.MuteSounds(false);
    }

    [Fact]
    public void RefusesAFileHoldingAnotherType()
    {
        FreshFolder();
        SaveData.Init();
        SaveData.SetValue("intruder", new Intruder());
        SaveData.Save();
        // Putting an int under the same key means the Save after the refused Load writes the file
        // without the refused type.
        SaveData.SetValue("intruder", 0);
        var e = Assert.Throws<SerializationException>(() => SaveData.Load());
        Assert.Contains("Type not allowed in save data", e.Message);
        SaveData.Save();
    }

    [Fact]
    public void MuteSilencesTheListenerAndUnmuteRestoresIt()
    {
        FreshFolder();
        var go = new GameObject("SoundManager");
        go.AddComponent<SoundManager>();
        CommonVars.Init();
        CommonVars.MuteSounds(true);
        // Muted means volume 0; unmuting restores full volume 1.
        Assert.Equal(0f, AudioListener.volume);
        CommonVars.MuteSounds(false);
        Assert.Equal(1f, AudioListener.volume);
        UnityEngine.Object.DestroyImmediate(go);
    }
}

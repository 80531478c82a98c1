using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>The player's scenes in the test's own process, for rule tests that call the game's classes.</summary>
public static class InProcess
{
    static bool ready;

    public static void Load(string scene)
    {
        if (!ready)
        {
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-rule-" + Guid.NewGuid().ToString("N")));
            Debug.output = line => { };
            Program.Setup();
            ready = true;
        }
        Time.timeScale = 1;
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < seconds * 60; i++) Engine.Step();
    }
}

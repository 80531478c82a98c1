/*
 * Confirms leaving a level: Yes records the level, logs the exit and loads the level map, and No
 * asks GameManager to hide the prompt.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ExitPrompt : MonoBehaviour {
    public void OnYes() {
        // timeScale persists across scene loads, so it is restored before loading.
        Time.timeScale = 1.0f;
        CommonVars.lastPlayedLevel = new ThemeLevelData { theme = GameManager.instance.levelData.GetThemeAsInt(), level = GameManager.instance.levelData.level };

        GameManager.instance.LogGameExit();
        SceneManager.LoadScene("LevelMap");
    }

    public void OnNo() {
        GameManager.instance.HideExitPrompt();
    }
}

using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The end of a lost test play: play the same level again, or go back to the list.
/// </summary>
public class EditorLevelFailed : MonoBehaviour
{
    public LoadingOverlay loadingOverlay;

    public void Restart()
    {
        loadingOverlay.Show();
        SceneManager.LoadSceneAsync("LevelPreview");
    }

    public void BackToMenu()
    {
        loadingOverlay.Show();
        SceneManager.LoadSceneAsync("AvatarsAndLevelsList");
    }
}

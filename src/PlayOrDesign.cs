using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Chooses between playing the campaign on the level map and designing avatars and levels.
/// </summary>
public class PlayOrDesign : MonoBehaviour
{
    public void OnPlay()
    {
        CommonVars.IsSceneTransitioningFromMenuToLevelmap = true;
        SceneManager.LoadScene(SceneNames.LEVELMAP);
    }

    public void OnDesign()
    {
        SceneManager.LoadScene(SceneNames.AVATARS_AND_LEVELS_LIST);
    }
}

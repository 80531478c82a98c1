/*
 * Loads the scene whose name CommonVars keeps for the about screen's close button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AboutSceneCloseButton : MonoBehaviour
{
    public void GotoPrevScene()
    {
        SceneManager.LoadScene(CommonVars.lastSceneNameForAboutCloseButton);
    }
}

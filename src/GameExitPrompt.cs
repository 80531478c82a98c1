/*
 * Pauses the game while this prompt is active; Yes quits the application, and No deactivates the
 * prompt, which resumes time through OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameExitPrompt : MonoBehaviour
{
    private void OnEnable()
    {
        Time.timeScale = 0;
    }

    private void OnDisable()
    {
        Time.timeScale = 1;
    }

    public void OnYes()
    {
        Application.Quit();
    }

    public void OnNo()
    {
        this.gameObject.SetActive(false);
    }
}

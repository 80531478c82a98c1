/*
 * Runs the main menu. On start it keeps the screen awake, initialises shared game data and, five
 * seconds later, starts the menu music and records that it has played. The play button shows a
 * loading overlay and indicator while PlayOrDesign loads asynchronously. Escape toggles the exit
 * prompt, and the About and avatar buttons record Menu as the scene to return to.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuUI : MonoBehaviour
{
    public GameObject exitPromptObject;
    public GameObject loadingObject;
    public GameObject playButton;
    public LoadingOverlay loadingOverlay;
    public GlobalAudioDataObject globalAudioData;

    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        CommonVars.Init();
        Debug.Log(SoundManager.instance);

        StartCoroutine(WaitAndStartMusic(5));
    }
    IEnumerator WaitAndStartMusic(float s)
    {
        yield return new WaitForSeconds(s);
        SoundManager.instance.PlayMusic(globalAudioData.music, false, false, 0.7f, 0.1f);
        CommonVars.musicPlayedOnce = true;
    }
    public void Unlock()
    {
        CommonVars.UnlockAllLevelsWithSampleData();
    }
    public void Reset()
    {
        CommonVars.ClearLevelData();
    }
    public void OnPlayButton()
    {
        loadingOverlay.Show();
        SceneManager.LoadSceneAsync("PlayOrDesign");
        // The play button is hidden once the load has begun, so it cannot start a second load.
        playButton.SetActive(false);
        loadingObject.SetActive(true);
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // GetKeyUp fires once per release, so one press flips the prompt once; GetKey would
            // flip it every frame the key is held.
            ToggleExitPrompt();
        }
    }

    private void ToggleExitPrompt()
    {

        if (exitPromptObject.activeInHierarchy)
        {
            exitPromptObject.SetActive(false);
        }
        else
        {
            exitPromptObject.SetActive(true);
        }
    }

    public void ShowAbout()
    {
        CommonVars.lastSceneNameForAboutCloseButton = "Menu";
        SceneManager.LoadScene("About");
    }
    public void ShowAvatarCreator()
    {
        CommonVars.lastSceneNameForAboutCloseButton = "Menu";
        SceneManager.LoadScene("AvatarsAndLevelsList");
    }
}

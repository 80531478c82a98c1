/*
 * Keeps level-editor selections and preview data across scene loads in one persistent instance.
 * When the LevelCreator scene becomes active, it waits until the end of the frame and then either
 * creates a new level or loads the selected file, clearing the filename afterwards. When
 * LevelPreview becomes active, it loads at once, from the filename or from levelData as
 * isLoadingFromFilename chooses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelCreatorSharedParams : MonoBehaviour {

    [HideInInspector]
    public string selectedLevelFilename;

    // Data to be used while repeating play in the preview screen
    [HideInInspector]
    public string levelData;
    [HideInInspector]
    public bool isLoadingFromFilename;

    /// <summary>
    /// The name of the scene, who's instance will be created to display on top of the preview scene
    /// </summary>
    [HideInInspector]
    public string previousSceneName;
    [HideInInspector]
    public float starPercentage;
    [HideInInspector]
    public int score;

    static LevelCreatorSharedParams instance;

    // Use this for initialization
    void Start () {
        // Only the first instance survives; a duplicate from a later scene destroys itself before
        // subscribing, so the handler runs once per scene change.
        if (instance != null && instance != this) {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);

        SceneManager.activeSceneChanged += onSceneChange;
    }

    void onSceneChange(Scene arg0, Scene arg1)
    {
        if (arg1.name == SceneNames.LEVEL_CREATOR) {

            LevelCreator lc = FindObjectOfType<LevelCreator>();

            if (lc != null) {

                if (selectedLevelFilename == null) {
                    StartCoroutine(createNewLevel(lc));
                } else {
                    StartCoroutine(editLevel(lc));

                }
            }
        }

        if (arg1.name == SceneNames.LEVEL_PREVIEW) {
            LevelPreview lp = FindObjectOfType<LevelPreview>();

            if (lp != null) {
                // The flag picks a single source: with a filename set and the flag false,
                // levelData is used and the filename is ignored. If the chosen source is null,
                // nothing loads.
                if (selectedLevelFilename != null && isLoadingFromFilename) {
                    lp.LoadLevelFromFile(selectedLevelFilename);
                }

                if (levelData != null && !isLoadingFromFilename) {
                    lp.LoadLevelFromData(levelData);
                }
            }
        }
    }

    IEnumerator editLevel(LevelCreator lc)
    {
        yield return new WaitForEndOfFrame();

        lc.LoadLevelFromFile(selectedLevelFilename);
        selectedLevelFilename = null;
    }

    IEnumerator createNewLevel(LevelCreator lc)
    {
        yield return new WaitForEndOfFrame();
        lc.CreateNewLevel();
        selectedLevelFilename = null;

    }

    void OnDestroy()
    {
        SceneManager.activeSceneChanged -= onSceneChange;
    }
}

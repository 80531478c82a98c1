/*
 * Holds a chosen avatar filename across scene loads: the first instance persists and later copies
 * destroy themselves. When the AvatarCreator scene becomes active, it tells the scene's
 * AvatarCreator to start a new avatar if the filename is null, or to load that file otherwise. It
 * then clears the filename, so the next visit starts fresh unless a file is chosen again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AvatarCreatorSharedParams : MonoBehaviour {
	[HideInInspector]
	public string selectedAvatarFilename;

	static AvatarCreatorSharedParams instance;

	// Use this for initialization
	void Start () {
		
		// Only the first instance survives; a duplicate destroys itself before subscribing, so the
		// scene-change handler is registered once.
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
		if (arg1.name == SceneNames.AVATAR_CREATOR ) {

			AvatarCreator ac = FindObjectOfType<AvatarCreator>();

			if (ac != null) {
				
                if (selectedAvatarFilename == null)
                {
                    StartCoroutine(createNewAvatar(ac));
                }
                else
                {
                    StartCoroutine(editAvatar(ac));

                }
            }
		}

	
	}

    IEnumerator createNewAvatar(AvatarCreator ac)
    {
        // The creator call waits until the end of the current frame instead of running inside the
        // scene-change callback.
        yield return new WaitForEndOfFrame();
        ac.CreateNewAvatar();
        selectedAvatarFilename = null;

    }

    IEnumerator editAvatar(AvatarCreator ac)
    {
        yield return new WaitForEndOfFrame();

        ac.LoadAvatarFromFile(selectedAvatarFilename);
        selectedAvatarFilename = null;
    }

    void OnDestroy()
	{
		SceneManager.activeSceneChanged -= onSceneChange;
	}
}

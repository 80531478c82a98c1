/*
 * Drives the saved-levels screen. On Start it builds one thumbnail per file in the levels folder,
 * keeps the new-level button last, and scrolls to the end. Clicking a thumbnail opens the popup
 * and wires its play and edit events to methods that store the choice in LevelCreatorSharedParams
 * and then load LevelPreview or LevelCreator. Closing the popup removes those listeners. Deleting
 * waits on a confirmation object, and PlayLevelImport starts a preview from level text pasted from
 * the clipboard. Holding the prev or next button scrolls the row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.IO;
using UnityEngine.SceneManagement;

public class LevelList : MonoBehaviour
{
	public Button newLevelButton;
	public LoadingOverlay loadingOverlay;
	public LevelPopup levelPopup;
	public CanvasGroup behindGroup;
	public GameObject levelThumbnailPrefab;
	public ScrollRect scrollView;
	public Transform levels;
	public PressButton prevButton, nextButton;
	public GameObject deleteConfirmPrefab;
	private List<LevelThumbnail> thumbnails;
	private LevelCreatorSharedParams levelSharedParams;

	void Start ()
	{
		levelSharedParams = FindObjectOfType<LevelCreatorSharedParams> ();
		thumbnails = new List<LevelThumbnail> ();
		levelPopup.gameObject.SetActive (false);
		levelPopup.onClose.AddListener (onHideLevelPopup);
		newLevelButton.onClick.AddListener (createNewLevel);
		StartCoroutine (addThumbnails ());
	}

	void OnDestroy ()
	{
		levelPopup.onClose.RemoveListener (onHideLevelPopup);
		foreach (var t in thumbnails) {
			t.onClick.RemoveListener (onLevelClick);
		}
		newLevelButton.onClick.RemoveListener (createNewLevel);
	}

	void Update ()
	{
		if (prevButton.IsPressed) {
			// Moves 2 normalized units per second while the button is held.
			scrollView.horizontalNormalizedPosition -= 2f * Time.deltaTime;
		} 
		if (nextButton.IsPressed) {
			scrollView.horizontalNormalizedPosition += 2f * Time.deltaTime;
		}
	}

	void createNewLevel ()
	{
		loadingOverlay.Show ();
		// A null filename and a false flag mark a fresh level rather than a saved one.
		levelSharedParams.selectedLevelFilename = null;
		levelSharedParams.isLoadingFromFilename = false;
		SceneManager.LoadSceneAsync ("LevelCreator");
	}

	IEnumerator addThumbnails ()
	{
		yield return new WaitForEndOfFrame ();
		string levelDir = Path.Combine (Application.persistentDataPath, "levels");
		if (!Directory.Exists (levelDir)) {
			// With no levels folder, nothing is added; this only waits a frame, and the scroll
			// step below still runs.
			yield return null;
		} else {
			string[] files = Directory.GetFiles (levelDir);
			foreach (var file in files) {
				string data = File.ReadAllText (file);
				AddedLevelObjectDataCollection collection = JsonUtility.FromJson<AddedLevelObjectDataCollection> (data);
				GameObject g = Instantiate<GameObject> (levelThumbnailPrefab, levels);
				// Moved to the end after each new thumbnail, so the new-level button stays last.
				newLevelButton.transform.SetAsLastSibling ();
				LevelThumbnail thumbnail = g.GetComponent<LevelThumbnail> ();
				thumbnail.LoadImage (collection, file);
				thumbnails.Add (thumbnail);
				thumbnail.onClick.AddListener (onLevelClick);
				thumbnail.onDelete.AddListener (onDeleteClick);
				yield return new WaitForEndOfFrame ();
			}
		}
		// 1 is the right end of the row, where the new-level button sits.
		scrollView.horizontalNormalizedPosition = 1f;
	}

	void onDeleteClick (LevelThumbnail thumbnail)
	{
		StartCoroutine (deleteLevel (thumbnail));
	}

	IEnumerator deleteLevel (LevelThumbnail l)
	{
		GameObject g = Instantiate<GameObject> (deleteConfirmPrefab);
		DeleteConfirm deleteConfirm = g.GetComponent<DeleteConfirm> ();
		// Polls every frame until the dialog reports an answer; the dialog is destroyed whether or
		// not it was accepted.
		while (!deleteConfirm.actionCompleted) {
			yield return new WaitForEndOfFrame ();
		}
		if (deleteConfirm.accepted) {
			string levelsDir = Path.Combine (Application.persistentDataPath, "levels");
			// Both paths are built from the level's levelName: the file in levels and
			// levels/images/<levelName>.png. Only files that exist are deleted.
			string actualFile = Path.Combine (levelsDir, l.Collection.levelName);
			string imagePath = Path.Combine (levelsDir, "images");
			
			imagePath = Path.Combine (imagePath, l.Collection.levelName + ".png");
			
			if (File.Exists (actualFile)) {
				File.Delete (actualFile);
			}
			if (File.Exists (imagePath)) {
				File.Delete (imagePath);
			}
			Destroy (l.gameObject);
		}
		Destroy (g);
	}

	void onLevelClick (LevelThumbnail thumbnail)
	{
		levelPopup.gameObject.SetActive (true);	
		levelPopup.Load (thumbnail.Collection, thumbnail.levelFilePath);
		// Listeners are added on every open; onHideLevelPopup clears them when the popup closes.
		levelPopup.onPlay.AddListener (playLevel);
		levelPopup.onEdit.AddListener (editLevel);
		// Hides the content behind the popup until it closes.
		behindGroup.alpha = 0;
	}

	void editLevel (AddedLevelObjectDataCollection l)
	{
		levelSharedParams.selectedLevelFilename = l.levelName;
		levelSharedParams.isLoadingFromFilename = true;
		// This scene name makes LevelGameplayManager load a result scene at the end of play.
		levelSharedParams.previousSceneName = "AvatarsAndLevelsList";
		loadingOverlay.Show ();
		SceneManager.LoadSceneAsync ("LevelCreator");
	}

	void playLevel (AddedLevelObjectDataCollection l)
	{
		loadingOverlay.Show ();
		levelSharedParams.selectedLevelFilename = l.levelName;
		levelSharedParams.isLoadingFromFilename = true;
		levelSharedParams.previousSceneName = "AvatarsAndLevelsList";
		SceneManager.LoadSceneAsync ("LevelPreview");
	}

	void onHideLevelPopup ()
	{
		levelPopup.onPlay.RemoveAllListeners ();
		levelPopup.onEdit.RemoveAllListeners ();
		behindGroup.alpha = 1;
	}

	public void PlayLevelImport ()
	{
		string data = GUIUtility.systemCopyBuffer;
		// The payload is base64 between the two markers; 16 is the start marker's length, so a
		// start below 16 means the marker is missing.
		var start = data.IndexOf ("##ATLEVELSTART##") + 16;
		var end = data.IndexOf ("##ATLEVELEND##");
		// end < start also rejects a missing end marker (-1) and an end marker placed before the
		// start.
		if (start < 16 || end < start) {
			Debug.Log ("Cannot parse data");
			return;
		}
		
		data = data.Substring (start, end - start);
		Debug.Log(data);
		byte[] base64bytes;
		try {
			// Text that is not valid base64 throws FormatException and is rejected here.
			base64bytes = Convert.FromBase64String (data);
		} catch (FormatException) {
			Debug.Log ("Cannot parse data");
			return;
		}
		var converted = Encoding.UTF8.GetString (base64bytes);
		
		loadingOverlay.Show ();
		// The decoded text is passed as levelData, with the filename flag set to false.
		levelSharedParams.levelData = converted;
		levelSharedParams.isLoadingFromFilename = false;
		levelSharedParams.previousSceneName = "AvatarsAndLevelsList";
		SceneManager.LoadSceneAsync ("LevelPreview");
	}
}

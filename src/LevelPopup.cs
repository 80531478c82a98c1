/*
 * Shows one saved level's name and stored image and offers play, edit and close. Load must be
 * called first, because it stores the collection and file path the buttons use. Play first checks
 * that the level has at least one toilet and one turd; if not, it shows a message until the next
 * press. If the check passes, the level is marked playable and saved back before onPlay fires.
 * Close raises onClose and hides the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.IO;

public class LevelPopupEvent : UnityEvent<AddedLevelObjectDataCollection>
{
}

public class LevelPopup : MonoBehaviour
{
	public GameAssetList gameAssetList;
	public Button closeButton;
	public Button playButton, editButton;
	public Image thumbnail;
	public Text text;
	private AddedLevelObjectDataCollection collection;
	public LevelPopupEvent onPlay;
	public LevelPopupEvent onEdit;
	public GameObject msg;
	public UnityEvent onClose;
	private string levelFilePath;
	bool screenTap;

	void Awake ()
	{
		// The events are created in Awake, so LevelList can add listeners right after activating
		// the popup.
		onPlay = new LevelPopupEvent ();
		onEdit = new LevelPopupEvent ();
	}

	void Start ()
	{
		playButton.onClick.AddListener (onPlayLevel);
		editButton.onClick.AddListener (onEditLevel);
		closeButton.onClick.AddListener (onThisClose);
	}

	void OnDestroy ()
	{
		playButton.onClick.RemoveAllListeners ();
		editButton.onClick.RemoveAllListeners ();
		closeButton.onClick.RemoveListener (onThisClose);
	}

	void onPlayLevel ()
	{
		if (!canPlayLevel ()) {
			return;
		}
		onPlay.Invoke (collection);
	}

	void onEditLevel ()
	{
		onEdit.Invoke (collection);
	}

	public void Load (AddedLevelObjectDataCollection data, string filePath)
	{
		this.collection = data;
		this.levelFilePath = filePath;
		Texture2D tex = null;
		byte[] fileData;
		string imagePath = Path.Combine (Application.persistentDataPath, "levels");
		imagePath = Path.Combine (imagePath, "images");
		imagePath = Path.Combine (imagePath, data.levelName + ".png");
		this.text.text = data.displayName;
		if (File.Exists (imagePath)) {
			fileData = File.ReadAllBytes (imagePath);
			// The 2x2 size is only a starting point, since LoadImage resizes the texture to the
			// file's image. If no image file exists, the thumbnail keeps whatever sprite it had.
			tex = new Texture2D (2, 2);
			tex.LoadImage (fileData);
			thumbnail.sprite = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0.5f, 0.5f), 100);
			thumbnail.preserveAspect = true;
		}
	}

	void onThisClose ()
	{
		onClose.Invoke ();
		this.gameObject.SetActive (false);
	}

	bool canPlayLevel ()
	{
		int toiletCount = 0;
		foreach (var levelObject in collection.addedLevelObjects) {
			string filePath = Path.Combine (gameAssetList.getPathForLevelObject (levelObject.levelObjectJson.levelObjectName), levelObject.levelObjectJson.levelObjectName);
			
			// The Resources.Load path is cut from the first "Data/" onward; a path without "Data/"
			// makes IndexOf return -1 and Substring throw.
			string resourcesPath = filePath.Substring (filePath.IndexOf ("Data/"));
			LevelObject levelObjectConfig = Resources.Load <LevelObject> (resourcesPath);
			if (levelObjectConfig.category == LevelObjectCategory.TOILET) {
				toiletCount++;
			}
		}
		if (toiletCount == 0) {
			StartCoroutine (showMessage ("Add atleast one toilet to play this level."));
			return false;
		}
		if (collection.selectedTurds.Count == 0) {
			StartCoroutine (showMessage ("Add atleast one turd to play this level."));
			return false;
		}
		// Pads the list to six by repeating the last entry, so [A, B] becomes [A, B, B, B, B, B].
		while (collection.selectedTurds.Count < 6) {
			// pad with values
			collection.selectedTurds.Add (collection.selectedTurds.Last ());
		}
		collection.canPlayLevel = true;
		string serializedLevelData = JsonUtility.ToJson (collection);
		// Overwrites the level file with the padded list and canPlayLevel set to true.
		File.WriteAllText (levelFilePath, serializedLevelData);
		return true;
	}


	IEnumerator showMessage (string message)
	{
		// Update sets screenTap while the primary mouse button is down, so any press after this
		// hides the message.
		screenTap = false;
		msg.SetActive (true);
		msg.GetComponentInChildren<Text> ().text = message;
		while (!screenTap) {
			yield return new WaitForEndOfFrame ();
		}
		msg.SetActive (false);
	}

	void Update ()
	{
		if (Input.GetMouseButton (0)) {
			screenTap = true;
		}
	}
}

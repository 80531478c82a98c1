/*
 * Fills a scrolling list with one thumbnail button per saved avatar file. The files come from the
 * avatars folder, which is created if absent, and from the oldTurdData/data folder if it exists.
 * Each file is parsed as JSON into an AvatarJsonDataCollection, and a click on its thumbnail hands
 * that collection to the LevelCreator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.IO;

public class LevelEditTurdList : MonoBehaviour
{
	public LevelCreator levelCreator;
	public GameObject avatarButtonPrefab;
	public Transform container;

	void Start ()
	{
		this.StartCoroutine (loadAllAvatars ());
	}

	IEnumerator loadAllAvatars ()
	{
		yield return new WaitForEndOfFrame ();
		string avatarDir = Path.Combine (Application.persistentDataPath, "avatars");
		string oldAvatarsDir = Path.Combine (Application.persistentDataPath, "oldTurdData/data");
		if (!Directory.Exists (avatarDir)) {
			Directory.CreateDirectory (avatarDir);
		}
		List<string> files = new List<string> ();
		files.AddRange (Directory.GetFiles (avatarDir));
		if (Directory.Exists (oldAvatarsDir)) {
			files.AddRange (Directory.GetFiles (oldAvatarsDir));
		}
		foreach (var file in files) {	
			string data = File.ReadAllText (file);
			AvatarJsonDataCollection collection = JsonUtility.FromJson<AvatarJsonDataCollection> (data);
			GameObject g = Instantiate<GameObject> (avatarButtonPrefab, container);
			AvatarThumbnail at = g.GetComponent<AvatarThumbnail> ();
			at.LoadImage (collection);
			at.onClick.AddListener (onThumbClick);
			// Yielding after each file spreads the loading over several frames.
			yield return new WaitForEndOfFrame ();
		}
		yield return new WaitForEndOfFrame ();
		// Once all thumbnails are in, the scroll view is set to 0, which is its bottom end.
		this.GetComponentInChildren<ScrollRect> ().verticalNormalizedPosition = 0f;
	}

	void onThumbClick (AvatarThumbnail at)
	{
		levelCreator.AddTurd (at.AvatarJsonDataCollection);
	}
}

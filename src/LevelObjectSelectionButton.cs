/*
 * Shows a LevelObject's thumbnail on a button and raises onClick with that LevelObject when the
 * button is clicked.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LevelObjectSelectionEvent : UnityEvent<LevelObject>
{
}

public class LevelObjectSelectionButton : MonoBehaviour
{
	public LevelObject levelObject;
	public LevelObjectSelectionEvent onClick;

	public Image img;

	// Use this for initialization
	void Start ()
	{
		// Start replaces onClick with a new event, so listeners must be added after Start.
		onClick = new LevelObjectSelectionEvent ();
		img.sprite = levelObject.thumbnail;
		img.preserveAspect = true;
		GetComponent<Button> ().onClick.AddListener (onButtonClick);
	}

	void OnDestroy ()
	{
		GetComponent<Button> ().onClick.RemoveListener (onButtonClick);
	}

	void onButtonClick ()
	{
		onClick.Invoke (levelObject);
	}
}

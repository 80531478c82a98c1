using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Category tabs that act as radio buttons: selecting one deselects all others in the scene.
/// </summary>
public class LevelObjectCategoryButton : MonoBehaviour
{
	public Sprite normalTexture;
	public Sprite highlightedTexture;
	public bool selectedByDefault;
	Button button;
	private bool selected;

	public bool Selected {
		get { return selected; }
		// Setting Selected also swaps the sprite; the Image is looked up here, as another tab may
		// set this one before its Start has run.
		set {
			selected = value;
			GetComponent <Image> ().sprite = selected ? highlightedTexture : normalTexture;
		}
	}

	// Use this for initialization
	void Start ()
	{
		button = GetComponent <Button> ();
		button.onClick.AddListener (onClicked);
		if (selectedByDefault) {
			// Runs the click handler so the other tabs are cleared as well.
			onClicked ();
		}
	}

	void OnDestroy ()
	{
		button.onClick.RemoveListener (onClicked);
	}

	void onClicked ()
	{
		LevelObjectCategoryButton[] levelObjectCategoryButtons = FindObjectsOfType<LevelObjectCategoryButton> ();
		foreach (var b in levelObjectCategoryButtons) {
			b.Selected = false;
		}
		Selected = true;
	}

}

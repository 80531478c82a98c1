/*
 * Level thumbnails show one saved level in a list and pass clicks on them back to whoever builds
 * the list. Awake makes the two events and finds the child image and name text. LoadImage then
 * stores the level's data and file path, sets the name, and loads the level's saved picture if one
 * exists. Clicking the thumbnail or its delete button raises onClick or onDelete with the
 * thumbnail itself as the argument.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A concrete subclass is needed for UnityEvent&lt;T&gt; to be used as a field type and to be
/// created.
/// </summary>
public class LevelThumbnailEvent : UnityEvent<LevelThumbnail> { }

/// <summary>
/// Shows one saved level's image and name and forwards click and delete to listeners.
/// </summary>
public class LevelThumbnail : MonoBehaviour
{
    private AddedLevelObjectDataCollection collection;

    public AddedLevelObjectDataCollection Collection
    {
        get { return collection; }
    }

    [HideInInspector]
    public string levelFilePath;

    public Button deleteBtn;

    public LevelThumbnailEvent onClick;
    public LevelThumbnailEvent onDelete;

    private Image img;
    private Text text;

    void Awake()
    {
        // Created in Awake so that LevelList can subscribe right after Instantiate.
        onClick = new LevelThumbnailEvent();
        onDelete = new LevelThumbnailEvent();
        // The prefab must have children named "Image" and "name", or these lookups fail.
        img = transform.Find("Image").GetComponent<Image>();
        text = transform.Find("name").GetComponent<Text>();
        GetComponent<Button>().onClick.AddListener(onButtonClick);
        // The delete button is optional; without one, onDelete is never raised.
        if (deleteBtn != null)
        {
            deleteBtn.onClick.AddListener(onDeleteClick);
        }
    }

    void OnDestroy()
    {
        onClick.RemoveAllListeners();
        onDelete.RemoveAllListeners();
    }

    void onButtonClick()
    {
        onClick.Invoke(this);
    }

    void onDeleteClick()
    {
        onDelete.Invoke(this);
    }

    /// <summary>
    /// The image is levels/images/levelName.png; without one the thumbnail keeps its sprite.
    /// </summary>
    public void LoadImage(AddedLevelObjectDataCollection data, string filePath)
    {
        collection = data;
        levelFilePath = filePath;
        text.text = data.displayName;

        // For a levelName of "castle", this gives persistentDataPath/levels/images/castle.png.
        string imagePath = Path.Combine(Path.Combine(Application.persistentDataPath, "levels"), "images");
        imagePath = Path.Combine(imagePath, data.levelName + ".png");
        if (File.Exists(imagePath))
        {
            // The 2 by 2 size is only a start, because LoadImage resizes the texture to the
            // picture's size.
            Texture2D tex = new Texture2D(2, 2);
            tex.LoadImage(File.ReadAllBytes(imagePath));
            img.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(.5f, .5f), 100);
            img.preserveAspect = true;
        }
    }
}

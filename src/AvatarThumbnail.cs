/*
 * A list entry button that shows an avatar's picture and display name and raises onClick or
 * onDelete with itself as the argument. LoadImage keeps the parsed avatar data for callers,
 * loading the PNG from disk when it exists and otherwise from the base64 copy in the JSON.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// UnityEvent whose listeners receive the thumbnail that raised it.
/// </summary>
public class AvatarThumbnailEvent : UnityEvent<AvatarThumbnail> { }

public class AvatarThumbnail : MonoBehaviour
{
    private AvatarJsonDataCollection avatarJsonDataCollection;

    public AvatarJsonDataCollection AvatarJsonDataCollection
    {
        get { return avatarJsonDataCollection; }
    }

    private Image img;
    private Text text;

    public Button deleteBtn;
    
    public AvatarThumbnailEvent onClick;

    public AvatarThumbnailEvent onDelete;

    private void Awake()
    {
        // Awake runs during Instantiate, so these events exist before AvatarList subscribes to
        // them.
        onClick = new AvatarThumbnailEvent();
        onDelete = new AvatarThumbnailEvent();
        // The prefab needs children named "Image" and "name".
        img = transform.Find("Image").GetComponent<Image>();
        text = transform.Find("name").GetComponent<Text>();
        GetComponent<Button>().onClick.AddListener(onButtonClick);
        // The delete button is optional; without one, onDelete is never raised.
        if (deleteBtn != null)
        {
            deleteBtn.onClick.AddListener(onDeleteClick);
        }
    }

    private void OnDestroy()
    {
        onClick.RemoveAllListeners();
        onDelete.RemoveAllListeners();
        GetComponent<Button>().onClick.RemoveAllListeners();
        if (deleteBtn != null)
        {
            deleteBtn.onClick.RemoveAllListeners();
        }
    }

    private void onButtonClick()
    {
        onClick.Invoke(this);
    }

    private void onDeleteClick()
    {
        onDelete.Invoke(this);
    }

    public void LoadImage(AvatarJsonDataCollection data)
    {
        avatarJsonDataCollection = data;
        Texture2D tex = null;
        byte[] bytes;
        
        var avatarDir = Path.Combine(Application.persistentDataPath, "avatars");
        // Built-in avatars take their images from a different folder under persistentDataPath.
        if (avatarJsonDataCollection.builtIn)
        {
            avatarDir = Path.Combine(Application.persistentDataPath, "oldTurdData");
        }

        var imagePath = Path.Combine(avatarDir, "images");
        imagePath = Path.Combine(imagePath, data.avatarName + ".png");

        text.text = data.displayName;

        if (File.Exists(imagePath))
        {
            bytes = File.ReadAllBytes(imagePath);
            // The 2x2 size is only a starting point; LoadImage resizes the texture to the image.
            tex = new Texture2D(2, 2);
            tex.LoadImage(bytes);
            // Sprite covers the whole texture, pivots at its center and uses 100 pixels per unit.
            img.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(.5f, .5f), 100);
            img.preserveAspect = true;
        }
        else
        {
            //trouble - image does not exist
            bytes = Convert.FromBase64String(avatarJsonDataCollection.imageb64);
            tex = new Texture2D(2, 2);
            tex.LoadImage(bytes);
            img.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(.5f, .5f), 100);
            img.preserveAspect = true;
        }
    }
}

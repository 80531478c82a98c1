using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button in the avatar creator's strip showing one part; a tap puts that part on the avatar.
/// </summary>
public class PartButton : MonoBehaviour
{
    private AvatarPart part;

    public AvatarPart Part
    {
        get { return part; }
        set
        {
            part = value;
            Image image = transform.Find("Image").GetComponent<Image>();
            image.sprite = part.thumbnail;
            image.preserveAspect = true;
        }
    }

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(onClick);
    }

    void onClick()
    {
        FindObjectOfType<AvatarCreator>().OnPartSelect(this);
    }
}

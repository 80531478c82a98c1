using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A category button in the avatar creator; a tap fills the part strip with its parts.
/// </summary>
public class PartCategoryButton : MonoBehaviour
{
    public AvatarPart[] parts;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(onClick);
    }

    void onClick()
    {
        FindObjectOfType<AvatarCreator>().OnCategorySelect(this);
    }
}

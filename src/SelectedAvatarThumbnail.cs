using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SelectedAvatarThumbnailEvent : UnityEvent<SelectedAvatarThumbnail> { }

/// <summary>
/// A turd chosen for a level; its close button asks to take it off the level.
/// </summary>
public class SelectedAvatarThumbnail : MonoBehaviour
{
    public Button closeButton;

    public SelectedAvatarThumbnailEvent onCloseClick = new SelectedAvatarThumbnailEvent();

    void Start()
    {
        closeButton.onClick.AddListener(onClose);
    }

    void onClose()
    {
        onCloseClick.Invoke(this);
    }

    void OnDestroy()
    {
        onCloseClick.RemoveAllListeners();
    }
}

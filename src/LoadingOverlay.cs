using UnityEngine;

/// <summary>
/// A full-screen overlay shown while a scene or asset loads.
/// </summary>
public class LoadingOverlay : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}

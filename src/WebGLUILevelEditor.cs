using UnityEngine;

public class WebGLUILevelEditor : MonoBehaviour
{
    private LevelPreviewProjectileFollowCam touchControl;

    /// <summary>
    /// Binds to the first LevelPreviewProjectileFollowCam found at Start; every button method below
    /// assumes one exists.
    /// </summary>
    private void Start()
    {
        touchControl = FindObjectOfType<LevelPreviewProjectileFollowCam>();
    }


    /// <summary>
    /// Held motion starts on a Down method and ends on the matching Up method.
    /// </summary>
    public void OnZoomInDown()
    {
        touchControl.StartZoomIn();
    }

    public void OnZoomOutDown()
    {
        touchControl.StartZoomOut();
    }

    public void OnZoomUp()
    {
        touchControl.StopZooming();
    }

    public void OnPanLeftDown()
    {
        touchControl.StartPanLeft();
    }

    public void OnPanRightDown()
    {
        touchControl.StartPanRight();
    }

    public void OnPanUp()
    {
        touchControl.StopPanning();
    }
}

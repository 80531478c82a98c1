/*
 * Forwards on-screen zoom and pan button presses and releases to the first
 * LevelPreviewProjectileFollowCam found at Start.
 */
using UnityEngine;

public class WebGLUILevelEditor : MonoBehaviour
{
    private LevelPreviewProjectileFollowCam followCam;

    private void Start()
    {
        followCam = FindObjectOfType<LevelPreviewProjectileFollowCam>();
    }


    public void OnZoomInDown()
    {
        followCam.StartZoomIn();
    }

    public void OnZoomOutDown()
    {
        followCam.StartZoomOut();
    }

    /// <summary>
    /// This one handler ends zooming in either direction.
    /// </summary>
    public void OnZoomUp()
    {
        followCam.StopZooming();
    }

    public void OnPanLeftDown()
    {
        followCam.StartPanLeft();
    }

    public void OnPanRightDown()
    {
        followCam.StartPanRight();
    }

    public void OnPanUp()
    {
        followCam.StopPanning();
    }
}

/*
 * Forwards on-screen zoom and pan button presses and releases to the first TouchControl found in
 * the scene at Start.
 */
using UnityEngine;

public class WebGLUI : MonoBehaviour
{
    private TouchControl touchControl;

    private void Start()
    {
        // Find the touch control script in the scene
        touchControl = FindObjectOfType<TouchControl>();
    }


    /// <summary>
    /// Each Down method starts a motion, and its matching Up method stops it.
    /// </summary>
    public void OnZoomInDown()
    {
        touchControl.StartZoomingIn();
    }

    public void OnZoomOutDown()
    {
        touchControl.StartZoomingOut();
    }

    public void OnZoomUp()
    {
        touchControl.StopZooming();
    }

    public void OnPanLeftDown()
    {
        touchControl.StartPanningLeft();
    }

    public void OnPanRightDown()
    {
        touchControl.StartPanningRight();
    }

    public void OnPanUp()
    {
        touchControl.StopPanning();
    }
}

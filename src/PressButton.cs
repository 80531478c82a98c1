using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A button that reports whether it is held down, for actions that repeat while held.
/// </summary>
public class PressButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private bool isPressed;

    public bool IsPressed
    {
        get { return isPressed; }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isPressed = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPressed = false;
    }

    private void OnDisable()
    {
        isPressed = false;
    }
}

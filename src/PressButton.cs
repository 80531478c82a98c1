using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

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
        // A switched-off button never counts as held.
        Button b = GetComponent<Button>();
        isPressed = b == null || b.interactable;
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

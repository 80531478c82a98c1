using UnityEngine;
using UnityEngine.EventSystems;

/**** The class serves to provide input blocking when the cursor is above a GameObject with
this script ****/
public class BlockInputByCanvas : EventTrigger
{
    /// <summary>
    /// Keeps game input off while the pointer is over this UI.
    /// </summary>
    public override void OnPointerEnter(PointerEventData data)
    {
        GameManager.instance.inputBlockedByCanvasUI = true;
    }

    public override void OnPointerExit(PointerEventData data)
    {
        GameManager.instance.inputBlockedByCanvasUI = false;
    }

    /// <summary>
    /// Clears the block on disable, since pointer exit does not arrive then.
    /// </summary>
    private void OnDisable()
    {
        GameManager.instance.inputBlockedByCanvasUI = false;
    }
}

/*
 * Relays a close click through onClose and keeps a selection box spawned under this overlay's
 * parent. The box is created on enable, moved and sized by UpdateSelection, and destroyed along
 * with the overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LevelEditorObjectOverlayUI : MonoBehaviour {
//Selection prefab
    public GameObject selectionBoxPrefab;

    public UnityEvent onClose;

    public Button closeButton;

    GameObject selectionBox;

    void Start () {
        // Start replaces the event, so any listener added before Start runs would be lost.
        onClose = new UnityEvent ();
    }

    public void onCloseClick () {
        onClose.Invoke ();
    }

    void OnEnable () {
        if (selectionBox == null) {
            selectionBox = Instantiate<GameObject> (selectionBoxPrefab, transform.parent);
        }
    }

    public void UpdateSelection () {
        // LevelEditor sets sizeDelta to twice the collider bounds, so halving it gives the
        // collider's own size.
        Vector2 size = GetComponent<RectTransform> ().sizeDelta * 0.5f;
        Vector3 pos = transform.localPosition;

        //Slightly closer to camera
        pos.z = 0;
//Position the selection box at the selected object position
        selectionBox.transform.localPosition = pos;

        selectionBox.GetComponent<OverlayUIDrawer> ().Setup (selectionBox.transform.position, new Vector3 (size.x, size.y, -0.01f));
    }

    void OnDestroy () {
        if (selectionBox) {
            Destroy (selectionBox);
        }
        onClose.RemoveAllListeners();
    }
}

/*
 * Builds one fill indicator per closet under this object and refreshes them whenever the
 * projectiledroppedinside event fires. Start waits briefly, then creates indicators in ascending
 * order of the closets' x position and maps each Closet to its indicator. The event handler pushes
 * every closet's amount to its indicator's SetPercentage.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class ClosetFillListUI : MonoBehaviour {
    public GameObject closetFillUIPrefab;

    Dictionary<Closet, GameObject> closetUI;

    UnityAction onProjectileDropped;

    void Awake() {
        // Stored once so the same delegate goes to both StartListening and StopListening.
        onProjectileDropped = new UnityAction (OnProjectileDropped);
    }

    IEnumerator Start() {
        // Created before the wait, so an event during the wait finds an empty map and updates
        // nothing.
        closetUI = new Dictionary<Closet, GameObject>();

        //give itween to initialize.
        yield return new WaitForSeconds (0.1f);

        Transform []closets = GameManager.instance.closets.OrderBy (c => c.position.x).ToArray ();

        foreach (Transform c in closets) {
            GameObject fillUI = Instantiate (closetFillUIPrefab);
            Transform fillUITransform = fillUI.GetComponent<Transform>();
            fillUITransform.SetParent(GetComponent<Transform>());
            fillUITransform.localScale = Vector3.one;
            // SetParent keeps the world placement, so scale is reset to one and local z to 0 to
            // sit flat in this container.
            fillUITransform.localPosition = new Vector3(fillUITransform.localPosition.x, fillUITransform.localPosition.y, 0);
            closetUI.Add (c.GetComponent<Closet>(), fillUI);
        }
    }

    void OnEnable() {
        EventManager.StartListening("projectiledroppedinside", onProjectileDropped);
    }

    void OnDisable() {
        EventManager.StopListening("projectiledroppedinside", onProjectileDropped);
    }

    void OnProjectileDropped() {
        foreach (Closet c in closetUI.Keys) {
            closetUI[c].SendMessage("SetPercentage", c.amount);
        }
    }
}

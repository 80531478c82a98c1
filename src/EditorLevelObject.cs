/*
 * Gives a level-editor object its placement flags and tracks stacking between objects.
 * CheckIfOnTop box-casts down against placed objects and the editor background. When it hits
 * another object whose top is flat and free, it links the two through attachedTo and
 * placedObjectOnTop. Validate box-casts against the background layer alone and reports whether the
 * ground collider was hit. Both calls move the object onto the edit-area layer while casting and
 * then set it to the placed-object layer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EditorLevelObject : MonoBehaviour {

    public bool immovable;
    public bool snapToGroundOnly;
    public bool snapToGroundOrObject;
    public bool flatTop;
    public bool isGroundObject;
    public bool isToilet;

    /// <summary>
    /// Is used when this object is being dragged on top of another object
    /// This object's collider is disabled for a moment so that the raycast can hit the other non-ground object.
    /// This is needed since that other object can have a flat top as well.
    /// </summary>
    public bool disableColliderWhenPlacingOthers;




    Vector3 oldStablePosition;

    public Vector3 dragStartPosition = Vector3.zero;

    [HideInInspector]
    public Vector3 OldStablePosition {
        get {
            return oldStablePosition;
        }
        set {
            oldStablePosition = value;
        }
    }




    public GameObject placedObjectOnTop;
    public GameObject attachedTo;

    /// <summary>
    /// True only for a flat-topped object that has nothing placed on it yet.
    /// </summary>
    public bool CanPlaceObjectOnTop {
        get {
            return flatTop && IsTopSpaceFree;
        }
    }
    
    public bool IsTopSpaceFree {
        get {
            return placedObjectOnTop == null;
        }
    }


    // Use this for initialization
    void Start () {
        // The two snap flags are meant to be exclusive; setting both only logs an error, and play
        // goes on.
        if (snapToGroundOnly && snapToGroundOrObject) {
            Debug.LogError("[" + gameObject.name  + "] Both snapToGroundOnly and snapToGroundOrObject are true. Only one of this should be true");
        }
	}


    public void CheckIfOnTop()
    {
        StartCoroutine(checkIfOnTopDelayed());
    }
    /// <summary>
    /// Although this is a coroutine, all its work runs in the first step, before the single yield.
    /// </summary>
    IEnumerator checkIfOnTopDelayed()
    {
        

        if (snapToGroundOnly || snapToGroundOrObject) {
            LevelEditor le = FindObjectOfType<LevelEditor>();
            gameObject.layer = le.LevelEditAreaLayer;
            int mask = LayerMask.GetMask(LayerMask.LayerToName(le.PlacedObjectLayer), LayerMask.LayerToName(le.LevelEditBgLayer));

            Bounds colliderBounds = GetComponent<Collider2D>().bounds;

            Vector3 origin = transform.position;
            // The cast starts at y = 30 and runs 1000 units down, so the first hit is the highest
            // masked collider under the object's width below that height.
            origin.y = 30f;
            
            Collider2D currentBgCollider = le.BgProperties.groundCollider;
            RaycastHit2D hit = Physics2D.BoxCast(origin, colliderBounds.size, 0f, Vector2.down, 1000f, mask);
            if (hit) {
                Debug.Log(hit.collider.transform.gameObject);
            }

            if (hit && hit.collider != GetComponent<Collider2D>() && hit.collider != currentBgCollider && hit.collider.GetComponent<EditorLevelObject>() && hit.collider.GetComponent<EditorLevelObject>().CanPlaceObjectOnTop ) {
                attachedTo = hit.collider.gameObject;
                hit.collider.GetComponent<EditorLevelObject>().placedObjectOnTop = gameObject;
            } 

            
            // The placed-object layer is set whether or not a link was made, even if the object
            // started on another layer.
            gameObject.layer = le.PlacedObjectLayer;
        }

        yield return null;
    }
    


    public bool Validate()
    {
        bool isValid = false;
        LevelEditor le = FindObjectOfType<LevelEditor>();
        gameObject.layer = le.LevelEditAreaLayer;
        int mask = LayerMask.GetMask(LayerMask.LayerToName(le.LevelEditBgLayer));

        Bounds colliderBounds = GetComponent<Collider2D> ().bounds;

        Vector3 origin = transform.position;
        origin.y = 10f;

        Collider2D currentBgCollider = le.BgProperties.groundCollider;
        RaycastHit2D hit = Physics2D.BoxCast (origin, colliderBounds.size, 0f, Vector2.down, 100f, mask);

        // Only a hit on the current background's ground collider counts; any other result returns
        // false.
        if (hit && hit.collider == currentBgCollider) {
            isValid = true;
        }

        gameObject.layer = le.PlacedObjectLayer;

        return isValid;

    }
}

using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Drives the level editor: in CAMERA mode a drag pans the camera, in OBJECT mode it moves the
/// selected object and snaps it to the ground or onto another object.
/// </summary>
public class LevelEditor : MonoBehaviour {
    /// <summary>
    /// States of the screen-edge paging machine used while dragging an object near the left or
    /// right tenth of the screen.
    /// </summary>
    public enum ObjectDragPos {
        LEFT_EDGE_ENTER, RIGHT_EDGE_ENTER, LEFT_EDGE_STAY, RIGHT_EDGE_STAY, LEFT_EDGE_EXIT, RIGHT_EDGE_EXIT,NOT_ON_EDGE
    }
    public GameObject objectOverlayUIPrefab;
    public Camera levelEditCamera;
    [SerializeField]
    [Layer]
    int levelEditAreaLayer;
//Layer for the area where which level bgs and editable objects reside.
//User will only be able to alter objects that are within the layers

    public int LevelEditAreaLayer {
        get {
            return levelEditAreaLayer;
        }
    }
    [SerializeField]
    [Layer]
    int placedObjectLayer;
//Layer of the object that has been placed within the level and can be drag-edited.

    public int PlacedObjectLayer {
        get {
            return placedObjectLayer;
        }
    }

    [SerializeField]
    [Layer]
    int placedObjectLayerNoCollision;
//Layer of the object that has been placed within the level and can be drag-edited.

    [SerializeField]
    [Layer]
    int levelEditBgLayer;
//Layer of the level bg. Confine touches to within this

    public int LevelEditBgLayer {
        get {
            return levelEditBgLayer;
        }
    }
    Vector3 targetDownStartPosition = Vector3.zero;
//Start position for the current touch

    Vector3 dragStartPosition = Vector3.zero;
//Objects and camera's drag speed
    float objectDragSpeed = .085f;
    float cameraDragSpeed = .04f;
//Current level drag edit mode
    EditMode editMode;
//Collider for the current background
    Collider2D currentBgCollider;
    BgProperties bgProperties;
    /// <summary>
    /// Setting the background also takes its ground collider and resets the camera x to the
    /// background's left scroll limit.
    /// </summary>
    public BgProperties BgProperties {
        get {
            return bgProperties;
        }
        set {
            bgProperties = value;
            currentBgCollider = bgProperties.groundCollider;
            Vector3 levelEditCamPos = levelEditCamera.transform.position;
            levelEditCamPos.x = bgProperties.cameraMoveLeftLimit;
            // The clamp is a no-op after the line above unless the right limit is below the left
            // limit.
            levelEditCamPos.x = Mathf.Clamp (levelEditCamPos.x, bgProperties.cameraMoveLeftLimit, bgProperties.cameraMoveRightLimit);
            levelEditCamera.transform.position = levelEditCamPos;
        }
    }
//Object name currently being edited
    GameObject editingObject;

    public bool CameraMovementDisabled {
        set {
            cameraMovementDisabled = value;
        }
    }

    /// <summary>
    /// Created in Awake so listeners added from other Start methods are not lost.
    /// </summary>
    void Awake () {
       objectRemoved = new LevelEditorObjectEvent ();
    }

    Canvas overlayUI;
//Related ot world drag object
    Vector3 cachedPos;
    ObjectDragPos objectDragPos;

    GameObject objToDelete;

    bool cameraMovementDisabled;

    /// <summary>
    /// Editing begins in camera scroll mode with no edge paging active.
    /// </summary>
    void Start () {
        objectDragPos = ObjectDragPos.NOT_ON_EDGE;
        editMode = EditMode.CAMERA;
        levelCreator = FindObjectOfType<LevelCreator> ();
    }
    LevelCreator levelCreator;

    public LevelEditorObjectEvent objectRemoved;
    public Transform objectsPopupParent;


    /// <summary>
    /// Drops all listeners so removed-object handlers do not outlive the editor.
    /// </summary>
    void OnDestroy () {
       objectRemoved.RemoveAllListeners ();
    }


    /// <summary>
    /// Runs as a coroutine because placement waits before probing for room.
    /// </summary>
    public void PlaceObjectForEditing (GameObject g, bool autoCorrect = true) {
        StartCoroutine (placeObjectForEditing (g, autoCorrect));
    }

    Vector3 slingPos;

    /// <summary>
    /// Scans the visible width from left to right, in steps of a third of the object's width, for
    /// the first spot where the object snaps; if none is found, the object is deleted.
    /// </summary>
    IEnumerator placeObjectForEditing (GameObject g, bool autoCorrect = true) {
        StopEditing ();
        // The short wait lets the newly spawned object and the scene settle before the sling is
        // looked up and raycasts are made.
        yield return new WaitForSeconds (0.1f);
        slingPos = FindObjectOfType<SlingshotRef> ().transform.position;
        //Get the correct z relative to the editor camera
        float Z = slingPos.z - levelEditCamera.transform.position.z;
        //Viewport coordinates to world coordinates for left viewport bounds and right bounds
        Vector3 leftPos = levelEditCamera.ViewportToWorldPoint (new Vector3 (0.0f, 20.0f, Z));
        // Viewport y of 20 lies far above the screen, so each probe starts high and the snap code
        // casts downwards from there.
        Vector3 rightPos = levelEditCamera.ViewportToWorldPoint (new Vector3 (1.0f, 20.0f, Z));
        //Get the width of the game object so that we can iterate through a grid sized width of the object
        float objectWidth = g.GetComponent<Collider2D> ().bounds.size.x;
        //World coordinates
        Vector3 size = new Vector3 (objectWidth, 0, 0);

        //indicates whether the object has been placed.
        bool placed = false;

        editingObject = g;
        EditorLevelObject l = g.GetComponent<EditorLevelObject> ();

        if (autoCorrect) {
            if (l.snapToGroundOnly || l.snapToGroundOrObject) {
                g.transform.position = leftPos;
                l.OldStablePosition = g.transform.position;
                Debug.Log ("Starting pos " + leftPos);
            
//Start placement from the very left.. work rightwards in increasing increments to ensure that the whole object doesn't overlap with another object
                Vector3 pos = leftPos;
//Iterate through the viewport width
                while (pos.x < rightPos.x) {
                    Debug.Log ("Trying "+pos);
//If both the raycasts from the left bottom edge and the right bottom edge to the ground collider
//have been touched, we can place the object
                    Vector3 validPos = getValidPosition (pos);
                    Debug.Log ("Valid pos " + validPos);
               
//No placement possible
                    if ((validPos - l.dragStartPosition).magnitude < 0.01f || validPos.y > 4.0f) {
                        Debug.Log ("Not placed");
                        placed = false;
                    } else {

                        Debug.Log ("Placed");
//Stop iteration and place item
                        g.transform.position = validPos;
                        g.layer = placedObjectLayer;
                        placed = true;
                        tweenCameraToPos (g.transform.position);
                        break;
                    }

                    // A step of width/3 means three probes per object width, e.g. a width of 1.5
                    // moves 0.5 per try.
                    pos += size / 3;
                }

                l.OldStablePosition = g.transform.position;

                if (placed) {
                    g.GetComponent<EditorLevelObject> ().OldStablePosition = g.transform.position;
                    g.layer = placedObjectLayer;
                    tweenCameraToPos (g.transform.position);
                    bringToFront (g);
                } else {
                    Debug.Log ("Cannot place object");
                    // Deletion is deferred one frame so it does not happen inside this coroutine's
                    // own placement pass.
                    StartCoroutine (cannotPlaceObject (g));
                }

//Place the object in the middle of the screen
            } else {
//Get the world coordinates from the viewport coordinates that gives a correct z coordinate
//so we know where to place the object
                l.transform.position = levelEditCamera.ViewportToWorldPoint (new Vector3 (0.5f, 0.5f, Z));
            }
        }

        // The final position becomes the fallback that later invalid drags snap back to.
        l.dragStartPosition = l.transform.position;

        StopEditing ();
    }

    /// <summary>
    /// Selects the object that could not be placed, removes it through objectRemoved and tells the
    /// player to scroll.
    /// </summary>
    IEnumerator cannotPlaceObject (GameObject g) {
        yield return new WaitForEndOfFrame ();
        editingObject = g;
        objToDelete = editingObject;
        StopEditing ();
        deleteLevelObject ();
        levelCreator.toastMsg.SendMessage ("Show", "Scroll the background to find space.");
    }

    /// <summary>
    /// Selects an object for dragging and builds its overlay UI; immovable objects are ignored.
    /// </summary>
    public void StartEditing (GameObject g) {
        StopEditing ();
        EditorLevelObject l = g.GetComponent<EditorLevelObject> ();
//No editing this object if immovable
        if (l.immovable) {
            return;
        }
        editMode = EditMode.OBJECT;
        editingObject = g;
        editingObject.layer = placedObjectLayerNoCollision;
        Bounds bounds = g.GetComponent<Collider2D> ().bounds;
//Show the Edit UI - copy, close and set selection matching this object's size
        overlayUI = Instantiate<GameObject> (objectOverlayUIPrefab, g.transform.parent).GetComponent<Canvas> ();
        alignOverlayUI ();
        // The overlay is twice the collider's size in each axis.
        overlayUI.GetComponent<RectTransform> ().sizeDelta = new Vector2 (bounds.size.x * 2.0f, bounds.size.y * 2.0f);
        overlayUI.GetComponent<LevelEditorObjectOverlayUI> ().UpdateSelection ();
        overlayUI.worldCamera = levelEditCamera;
        // The close listener is added at the end of the frame, after the overlay's Start has
        // replaced its onClose event; added earlier, it would be lost.
        StartCoroutine (addOverlayListener ());

        // This overrides the no-collision layer set a few lines up, so the selected object sits on
        // the edit-area layer while it is dragged.
        g.layer = levelEditAreaLayer;
//Update start drag position
        l.dragStartPosition = l.transform.position;

        cachedPos = l.transform.position;
        bringToFront (g);
    }

    /// <summary>
    /// Gives the object a sorting order one above the highest among all level objects, so it draws
    /// on top.
    /// </summary>
    void bringToFront (GameObject g) {
        EditorLevelObject[] levelObjects = FindObjectsOfType<EditorLevelObject> ();
        // Starting at 0 means the result is always at least 1.
        float maxOrder = 0;
        foreach (EditorLevelObject e in levelObjects) {
            if (e.GetComponent<SpriteRenderer> () && e.GetComponent<SpriteRenderer> ().sortingOrder > maxOrder) {
                maxOrder = e.GetComponent<SpriteRenderer> ().sortingOrder;
            }
        }
        g.GetComponent<SpriteRenderer> ().sortingOrder = (int)maxOrder + 1;
    }

    IEnumerator addOverlayListener () {
        yield return new WaitForEndOfFrame ();
        overlayUI.GetComponent<LevelEditorObjectOverlayUI> ().onClose.AddListener (onLevelObjectOverlayClose);
    }

    void onLevelObjectOverlayClose () {
        StartCoroutine (showDeleteObjectDialog ());
    }

    /// <summary>
    /// Remembers the object before StopEditing clears it, then waits each frame until the dialog
    /// reports a choice.
    /// </summary>
    IEnumerator showDeleteObjectDialog () {
        objToDelete = editingObject;
        StopEditing ();
        GameObject g = Instantiate (levelCreator.deleteConfirmDialogPrefab);
        DeleteConfirm dialog = g.GetComponent<DeleteConfirm> ();
        dialog.Show ();

        while (!dialog.actionCompleted) {
            yield return new WaitForEndOfFrame ();
        }

        if (dialog.accepted) {
            deleteLevelObject ();
        }
        // The dialog is destroyed whether the delete was accepted or declined.
        Destroy (g);
     }

    void deleteLevelObject () {
        objectRemoved.Invoke (objToDelete);
     }

    /// <summary>
    /// Returns the current object to the placed layer, records where it now sits as its stable
    /// position, and removes the overlay.
    /// </summary>
    public void StopEditing () {
        if (editingObject) {
            editingObject.layer = placedObjectLayer;
            editingObject.GetComponent<EditorLevelObject> ().OldStablePosition = editingObject.transform.position;
        }
        editingObject = null;
        if (overlayUI != null) {
            Destroy (overlayUI.gameObject);
        }
    }

    /// <summary>
    /// Each frame: check for pointer hits on UI, route input by edit mode, then ease the camera
    /// towards any tween target.
    /// </summary>
    void Update () {
        bool isUIEvent = false;
        PointerEventData pointerData = new PointerEventData (EventSystem.current);

        pointerData.position = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);

        List<RaycastResult> results = new List<RaycastResult> ();

        EventSystem.current.RaycastAll (pointerData, results);

//Don't process any middle events when over UI... send an UI event
        if (results.Count > 0) {
            isUIEvent = true;
        }

        bool mouseJustDown = Input.GetMouseButtonDown (0);
        bool mousePressed = Input.GetMouseButton (0);

//If editing an existing object then...
        if (editMode == EditMode.OBJECT) {
            processObjectInput (mouseJustDown, mousePressed, isUIEvent);
        } else if (editMode == EditMode.CAMERA) {
//Otherwise, i.e. in camera scroll mode
            processCameraInput (mouseJustDown, mousePressed, isUIEvent);
        }

        if (tweenCameraPos) {
            levelEditCamera.transform.position = Vector3.Lerp (levelEditCamera.transform.position, cameraTweenPos, 10f * Time.deltaTime);
            // Within 1 unit the tween stops and the camera stays where it is rather than jumping
            // to the target.
            if ((levelEditCamera.transform.position - cameraTweenPos).magnitude < 1f) {
                tweenCameraPos = false;
            }
        }
    }

    Vector3 cameraTweenPos = Vector3.zero;
    bool tweenCameraPos;

    /// <summary>
    /// Only x is tweened; the camera keeps its own y and z.
    /// </summary>
    void tweenCameraToPos (Vector3 pos) {
        cameraTweenPos = levelEditCamera.transform.position;
        cameraTweenPos.x = pos.x;
        tweenCameraPos = true;
    }

    /// <summary>
    /// Press: choose between dragging a free object and panning the camera. Release: drop the
    /// object at its last valid spot. Hold: drag the object or page at the screen edges.
    /// </summary>
    void processObjectInput (bool mouseJustDown, bool mousePressed, bool isUIEvent) {
//On start of mouse stroke.. 
        if (mouseJustDown && !isUIEvent) {
//Mouse down in bg ... stop editing
            StopEditing ();
            Debug.Log (editingObject);
            //First we find if there is an object there or not 
            Ray ray = levelEditCamera.ScreenPointToRay (Input.mousePosition);

            RaycastHit2D hit = Physics2D.GetRayIntersection (ray);

            if (hit && hit.collider != currentBgCollider) {
//Save start position of object
                targetDownStartPosition = hit.transform.localPosition;
//and start position of mouse drag
                dragStartPosition = Input.mousePosition;


                EditorLevelObject l = hit.transform.GetComponent<EditorLevelObject> ();
                // An object with something on top cannot be picked up; the press pans the camera
                // instead.
                if (l && !l.IsTopSpaceFree) {
                    //If it's on top of something else - move the camera
                    targetDownStartPosition = levelEditCamera.transform.position;
                    dragStartPosition = Input.mousePosition;
                    StopEditing ();
                    editMode = EditMode.CAMERA;
                    editingObject = null;
                } else {
//Else edit it
                    StartEditing (hit.transform.gameObject);
                }
//Mouse down in bg ... stop editing
            } else {
//I we didn't hit the target, we are moving the camera
                targetDownStartPosition = levelEditCamera.transform.position;
//and start position of mouse drag
                dragStartPosition = Input.mousePosition;
                StopEditing ();
                editMode = EditMode.CAMERA;
            }
        }

//On end of mouse stroke.. we have to re-check for object ground collisions to make sure 
//our drag doesn't place the object on top of another object!!
        if (Input.GetMouseButtonUp (0)) {
            // Must run before the drag start is reset, so the object lands on the position cached
            // during the drag.
            dropDraggingObject ();
            //Enabl;e close button again
            if (editingObject != null) {
                overlayUI.GetComponent<LevelEditorObjectOverlayUI> ().closeButton.interactable = true;
                //Show the Edit UI - copy, close and set selection matching this object's size
                alignOverlayUI ();
            }

//Reset touch starting position here after checking for ground collisions
            dragStartPosition = Vector3.zero;
//Reset start drag position

            targetDownStartPosition = Vector3.zero;
        }

        // A drag start of Vector3.zero is the "no drag active" sentinel set on release.
        if (editingObject != null && dragStartPosition != Vector3.zero) {
//The moment we move the mouse past a threshold in a edit mode, we disable the close button. This is so that we don't accidentally close it whilst doing small editing movements.
            if (Vector3.Distance (Input.mousePosition, dragStartPosition) > 0.1f && overlayUI.GetComponent<LevelEditorObjectOverlayUI> ().closeButton.interactable) {
                overlayUI.GetComponent<LevelEditorObjectOverlayUI> ().closeButton.interactable = false;
            }

//Drag beyond the small right edge
            if (Input.mousePosition.x > Screen.width * 0.9f) {
//If ENTER (i.e. haven't been paging right) start the paging timer
                if (objectDragPos == ObjectDragPos.NOT_ON_EDGE) {
                    objectDragPos = ObjectDragPos.RIGHT_EDGE_ENTER;
//If we have been stuck in the right, go to paging
                } else if (objectDragPos == ObjectDragPos.RIGHT_EDGE_ENTER) {
                    objectDragPos = ObjectDragPos.RIGHT_EDGE_STAY;
                }
//Not on right.. and on left
            } else if (Input.mousePosition.x < Screen.width * 0.1f) {
                if (objectDragPos == ObjectDragPos.NOT_ON_EDGE) {
                    objectDragPos = ObjectDragPos.LEFT_EDGE_ENTER;
                } else if (objectDragPos == ObjectDragPos.LEFT_EDGE_ENTER) {
                    objectDragPos = ObjectDragPos.LEFT_EDGE_STAY;
                }
//Not on the edges
            } else {
//On right edge.. but have exited
                if (objectDragPos == ObjectDragPos.RIGHT_EDGE_STAY) {
                    objectDragPos = ObjectDragPos.RIGHT_EDGE_EXIT;
                } else if (objectDragPos == ObjectDragPos.RIGHT_EDGE_EXIT) {
                    objectDragPos = ObjectDragPos.NOT_ON_EDGE;
                } else if (objectDragPos == ObjectDragPos.LEFT_EDGE_STAY) {
                    objectDragPos = ObjectDragPos.LEFT_EDGE_EXIT;
                } else if (objectDragPos == ObjectDragPos.LEFT_EDGE_EXIT) {
                    objectDragPos = ObjectDragPos.NOT_ON_EDGE;
                }
            }
//The object has been dragged within the screen - follow
            if (objectDragPos == ObjectDragPos.NOT_ON_EDGE) {
//Drag from touch map to object map difference = touchPos - startPos
                Vector3 touchPos = Input.mousePosition;
//The difference in touch from start
                Vector3 difference = touchPos - dragStartPosition;
//Offset z since we are working on 2D on an orthogonal plane
                difference.z = 0;

                float screenShiftDpiFactor = 1.0f;
                float screenShiftMultiplyFactor = 0.9f;

                if (Screen.dpi > 0) {
                    // Scales a 96-dpi screen to 1; Screen.dpi is 0 when unknown, so the factor
                    // then stays 1.
                    screenShiftDpiFactor = 96f / Screen.dpi;
                }
//We need to apply the screen shift to get the actual object's new location - its dpi independent now!!
                editingObject.transform.localPosition = targetDownStartPosition + difference * objectDragSpeed * screenShiftMultiplyFactor * screenShiftDpiFactor;

            }
//Object follows the mouse by shifting the camera - while scrolling right
            if (objectDragPos == ObjectDragPos.RIGHT_EDGE_STAY) {

                Vector3 delta = Vector3.right * 5.0f * Time.deltaTime;
                Vector3 pos = levelEditCamera.transform.position;
                pos += delta;
                pos.x = Mathf.Clamp (pos.x, bgProperties.cameraMoveLeftLimit, bgProperties.cameraMoveRightLimit);
                //One has to both move the camera and move the object when dragging
                if (pos.x < bgProperties.cameraMoveRightLimit) {
                    editingObject.transform.position += delta;
                }
                levelEditCamera.transform.position = pos;
            }

//Object follows the mouse by shifting the camera - while scrolling left
            if (objectDragPos == ObjectDragPos.LEFT_EDGE_STAY) {
                // Also Vector3.right; the subtraction below makes this scroll left.
                Vector3 delta = Vector3.right * 5.0f * Time.deltaTime;
                Vector3 pos = levelEditCamera.transform.position;
                pos -= delta;
                pos.x = Mathf.Clamp (pos.x, bgProperties.cameraMoveLeftLimit, bgProperties.cameraMoveRightLimit);
                //One has to both move the camera and move the object when dragging
                if (pos.x > bgProperties.cameraMoveLeftLimit) {
                    editingObject.transform.position -= delta;
                }
                levelEditCamera.transform.position = pos;
            }

            if (objectDragPos == ObjectDragPos.RIGHT_EDGE_EXIT || objectDragPos == ObjectDragPos.LEFT_EDGE_EXIT) {
//Drag from touch map to object map difference = touchPos - startPos
                dragStartPosition = Input.mousePosition;
//Reset start drag position
                targetDownStartPosition = editingObject.transform.localPosition;
            }



//If we are in object dragging mode, disable all the colliders
//from the objects;
            EditorLevelObject[] l = FindObjectsOfType<EditorLevelObject> ().Where (q=>q.disableColliderWhenPlacingOthers).ToArray();

            foreach (EditorLevelObject e in l) {
                e.GetComponent<Collider2D> ().enabled = false;
            }
//Save the valid position for object placement
            cachedPos = getValidPosition (editingObject.transform.position);

//Enable back colliders
            foreach (EditorLevelObject e in l) {
                e.GetComponent<Collider2D> ().enabled = true;
            }
//Update the old stable position - disable col - get stable pos - enable col - update old stable pos
            editingObject.GetComponent<EditorLevelObject> ().OldStablePosition = cachedPos;
//Show the Edit UI - copy, close and set selection matching this object's size
            alignOverlayUI ();
        }
    }

    /// <summary>
    /// Centres the overlay on the object's collider and pins its local z at 0.5.
    /// </summary>
    void alignOverlayUI () {
        if (editingObject && overlayUI) {
            Bounds bounds = editingObject.GetComponent<Collider2D> ().bounds;
            overlayUI.transform.position = bounds.center;
            //Align z properly to the renderer's parent z value
            Vector3 pos = overlayUI.transform.localPosition;
            pos.z = 0.5f;
            overlayUI.transform.localPosition = pos;
            overlayUI.GetComponent<LevelEditorObjectOverlayUI> ().UpdateSelection ();
        }
    }

    /// <summary>
    /// Returns where the object may rest: the given position for free objects; the ground for
    /// ground-only objects; the ground or a supporting object's top for the other snap mode.
    /// Returns dragStartPosition when the spot is rejected.
    /// </summary>
    Vector3 getValidPosition (Vector3 position) {
        float topLevel = 6f;
//Mask to raycast on the object layer or the ground layer
        EditorLevelObject l = editingObject.GetComponent<EditorLevelObject> ();

        Debug.Log ("===========");
        Debug.Log(editingObject);
        // Any earlier attachment is cleared first; it is set again only if the object snaps onto
        // another object.
        if (l.attachedTo) {
            l.attachedTo.GetComponent<EditorLevelObject> ().placedObjectOnTop = null;
        }
        l.attachedTo = null;

//If we are a free to move object, reset cached position to the entered position and bail out
        if (!l.snapToGroundOnly && !l.snapToGroundOrObject) {
            Vector3 leftBottomEdge = position;

            // Rejects positions above y 6 and any left of the slingshot.
            if (leftBottomEdge.y > topLevel) {
                Debug.Log ("Top level exceeded, snap to old");
                return l.dragStartPosition;
            }

            if (leftBottomEdge.x < slingPos.x) {
                Debug.Log ("Impossible to place to the left of sling");
                return l.dragStartPosition;
            }
            Debug.Log ("No snap");
            return position;
        } else if (l.snapToGroundOnly && !l.snapToGroundOrObject) {
            int ignoreLayerMask = LayerMask.GetMask (LayerMask.LayerToName (placedObjectLayer), LayerMask.LayerToName (levelEditBgLayer));
//We need to know the height and width of the object over the 3 raycasts to set the new object height
            Bounds b = l.GetComponent<Collider2D> ().bounds;
//Get the new valid object position from the ground collider
//Check from 50 units above to give room for large objects. 1 unit off the ground to exclude allowing to drag onto the ground
           Vector3 newTargetPos = position;
            // The box cast starts 50 units above the target so tall objects are not already
            // overlapping the ground.
            newTargetPos.y += 50;

            // The cast hits only the placed-object and background layers; any hit that is not the
            // ground collider rejects the spot.
            RaycastHit2D boundsHit = Physics2D.BoxCast (newTargetPos, b.size, 0.0f, Vector2.down, 1000, ignoreLayerMask);

            if (boundsHit && boundsHit.collider == currentBgCollider) {
                Debug.Log ("Ground collision = " + boundsHit.collider.gameObject);
//What is the offset in y between the top most point of the object and the bottom most point of the object, i.e. the object's offset
                Vector3 objectBottomOffset = b.center + Vector3.up * -b.extents.y;
//Same for the new position
                Vector3 newCollidedPosition = new Vector3 (boundsHit.point.x, boundsHit.point.y, newTargetPos.z);
//The difference in distance between the old height offset and new collided height offset
                float oldOffsetDifference = editingObject.transform.position.y - objectBottomOffset.y;
//Update the new y position by adding back the difference to the collided y position
                newCollidedPosition.y += oldOffsetDifference;
                if (newCollidedPosition.y > topLevel) {
                    Debug.Log ("Top level exceeded, snap to old");
                    return l.dragStartPosition;
                }

                if (newCollidedPosition.x < slingPos.x) {
                    Debug.Log ("Impossible to place to the left of sling");
                    return l.dragStartPosition;
                }
                return newCollidedPosition;
            }
            Debug.Log ("Back to prev pos");
//If the object is unable to place (either because it was dragged to an invalid touch position, or dragged over a valid touch position but it height is
//too short to reach the collider)
            return l.dragStartPosition;
        } else if (!l.snapToGroundOnly && l.snapToGroundOrObject) {
            int ignoreLayerMask = LayerMask.GetMask (LayerMask.LayerToName (placedObjectLayer), LayerMask.LayerToName (levelEditBgLayer));
            Bounds b = editingObject.GetComponent<Collider2D> ().bounds;
            Vector3 newTargetPos = position;
            // Unlike the ground-only case, the cast starts from a fixed height of 30 whatever the
            // position's y.
            newTargetPos.y = 30;
            RaycastHit2D boundsHit = Physics2D.BoxCast (newTargetPos, b.size, 0.0f, Vector2.down, 1000, ignoreLayerMask);
//If we hit the bg
            if (boundsHit && boundsHit.collider == currentBgCollider) {
                Debug.Log ("Ground collision = " + boundsHit.collider.gameObject + "," + boundsHit.point);
//What is the offset in y between the top most point of the object and the bottom most point of the object, i.e. the object's offset
                Vector3 objectBottomOffset = b.center + Vector3.up * -b.extents.y;
//Same for the new position
                Vector3 newCollidedPosition = new Vector3 (boundsHit.point.x, boundsHit.point.y, newTargetPos.z);
//The difference in distance between the old height offset and new collided height offset
                float oldOffsetDifference = editingObject.transform.position.y - objectBottomOffset.y;
//Update the new y position by adding back the difference to the collided y position
                newCollidedPosition.y += oldOffsetDifference;
                Debug.Log (newCollidedPosition);
                if (newCollidedPosition.y > topLevel) {
                    Debug.Log ("Top level exceeded, snap to old");
                    return l.dragStartPosition;
                }

                if (newCollidedPosition.x < slingPos.x) {
                    Debug.Log ("Impossible to place to the left of sling");
                    return l.dragStartPosition;
                }
                return newCollidedPosition;
//What if we touched an object that also allows placing other objects on top?
            }
            // A hit on another object counts only if that object allows something to be placed on
            // top.
            if (boundsHit && boundsHit.collider != currentBgCollider && boundsHit.collider.GetComponent<EditorLevelObject> () && boundsHit.collider.GetComponent<EditorLevelObject> ().CanPlaceObjectOnTop) {
                Debug.Log ("Snap to object top," + boundsHit.collider.transform.GetInstanceID ());
//What is the offset in y between the top most point of the object and the bottom most point of the object, i.e. the object's offset
                Vector3 objectBottomOffset = b.center + Vector3.up * -b.extents.y;
                //Check if we are already on an object to offset from;
                float oldOffsetDifference = editingObject.transform.position.y - objectBottomOffset.y;
//Same for the new position
                Vector3 newCollidedPosition = boundsHit.collider.transform.position;
                newCollidedPosition.y = boundsHit.point.y;
                if (boundsHit.collider.GetComponent<PlaceOnTopHelper> ()) {
                    // A PlaceOnTopHelper supplies the resting point when present; otherwise the
                    // hit object's x and the hit y are used.
                    newCollidedPosition = boundsHit.collider.GetComponent<PlaceOnTopHelper> ().Position;
                }
                Vector3 placedPosition = new Vector3 (newCollidedPosition.x, newCollidedPosition.y, newTargetPos.z);
//The difference in distance between the old height offset and new collided height offset

//Update the new y position by adding back the difference to the collided y position
                placedPosition.y += oldOffsetDifference;
                // Shifts by the gap between the sprite and collider centres, so the sprite rather
                // than the collider lines up.
                placedPosition.x += editingObject.GetComponent<SpriteRenderer> ().bounds.center.x - b.center.x;
                if (placedPosition.y > topLevel) {
                    Debug.Log ("Top level exceeded, snap to old = " + l.OldStablePosition);
                    
                    return l.dragStartPosition;
                }
                if (placedPosition.x < slingPos.x) {
                    Debug.Log ("Impossible to place to the left of sling");
                    return l.dragStartPosition;
                }
                // Links both ways, so the supporting object knows what sits on it; this is cleared
                // at the top of the next call.
                l.attachedTo = boundsHit.collider.gameObject;
                boundsHit.collider.GetComponent<EditorLevelObject> ().placedObjectOnTop = l.gameObject;
                return placedPosition;
            }
            Debug.Log ("Back to prev pos");
//If the object is unable to place (either because it was dragged to an invalid touch position, or dragged over a valid touch position but it height is
//too short to reach the collider)
            return l.dragStartPosition;
        }
//Both snap modes set - keep the entered position
        return position;
    }

    /// <summary>
    /// Moves the object to the position last cached as valid during the drag, then has it recheck
    /// what it sits on.
    /// </summary>
    void dropDraggingObject () {
        if (editingObject != null) {
            editingObject.transform.position = cachedPos;
            editingObject.GetComponent<EditorLevelObject> ().CheckIfOnTop ();
        }
    }

    //Process camera movement - no edits
    void processCameraInput (bool mouseJustDown, bool mousePressed, bool isUIEvent) {
//Don't update scroll camera if camera movement is disabled
        if (cameraMovementDisabled) {
            return;
        }
//On start of mouse stroke..
        if (mouseJustDown) {
            Debug.Log (Input.mousePosition);
//Mouse down in bg ... stop editing
            Ray ray = levelEditCamera.ScreenPointToRay (Input.mousePosition);

            RaycastHit2D hit = Physics2D.GetRayIntersection (ray);
//First, we find where the touch intersects the object
            if (!hit || (hit && hit.collider == currentBgCollider)) {
//and start position of mouse drag
                dragStartPosition = Input.mousePosition;
//Reset start drag position
                targetDownStartPosition = levelEditCamera.transform.position;
//If we hit an object...
            } else {
//Check if the object is not at the top of another object, in which case we pan the camera instead
                EditorLevelObject l = hit.transform.GetComponent<EditorLevelObject> ();
                if (l && !l.IsTopSpaceFree) {
                    targetDownStartPosition = levelEditCamera.transform.position;
//and start position of mouse drag
                    dragStartPosition = Input.mousePosition;
                } else {
                    editMode = EditMode.OBJECT;
                    targetDownStartPosition = hit.transform.localPosition;
                    dragStartPosition = Input.mousePosition;
                    StartEditing (hit.transform.gameObject);
                }
            }
        } else if (mousePressed && bgProperties) {
//Calculate drag mouse position by fetching the current mouse position - the mouse start position
//and conversion to the world drag deltas.
//Drag from touch map to object map difference = touchPos - startPos

            float screenShiftDpiFactor = 1.0f;


            if (Screen.dpi > 0) {
                screenShiftDpiFactor = 96f / Screen.dpi;
            }


            // Dragging moves the camera against the mouse direction; only x changes, clamped to
            // the background's scroll limits.
            Vector3 pos = targetDownStartPosition - (Input.mousePosition - dragStartPosition) * cameraDragSpeed * screenShiftDpiFactor;

            pos.y = levelEditCamera.transform.position.y;
            pos.z = levelEditCamera.transform.position.z;

            pos.x = Mathf.Clamp (pos.x, bgProperties.cameraMoveLeftLimit, bgProperties.cameraMoveRightLimit);
//Set the target camera position + scroll bounds check
            levelEditCamera.transform.position = pos;
        }
    }
}

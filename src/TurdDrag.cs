/*
 * Handles slingshot aiming and release for the loaded projectile. OnEnable snaps it to the launch
 * point and anchors both rope lines to the sling posts. While the pointer is held, Update clamps
 * the pull, rotates the projectile, redraws the ropes and lays pooled dots along the predicted
 * arc. On release, a weak pull returns the projectile to its rest point. A strong pull makes the
 * body dynamic, fires an impulse through the sling, attaches the boundary check and one power,
 * calls PlayableTurd.Thrown and disables this script.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class TurdDrag : MonoBehaviour 
{
    private Transform transform;
    private Rigidbody2D rigidbody;
    private bool isDragging;

    private SlingshotRef slingshotRef;
    private LevelGameplayManager levelGameplayManager;
    private Transform slingFrontTransform;
    private Transform slingBackTransform;

    private Ray slingBackToProjectile;
    private Ray rayToMouse;
    private float maxStretch = 3f;
    private float maxStretchSqr;

    private int numTrajectoryPoints = 10;
    private List <GameObject> trajectoryPoints;

    private Vector3 projectileInitPosition;
    private Vector3 startVelocity;

    private AvatarProperties data;
    private bool thrown;

    private PlayableTurd playableTurd;
    private float userCancelVelSqr = 50f;

    void Awake () {
        thrown = false;

        trajectoryPoints = new List<GameObject>();
        
        // Requires TurdDataContainer to be present already; PlayableTurd adds it before this
        // component is created.
        data = GetComponent<TurdDataContainer> ().data;

        transform = GetComponent<Transform>();
        rigidbody = GetComponent<Rigidbody2D>();
        playableTurd = GetComponent<PlayableTurd>();

        // Kinematic so gravity and collisions leave the projectile in place until release.
        rigidbody.isKinematic = true;
    }

    void OnEnable () {
        maxStretchSqr = maxStretch * maxStretch;

        slingshotRef = FindObjectOfType<SlingshotRef>();

        transform.position = slingshotRef.projectileInitPosTransform.position + playableTurd.calculateBottomOffset ();

        // This rest point is used both for the cancel reset and for the drag clamp.
        projectileInitPosition = transform.position;
        levelGameplayManager = FindObjectOfType<LevelGameplayManager>();
        lineRendererSetup();
        GetComponent<CircleCollider2D>().radius = 10f;
    }

    void OnDisable () {
        slingshotRef = null;
    }

    void OnMouseDown () {
        // Mouse messages reach a disabled script too, as after the throw.
        if (!enabled)
            return;
        isDragging = true;
        slingshotRef.lineFront.enabled = true;
        slingshotRef.lineBack.enabled = true;
        rayToMouse = new Ray (slingshotRef.slingBack.transform.position, Vector3.zero);

        slingshotRef.thread.SetActive (false);

        if(data.stretchSound)
            SoundManager.instance.PlaySingleSFX (data.stretchSound, 1f, 1f);

        for (int i = 0; i < numTrajectoryPoints; i++) {

            // Dots come hidden from the pool and are shown only once a strong enough pull computes
            // their positions; a null result from the pool is skipped.
            GameObject dotObject = PoolManager.instance.Get("Dot");
            if(dotObject != null){
                dotObject.GetComponent<SpriteRenderer>().enabled = false;
                trajectoryPoints.Insert(i, dotObject);
            }
        }

        levelGameplayManager.TurdDragging();
    } 

    void OnMouseUp () {
        if (!enabled)
            return;

        levelGameplayManager.TurdNotDragging();

        isDragging = false;
        slingshotRef.lineFront.enabled = false;
        slingshotRef.lineBack.enabled = false;

        slingshotRef.thread.SetActive (true);

        // Pull vector from the sling back to the projectile; the impulse is its negation, so it
        // points back through the sling.
        startVelocity = transform.position - slingBackTransform.position;

        clearTrajectoryPoints();

        // Weak pulls cancel: with speedMultiplier 3, a 2-unit pull gives 6 squared = 36, below 50,
        // and resets, while a 3-unit pull gives 81 and fires.
        if ((startVelocity * data.speedMultiplier).sqrMagnitude < userCancelVelSqr) {

            transform.position = projectileInitPosition;
            transform.eulerAngles = new Vector3 (0, 0, 0);
            lineRendererUpdate();
            return;
        }

        thrown = true;

        rigidbody.isKinematic = false;
        rigidbody.AddForce(-startVelocity * data.speedMultiplier, ForceMode2D.Impulse);
        GetComponent<CircleCollider2D>().radius = 4f;

        levelGameplayManager.OnProjectileThrown (gameObject);

        // POWERS TO USE
        gameObject.AddComponent<TurdBoundaryCheck>();

        // One power component is added for each listed power; the splitter builds its hidden
        // copies now, before Thrown adds rotation to this object.
        if (data.power == TurdPower.SPEEDER)
            gameObject.AddComponent<TurdPowerSpeeder>();
        else if (data.power == TurdPower.DROPDOWN)
            gameObject.AddComponent<TurdPowerDropdown>();
        else if (data.power == TurdPower.SPLITTER){

            TurdPowerSplitter splitter = gameObject.AddComponent<TurdPowerSplitter>();
            splitter.CreateSplitters();
        }
        else if (data.power == TurdPower.NONE)
            gameObject.AddComponent<TurdPowerBase>();

        GetComponent<PlayableTurd>().Thrown();

        if(data.throwSound)
            SoundManager.instance.PlaySingleSFX (data.throwSound, 1f, 1f);

        // Disabled so Update stops and the enabled checks in the mouse handlers ignore further
        // presses.
        enabled = false;
    }

    void Update()
    {
        if (isDragging) {
            drag();
            lineRendererUpdate();

        }
    }

    void drag () {
        // Original Position follows Camera
        Vector3 dragScreenSpace = Input.mousePosition;
        // Depth for ScreenToWorldPoint is the z distance from the camera container to the sling
        // back; for example, a container at -10 and a sling at 0 give 10.
        dragScreenSpace.z = -levelGameplayManager.cameraContainerTransform.position.z + slingBackTransform.position.z;
        Vector3 dragWorldSpace = levelGameplayManager.mainCamera.ScreenToWorldPoint(dragScreenSpace);
        dragWorldSpace.z = slingBackTransform.position.z;
        // Bounds
        Vector2 diff = dragWorldSpace - slingBackTransform.position;
        // Beyond 3 units (9 squared), the point is pulled back onto the ray from the sling back at
        // exactly maxStretch.
        if (diff.sqrMagnitude > maxStretchSqr) {
            rayToMouse.direction = diff;
            dragWorldSpace = rayToMouse.GetPoint (maxStretch);
        }
        // Always above inital position
        Vector3 clamp = dragWorldSpace;
        // Below the rest height the projectile must stay at least 1 unit left of the rest x, so it
        // cannot be pulled under and in front of the sling.
        if (clamp.y < projectileInitPosition.y) {
            clamp.x = Mathf.Min (projectileInitPosition.x - 1.0f, clamp.x);
        }
        transform.position = clamp;
        // Rotate projectile
        Vector3 diffToSlingback = slingBackTransform.position - transform.position;

        // Line trajectory
        Vector3 velocity = diffToSlingback * data.speedMultiplier;

        // The sprite turns to face the launch direction, from the projectile toward the sling
        // back.
        float angle = Mathf.Atan2 (velocity.y, velocity.x) * Mathf.Rad2Deg;
        transform.eulerAngles = new Vector3 (0, 0, angle);


        // Uses the same threshold as the cancel test, so dots show only for pulls that would fire;
        // dividing by mass matches how an impulse changes velocity.
        if(velocity.sqrMagnitude > userCancelVelSqr)
            setTrajectoryPoints(transform.position, velocity/rigidbody.mass);
        else{
            for (int i = 0; i < numTrajectoryPoints; i++) {
                trajectoryPoints[i].GetComponent<SpriteRenderer>().enabled = false;
            }
        }
    }

    void lineRendererSetup () {
        LineRenderer lineFront = slingshotRef.lineFront;
        LineRenderer lineBack = slingshotRef.lineBack;

        slingFrontTransform = slingshotRef.slingFront.transform;
        slingBackTransform = slingshotRef.slingBack.transform;

        lineFront.SetPosition (0, slingFrontTransform.position);
        lineBack.SetPosition (0, slingBackTransform.position);

        lineFront.sortingLayerName = slingshotRef.slingFront.sortingLayerName;
        lineBack.sortingLayerName = levelGameplayManager.LineSortingLayerName;

        lineFront.sortingOrder = (slingshotRef.slingFront.sortingOrder - 1);
        lineBack.sortingOrder = (slingshotRef.slingBack.sortingOrder - 1);

        // The rope ray starts at the back line's own transform; lineRendererUpdate aims it each
        // frame.
        slingBackToProjectile = new Ray (lineBack.transform.position, Vector3.zero);
    }

    void lineRendererUpdate () {
        // The rope end follows the slingshotOffset point in the projectile's local space, so it
        // stays attached as the projectile rotates.
        Vector3 offsetMod =  transform.TransformPoint(data.slingshotOffset);
        Vector2 diffToThrowStart = offsetMod - slingBackTransform.position;
        slingBackToProjectile.direction = diffToThrowStart;
        Vector3 ropeEnd = slingBackToProjectile.GetPoint (diffToThrowStart.magnitude);

        if(isDragging)
            slingshotRef.lineBack.SetPosition (1, ropeEnd - Vector3.forward*0.1f);
        else
            slingshotRef.lineBack.SetPosition (1, ropeEnd);

        slingshotRef.lineFront.SetPosition (1, ropeEnd);

        slingshotRef.lineFront.sortingOrder = slingshotRef.slingFront.sortingOrder - 1;
        slingshotRef.lineBack.sortingOrder = slingshotRef.slingBack.sortingOrder - 1;
    }

    /// <summary>
    /// Predicts ballistic points at 0.05 s steps from t = 0, subtracting rigidbody drag from the
    /// speed once per point. Example with speed 10 at 45 degrees and no drag: the second point is
    /// about 0.354 right and 0.341 up, with gravity taking 9.81 × 0.05² / 2 ≈ 0.012.
    /// </summary>
    void setTrajectoryPoints(Vector3 pStartPosition, Vector3 pVelocity) {
        float velocity = Mathf.Sqrt((pVelocity.x * pVelocity.x) + (pVelocity.y * pVelocity.y));
        float angle = Mathf.Rad2Deg * (Mathf.Atan2 (pVelocity.y, pVelocity.x));
        float fTime = 0;

        for (int i = 0; i < numTrajectoryPoints; i++)
        {
            velocity = velocity - rigidbody.drag;

            float dx = velocity * fTime * Mathf.Cos(angle * Mathf.Deg2Rad); 
            float dy = velocity * fTime * Mathf.Sin(angle * Mathf.Deg2Rad) - (Physics2D.gravity.magnitude * fTime * fTime / 2.0f); 

            float zPos = slingBackTransform.position.z;

            Vector3 pos = new Vector3(pStartPosition.x + dx, pStartPosition.y + dy, zPos);

            trajectoryPoints[i].transform.position = pos;
            trajectoryPoints[i].transform.localScale = Vector3.one * 0.2f;
            trajectoryPoints[i].GetComponent<SpriteRenderer>().enabled = true;

            fTime += 0.05f;
        }
    }

    void clearTrajectoryPoints(){

        for (int i = 0; i < trajectoryPoints.Count; i++) {
            // Every dot goes back to the pool and the list is emptied, so the next press starts
            // fresh.
            PoolManager.instance.Put (trajectoryPoints [i]);
        }

        trajectoryPoints.Clear ();
    }
}

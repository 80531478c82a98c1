/*
 * Drives the drag-and-release slingshot for a projectile. Mouse down starts a drag. While the
 * button is held, the projectile follows the mouse within maxStretch of the catapult, both elastic
 * lines stretch to it, and a dotted arc previews the flight. Mouse up either cancels a short pull,
 * restoring the start pose, or applies an impulse opposite the pull. The next Update then sends
 * OnThrow and disables this component.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProjectileDragging : MonoBehaviour {
    private List<GameObject> trajectoryPoints;
    private LineRenderer catapultLineFront;
    private LineRenderer catapultLineBack;
    private Transform catapultTransform;
    private Transform catapultLineFrontTransform;
    private Rigidbody2D body;
    private Transform T;
    private Ray rayToMouse;
    private Ray leftCatapultToProjectile;

    public string LineSortingLayerName;
    public float maxStretch = 3.0f;
    private float maxStretchSqr;

    /// <summary>
    /// Number of preview dots taken from the pool on each press.
    /// </summary>
    private int numTrajectoryPoints = 10;

    private Vector3 prevVelocity;
    private bool clickedOn;
    private bool thrown;
    private Vector3 startVelocity;
    private Vector3 projectileInitPosition;
    private ProjectileDataObject data;

    private void Awake() {
        T = GetComponent<Transform>();
        body = GetComponent<Rigidbody2D>();

        if ( GetComponent<DataContainer>() == null ) {
            Debug.LogError( "Data is null for " + gameObject.name + ", Please set the correct data asset for this prefab" );
        } else {
            data = (ProjectileDataObject)GetComponent<DataContainer>().data;
        }

        catapultLineFront = GameManager.instance.catapultFront.GetComponent<LineRenderer>();
        catapultLineBack = GameManager.instance.catapultBack.GetComponent<LineRenderer>();
        catapultTransform = GameManager.instance.catapult.GetComponent<Transform>();
        catapultLineFrontTransform = catapultLineFront.GetComponent<Transform>();

        trajectoryPoints = new List<GameObject>();
    }

    private void Start() {
        LineRendererSetup();
        rayToMouse = new Ray( catapultTransform.position, Vector3.zero );
        leftCatapultToProjectile = new Ray( catapultLineFrontTransform.position, Vector3.zero );
        maxStretchSqr = maxStretch * maxStretch;

        thrown = false;
        LineRendererUpdate();
    }
    private void OnEnable() {
        // Captured when enabled, which happens once the projectile reaches the catapult, so
        // cancels snap back there.
        projectileInitPosition = T.position;

        catapultLineBack.enabled = true;
        catapultLineFront.enabled = true;
        GameManager.instance.HideCatapultThread();
    }

    private void Update() {
        if ( clickedOn ) {
            Dragging();
            LineRendererUpdate();
        }

        // The throw is finished in the frame after release, once OnMouseUp has applied the
        // impulse.
        if ( thrown ) {
            if ( GetComponent<RotateToMoveDirection>() != null ) {
                GetComponent<RotateToMoveDirection>().enabled = true;
            }
            // SendMessage reaches OnThrow on ProjectileBase or its subclass on the same object.
            SendMessage( "OnThrow", startVelocity );
            catapultLineBack.enabled = false;
            catapultLineFront.enabled = false;
            GameManager.instance.ShowCatapultThread();
            enabled = false;
        }
    }

    private void LineRendererSetup() {
        catapultLineFront.SetPosition( 0, catapultLineFront.GetComponent<Transform>().position );
        catapultLineBack.SetPosition( 0, catapultLineBack.GetComponent<Transform>().position );

        catapultLineFront.sortingLayerName = LineSortingLayerName;
        catapultLineBack.sortingLayerName = LineSortingLayerName;

        catapultLineFront.sortingOrder = catapultLineFront.GetComponent<SpriteRenderer>().sortingOrder - 1;
        catapultLineBack.sortingOrder = catapultLineBack.GetComponent<SpriteRenderer>().sortingOrder - 1;
    }

    private void LineRendererUpdate() {
        // The string point is an offset in the projectile's local space, so it turns with the
        // projectile.
        Vector3 catapultToProjectile = T.TransformPoint( data.catapultStringOffset );

        Vector2 dir = catapultToProjectile - catapultLineFrontTransform.position;
        leftCatapultToProjectile.direction = dir;
        // GetPoint at the full distance lands on the string point itself.
        Vector3 holdPoint = leftCatapultToProjectile.GetPoint( dir.magnitude );

        if ( clickedOn ) {
            // While held, the front line's end is shifted 0.1 toward negative z.
            catapultLineFront.SetPosition( 1, holdPoint - Vector3.forward * 0.1f );
        } else {
            catapultLineFront.SetPosition( 1, holdPoint );
        }
        catapultLineBack.SetPosition( 1, holdPoint );

        // Lines draw one sorting order below their own sprites.
        catapultLineFront.sortingOrder = catapultLineFront.GetComponent<SpriteRenderer>().sortingOrder - 1;
        catapultLineBack.sortingOrder = catapultLineBack.GetComponent<SpriteRenderer>().sortingOrder - 1;
    }

    private void OnMouseDown() {
        // Ignored while disabled (before arrival or after the throw) and while paused.
        if ( !enabled || GameManager.instance.IsPaused() ) {
            return;
        }
        clickedOn = true;
        SendMessage( "OnDrag" );
        EventManager.TriggerEvent( "draggingprojectiledown" );
        SoundManager.instance.PlaySingleSFX( data.stretchSound, 1f, 1f );

        for ( var i = 0; i < numTrajectoryPoints; ++i ) {
            GameObject dot = PoolManager.instance.Get( "Dot" );
            if ( dot != null ) {
                // Dots stay hidden until the pull is strong enough to show an arc.
                dot.GetComponent<SpriteRenderer>().enabled = false;
                trajectoryPoints.Insert( i, dot );
            }
        }
    }

    private void OnMouseUp() {
        if ( !enabled || GameManager.instance.IsPaused() ) {
            return;
        }

        EventManager.TriggerEvent( "draggingprojectileup" );

        // Pull vector from catapult to projectile; the impulse uses its negation, so pulling back
        // and left launches up and right.
        startVelocity = T.position - catapultTransform.position;
        clickedOn = false;

        ClearTrajectoryPoints();

        if ( ( startVelocity * data.speedMultiplier ).sqrMagnitude < 1500.0f ) { // Hacky magic number to check on shortest velocity while dragging
            // A pull under the threshold counts as a cancel, and the projectile returns to its
            // start pose unrotated.
            T.position = projectileInitPosition;
            T.eulerAngles = new Vector3( 0f, 0f, 0f );

            LineRendererUpdate();
            SendMessage( "OnCancelThrow" );

            return;
        }

        thrown = true;

        // The body becomes dynamic only on a real throw.
        body.isKinematic = false;
        body.AddForce( -startVelocity * data.speedMultiplier, ForceMode2D.Impulse );
    }

    private void ClearTrajectoryPoints() {
        for ( int i = 0; i < trajectoryPoints.Count; ++i ) {
            PoolManager.instance.Put( trajectoryPoints[i] );
        }

        trajectoryPoints.Clear();
    }

    private void Dragging() {
        Vector3 mousePos = Input.mousePosition;
        // Screen depth is set to the distance from the camera container to the catapult plane, so
        // the converted point lands on that plane.
        mousePos.z = -GameManager.instance.cameraContainer.GetComponent<Transform>().position.z + catapultTransform.position.z;
        Vector3 mouseWorldPoint = GameManager.instance.cam.ScreenToWorldPoint( mousePos );
        mouseWorldPoint.z = catapultTransform.position.z;

        Vector3 catapultToMouse = mouseWorldPoint - catapultTransform.position;
        // Beyond maxStretch the point is pulled back along the catapult-to-mouse ray. For example,
        // with maxStretch 3, a mouse 5 units away is placed 3 units out in the same direction.
        if ( catapultToMouse.sqrMagnitude > maxStretchSqr ) {
            rayToMouse.direction = catapultToMouse;
            mouseWorldPoint = rayToMouse.GetPoint( maxStretch );
        }

        Vector3 projectileWorldPosition = mouseWorldPoint;
        // Below its start height, the projectile is kept at least one unit left of its start x.
        if ( projectileWorldPosition.y < projectileInitPosition.y ) {
            projectileWorldPosition.x = Mathf.Min( projectileInitPosition.x - 1f, projectileWorldPosition.x );
        }
        T.position = projectileWorldPosition;

        Vector3 velocity = catapultTransform.position - T.position;
        Vector3 finalVelocity = velocity * data.speedMultiplier;
        // Faces the launch direction, which is the reverse of the pull.
        float angle = Mathf.Atan2( finalVelocity.y, finalVelocity.x ) * Mathf.Rad2Deg;
        T.eulerAngles = new Vector3( 0f, 0f, angle );

        if ( finalVelocity.sqrMagnitude > 1500.0f ) {
            // The preview uses the impulse divided by mass, matching the velocity change an
            // impulse produces.
            SetTrajectoryPoints( T.position, finalVelocity / body.mass );
        } else {
            for ( int i = 0; i < numTrajectoryPoints; ++i ) {
                trajectoryPoints[i].GetComponent<SpriteRenderer>().enabled = false;
            }
        }
    }

    private void SetTrajectoryPoints( Vector3 pStartPosition, Vector3 pVelocity ) {
        float velocity = Mathf.Sqrt( ( pVelocity.x * pVelocity.x ) + ( pVelocity.y * pVelocity.y ) );
        float angle = Mathf.Rad2Deg * ( Mathf.Atan2( pVelocity.y, pVelocity.x ) );
        // Points are sampled at 0.1 s steps, from 0.1 to 1.0 s for ten dots.
        float fTime = 0.1f;
        for ( int i = 0; i < numTrajectoryPoints; i++ ) {
            // Drag is approximated by subtracting body.drag from the speed once per step.
            velocity -= body.drag;
            float dx = velocity * fTime * Mathf.Cos( angle * Mathf.Deg2Rad );
            // Projectile motion with gravity's magnitude pulling downward; the dots sit at z -5.
            float dy = velocity * fTime * Mathf.Sin( angle * Mathf.Deg2Rad ) - ( Physics2D.gravity.magnitude * fTime * fTime / 2.0f );
            Vector3 pos = new Vector3( pStartPosition.x + dx, pStartPosition.y + dy, -5.0f );
            trajectoryPoints[i].GetComponent<Transform>().position = pos;
            trajectoryPoints[i].GetComponent<SpriteRenderer>().enabled = true;
            fTime += 0.1f;
        }
    }
}

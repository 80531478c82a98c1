/*
 * Leaves a trail of dots behind thrown projectiles and keeps the previous throw's trail until the
 * next throw. Fifty pooled dots are made up front. While drawing, one dot per tagged projectile is
 * placed every dropDelay seconds. State events turn drawing on at "thrown" and off at
 * "waitingfornextprojectile". Power and projectile-change events re-find the tagged projectiles,
 * so split children are followed too.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

public class PreviousTrajectoryManager : MonoBehaviour {
    public GameObject dotPrefab;
    public float dropDelay = 0.1f;

    /// <summary>
    /// Dots ready for reuse, inactive and parented to this object.
    /// </summary>
    private List<Transform> freeDots;
    private List<Transform> addedDots;
    /// <summary>
    /// Dots of the last finished throw, kept until the next throw starts.
    /// </summary>
    private List<Transform> previouslyAddedDots;
    private float timeCounter;
    private UnityEngine.Events.UnityAction onProjectileChanged;
    private UnityEngine.Events.UnityAction onStateChanged;

    private Transform[] projectileTransforms;
    private bool isDrawing;

    private void Awake() {
        onProjectileChanged = new UnityEngine.Events.UnityAction( ReloadProjectiles );
        onStateChanged = new UnityEngine.Events.UnityAction( OnStateChanged );
        isDrawing = false;

        freeDots = new List<Transform>();
        addedDots = new List<Transform>();
        previouslyAddedDots = new List<Transform>();

        Transform myTransform = GetComponent<Transform>();

        for ( int i = 0; i < 50; ++i ) {
            var go = Instantiate( dotPrefab ).GetComponent<Transform>();
            freeDots.Add( go );
            go.gameObject.SetActive( false );
            go.SetParent( myTransform );
        }
    }

    private void ReloadProjectiles() {
        var gos = GameObject.FindGameObjectsWithTag( "Projectile" );
        projectileTransforms = gos.Select( go => {
            return go.GetComponent<Transform>();
        } ).ToArray();
    }

    private void OnStateChanged() {
        if ( GameManager.instance.state == "thrown" ) {
            ReloadProjectiles();
            // The old trail goes back to the pool after half a second, so it briefly overlaps the
            // new one.
            StartCoroutine( RemoveOldDots( previouslyAddedDots ) );
            isDrawing = true;
        }

        if ( GameManager.instance.state == "waitingfornextprojectile" ) {
            // A copy is taken because addedDots is cleared and refilled on the next throw; the
            // coroutine later clears this copy.
            previouslyAddedDots = new List<Transform>( addedDots );
            addedDots.Clear();
            isDrawing = false;
        }
    }

    private IEnumerator RemoveOldDots( List<Transform> oldDots ) {
        yield return new WaitForSeconds( 0.5f );
        foreach ( var t in oldDots ) {
            t.gameObject.SetActive( false );
            freeDots.Add( t );
        }
        oldDots.Clear();
    }

    private void OnEnable() {
        EventManager.StartListening( "projectilepower", onProjectileChanged );
        EventManager.StartListening( "projectilechanged", onProjectileChanged );
        EventManager.StartListening( "statechanged", onStateChanged );
    }

    private void OnDisable() {
        EventManager.StopListening( "projectilepower", onProjectileChanged );
        EventManager.StopListening( "projectilechanged", onProjectileChanged );
        EventManager.StopListening( "statechanged", onStateChanged );
    }

    private void Update() {
        if ( !isDrawing ) {
            return;
        }

        timeCounter += Time.deltaTime;
        if ( timeCounter > dropDelay ) {
            timeCounter = 0.0f;
            DropDot();
        }
    }

    private void DropDot() {
        // Destroyed projectiles compare equal to null and are skipped.
        foreach ( var projectile in projectileTransforms ) {
            if ( projectile == null ) {
                continue;
            }

            // When the pool runs dry the trail simply stops growing; no new dots are created.
            if ( freeDots.Count == 0 ) {
                return;
            }

            // Taking the first free dot reuses dots in the order they were returned.
            Transform free = freeDots[0];

            addedDots.Add( free );
            freeDots.RemoveAt( 0 );

            free.position = projectile.position;
            free.gameObject.SetActive( true );
        }
    }
}

/*
 * A projectile that splits into count copies on the first tap after being thrown. The children are
 * created hidden in Awake. On tap, each child is activated at the parent's position with the
 * parent's velocity plus a vertical offset, tracked by the camera, and tagged so the trails follow
 * it; the parent then stops and is destroyed. If the parent collides or is destroyed before
 * splitting, the hidden children go with it.
 */
using UnityEngine;

public class Splitter : ProjectileBase {
    public GameObject splitPrefab;
    public int count = 3;

    private GameObject[] children;
    private bool hasSplit;
    private bool queueDisableOnUp;

    public override void Awake() {
        base.Awake();

        children = new GameObject[count];
        for ( int it = 0; it < count; ++it ) {
            children[it] = Instantiate( splitPrefab );
            children[it].SetActive( false );
            children[it].name = "SplitterChild" + it;
        }

        hasSplit = false;
    }

    public override void Update() {
        base.Update();
        if ( !GameManager.instance.inputBlockedByCanvasUI && thrown && Input.GetMouseButtonDown( 0 ) ) {
            OnTap();
        }

        if ( queueDisableOnUp && Input.GetMouseButtonUp( 0 ) ) {
            disableCameraControlBeforeTap = false;
        }
    }

    public override void OnCollisionEnter2D( Collision2D c ) {
        base.OnCollisionEnter2D( c );
        // A collision also blocks later taps, so the unused children can be destroyed.
        if ( !hasSplit ) {
            DestroyChildren();
        }
    }

    public override void OnThrow( Vector3 startVelocity ) {
        disableCameraControlBeforeTap = true;
        base.OnThrow( startVelocity );
    }

    public void OnTap() {
        if ( !thrown || collided || hasSplit ) {
            return;
        }

        queueDisableOnUp = true;
        SoundManager.instance.PlaySingleSFX( data.powerSound, 1f, 1f );

        int baseValue = 5;
        // With count 3 the vertical offsets are -5, 0 and +5.
        int val = count / 2 * -baseValue;
        // With count 4, 4 / 2 * -5 is -10, giving offsets of -10, -5, 0 and +5.
        for ( int it = 0; it < count; ++it ) {
            children[it].tag = "Projectile";
            children[it].SetActive( true );
            var childTransform = children[it].GetComponent<Transform>();
            childTransform.position = T.position;

            var childBody = children[it].GetComponent<Rigidbody2D>();
            childBody.velocity = body.velocity + new Vector2( 0, val );
            val += baseValue;

            GameManager.instance.Track( children[it] );
        }

        // The parent is frozen and untracked so the camera follows the children.
        body.isKinematic = true;
        body.velocity = Vector3.zero;

        hasSplit = true;
        GameManager.instance.UnTrack( gameObject );
        EventManager.TriggerEvent( "projectilepower" );
        DestroyNextFrame();
    }

    private void DestroyChildren() {
        for ( int i = 0; i < children.Length; ++i ) {
            // Already destroyed slots are skipped, so repeated calls do nothing more.
            if ( children[i] == null ) {
                continue;
            }

            GameManager.instance.UnTrack( children[i] );

            Destroy( children[i] );
            children[i] = null;
        }
    }

    public override void DestroyNextFrame() {
        // After a split the children live on; only unused ones are destroyed here.
        if ( !hasSplit ) {
            DestroyChildren();
        }

        base.DestroyNextFrame();
    }
}

/*
 * Shared behavior for slingshot projectiles: sprite switching through drag, throw and cancel,
 * game-state changes, camera tracking, a random idle animation every five seconds, and destruction
 * deferred to the end of the frame. Subclasses override Awake, Update and OnThrow and call the
 * base versions. Those base versions set up the cached components and the thrown and collided
 * flags that the powers check.
 */
using System.Collections;
using UnityEngine;

public class ProjectileBase : MonoBehaviour {
    private const string ANIM_INT_IDLE = "Idle";

    public Sprite idleSprite;
    public Sprite dragSprite;
    public Sprite throwSprite;
    public float resetSpeed = 0.025f;
    private float resetSpeedSqr;

    protected ProjectileDataObject data;

    protected Rigidbody2D body;
    protected Transform T;
    protected SpriteRenderer R;
    protected ParticleSystem P;
    protected Animator A;
    protected bool collided;
    protected bool thrown;

    protected CircleCollider2D C;
    private float originalRadius;

    public bool disableCameraControlBeforeTap;

    public virtual void Awake() {
        body = GetComponent<Rigidbody2D>();
        T = GetComponent<Transform>();
        R = GetComponent<SpriteRenderer>();
        // The first child must carry the trail particle system.
        P = T.GetChild( 0 ).GetComponent<ParticleSystem>();
        C = GetComponent<CircleCollider2D>();
        A = GetComponent<Animator>();

        collided = false;
        thrown = false;

        if ( GetComponent<DataContainer>() == null ) {
            Debug.LogError( "Data is null for " + gameObject.name + ", Please set the correct data asset for this prefab" );
        } else {
            data = (ProjectileDataObject)GetComponent<DataContainer>().data;
        }

        // Squared once so Update can compare against sqrMagnitude without a square root.
        resetSpeedSqr = resetSpeed * resetSpeed;

        R.sprite = idleSprite;
        originalRadius = C.radius;
        // The collider stays five times larger until OnThrow restores originalRadius.
        C.radius *= 5f;
    }

    private void OnEnable() {
        InvokeRepeating( "ToggleIdle", 5f, 5f );
    }

    private void ToggleIdle() {
        if ( A ) {
            // Picks 0 or 1 with equal odds.
            A.SetInteger( ANIM_INT_IDLE, Random.Range( 0f, 1f ) < 0.5f ? 0 : 1 );
        }
    }

    public virtual void OnCollisionEnter2D( Collision2D c ) {
        collided = true;
    }

    public virtual void OnDrag() {
        A.enabled = false;
        R.sprite = dragSprite;
        GameManager.instance.ChangeState( "projectiledragging" );
    }

    public virtual void OnThrow( Vector3 startVelocity ) {
        C.radius = originalRadius; // reset radius
        R.sprite = throwSprite;
        thrown = true;
        // The tag lets the trajectory dots find this projectile.
        gameObject.tag = "Projectile";
        GameManager.instance.ChangeState( "thrown" );
        GameManager.instance.Track( gameObject );
        SoundManager.instance.PlaySingleSFX( data.throwSound, 1f, 1f );
        P.Play();
    }

    public virtual void OnCancelThrow() {
        A.enabled = true;
        R.sprite = idleSprite;
        gameObject.tag = "Untagged";
        GameManager.instance.ChangeState( "waitingtothrow" );
    }

    public virtual void OnOutOfBounds() {
        StopMovement();
        DestroyNextFrame();
        GameManager.instance.cameraContainer.SendMessage( "StopTween" );
    }

    public virtual void Remove() {
        StopMovement();
        DestroyNextFrame();
    }

    public virtual void Update() {
        if ( thrown ) {
            // Once speed falls below resetSpeed (0.025, squared to 0.000625), the camera stops
            // tracking the projectile. Update then stops running, so subclass tap checks stop too.
            if ( body.velocity.sqrMagnitude < resetSpeedSqr ) {
                GameManager.instance.UnTrack( gameObject );
                enabled = false;
            }
        }
    }

    public virtual void StopMovement() {
        // Making the body kinematic with zero velocity freezes it until it is destroyed.
        body.isKinematic = true;
        body.velocity = Vector3.zero;
    }

    public virtual void DestroyNextFrame() {
        StartCoroutine( _DestroyNextFrame() );
    }

    private IEnumerator _DestroyNextFrame() {
        // Destruction happens only after the current frame has finished rendering.
        yield return new WaitForEndOfFrame();

        Destroy( gameObject );
    }
}

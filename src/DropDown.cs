/*
 * A projectile that, once thrown, drops straight down on the first mouse press: its velocity is
 * zeroed and a downward impulse is applied. While it falls, each physics step casts a ray below
 * it. The first time that ray meets something other than itself or the bounds checker, a one-time
 * effect is spawned at the projectile's position.
 */
using UnityEngine;

public class DropDown : ProjectileBase {
    public Sprite powerSprite;
    public GameObject dropSpriteFxPrefab;
    public float dropDownForce = 30.0f;

    private bool hasDroppedDown;
    private bool fxAdded;
    private Collider2D projectileBoundsCheckerCollider;

    public override void Awake() {
        base.Awake();
        hasDroppedDown = false;
        fxAdded = false;
        projectileBoundsCheckerCollider = GameManager.instance.projectileBoundsChecker.GetComponent<Collider2D>();
    }

    public override void Update() {
        base.Update();
        if ( !GameManager.instance.inputBlockedByCanvasUI && thrown && Input.GetMouseButtonDown( 0 ) ) {
            OnTap();
        }
    }

    private void FixedUpdate() {
        if ( hasDroppedDown && !fxAdded ) {
            // The ray starts at the collider's lower edge and looks 18 units downward.
            RaycastHit2D hit = Physics2D.Raycast( T.position - Vector3.up * C.radius, -Vector3.up * 18.0f, 18.0f );
            if ( hit && hit.collider != C && hit.collider != projectileBoundsCheckerCollider ) {
                fxAdded = true;
                var fx = Instantiate( dropSpriteFxPrefab );
                fx.GetComponent<Transform>().position = T.position;
            }
        }
    }

    public override void OnThrow( Vector3 startVelocity ) {
        disableCameraControlBeforeTap = true;
        base.OnThrow( startVelocity );
    }

    public void OnTap() {
        // Only one drop per throw, and none after the first collision.
        if ( !thrown || collided || hasDroppedDown ) {
            return;
        }

        disableCameraControlBeforeTap = false;

        GetComponent<RotateToMoveDirection>().ResetAndDisable();
        SoundManager.instance.PlaySingleSFX( data.powerSound, 1f, 1f );
        R.sprite = powerSprite;

        hasDroppedDown = true;
        // Zeroing velocity first makes the fall straight down whatever the throw's horizontal
        // speed was.
        body.velocity = Vector3.zero;
        body.AddForce( new Vector2( 0.0f, -dropDownForce ), ForceMode2D.Impulse );
        GameManager.instance.cameraContainer.SendMessage( "StopTween" );

        EventManager.TriggerEvent( "projectilepower" );
    }
}

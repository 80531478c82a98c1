/*
 * A projectile that, once thrown, gets one extra impulse along its current direction on the first
 * mouse press. When that press is released, the camera may take control again.
 */
using UnityEngine;

public class Speeder : ProjectileBase {
    public Sprite powerSprite;
    public float speedMultiplier = 2f;

    private bool hasSpeeded;
    private bool queueDisableOnUp;

    public override void Awake() {
        base.Awake();
        hasSpeeded = false;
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

    public override void OnThrow( Vector3 startVelocity ) {
        disableCameraControlBeforeTap = true;
        base.OnThrow( startVelocity );
    }

    private void OnTap() {
        if ( !thrown || collided || hasSpeeded ) {
            return;
        }
        queueDisableOnUp = true;
        SoundManager.instance.PlaySingleSFX( data.powerSound, 1f, 1f );
        R.sprite = powerSprite;
        hasSpeeded = true;
        // The impulse is speedMultiplier along the unit velocity, so with 2 and a mass of 1 the
        // speed rises by 2 units per second.
        body.AddForce( body.velocity.normalized * speedMultiplier, ForceMode2D.Impulse );
        EventManager.TriggerEvent( "projectilepower" );
    }
}

/*
 * Lifecycle of one split-off piece. Its particles start shortly after activation, and camera
 * tracking ends once it nearly stops. Going out of bounds or being removed destroys it at the end
 * of the frame.
 */
using System.Collections;
using UnityEngine;

public class SplitterChild : MonoBehaviour {
    public float resetSpeed = 0.025f;
    private float resetSpeedSqr;

    private Rigidbody2D body;
    private ParticleSystem P;

    private void Awake() {
        body = GetComponent<Rigidbody2D>();
        P = GetComponentInChildren<ParticleSystem>();
        resetSpeedSqr = resetSpeed * resetSpeed;
    }

    private void OnEnable() {
        StartCoroutine( WaitAndEnableParticles() );
    }

    private IEnumerator WaitAndEnableParticles() {
        // Particles start 0.1 s after each activation.
        yield return new WaitForSeconds( 0.1f );
        P.Play();
    }

    public virtual void Update() {
        // Uses the squared threshold: by default 0.025 squared is 0.000625.
        if ( body.velocity.sqrMagnitude < resetSpeedSqr ) {
            GameManager.instance.UnTrack( gameObject );
            enabled = false;
        }
    }

    public void OnOutOfBounds() {
        StopMovement();
        DestroyNextFrame();
        GameManager.instance.cameraContainer.SendMessage( "StopTween" );
    }

    public void Remove() {
        DestroyNextFrame();
    }

    public virtual void StopMovement() {
        body.isKinematic = true;
        body.velocity = Vector3.zero;
    }

    public virtual void DestroyNextFrame() {
        // Untracking here covers every removal path, not only the slowdown check in Update.
        GameManager.instance.UnTrack( gameObject );
        StartCoroutine( _DestroyNextFrame() );
    }

    private IEnumerator _DestroyNextFrame() {
        yield return new WaitForEndOfFrame();
        Destroy( gameObject );
    }
}

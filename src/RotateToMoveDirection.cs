/*
 * Turns the object each frame to face the way it moved since the last recorded position. The
 * position updates only after movement, so a still object keeps its facing.
 */
using UnityEngine;

public class RotateToMoveDirection : MonoBehaviour {
    private Transform T;
    private Vector3 lastPosition;

    private void Awake() {
        T = GetComponent<Transform>();
    }

    private void OnEnable() {
        // Resetting here stops a jump made while disabled from counting as movement.
        lastPosition = T.position;
    }

    private void Update() {
        Vector3 moveDirection = ( T.position - lastPosition ).normalized;
        if ( moveDirection != Vector3.zero ) {
            float angle = Mathf.Atan2( moveDirection.y, moveDirection.x ) * Mathf.Rad2Deg;
            T.rotation = Quaternion.AngleAxis( angle, Vector3.forward );

            lastPosition = T.position;
        }
    }

    public void Reset() {
        T.eulerAngles = new Vector3( 0f, 0f, 0f );
    }

    public void ResetAndDisable() {
        Reset();
        enabled = false;
    }
}

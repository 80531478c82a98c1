/*
 * Slides the projectile in a straight line from its spawn point to the catapult's holding point
 * over moveTime seconds, then enables dragging and disables itself.
 */
using UnityEngine;

public class ProjectileMoveToCatapult : MonoBehaviour {
    public float moveTime = 1f;
    private float currentMoveTime;

    private Vector3 startPos;
    private Vector3 endPos;

    private Transform T;

    private void Start() {
        T = GetComponent<Transform>();
        startPos = T.position;
        endPos = GameManager.instance.catapultProjectileTransform.position;
    }

    private void Update() {
        currentMoveTime += Time.deltaTime;
        float time = currentMoveTime / moveTime;

        // Clamping makes the last frame land exactly on the end point.
        time = Mathf.Clamp01( time );

        T.position = Vector3.Lerp( startPos, endPos, time );

        if ( time >= 1 ) {
            GetComponent<ProjectileDragging>().enabled = true;
            enabled = false;
        }
    }
}

/*
 * Moves the object between waypoints taken from its own children, gliding toward a randomly picked
 * one and picking another when it arrives. Start reads the waypoints, and Update advances the
 * glide. A hit by a splatting projectile freezes movement for stunDelay seconds, and the glide
 * then resumes mid-leg.
 */
using UnityEngine;

[RequireComponent(typeof(ProjectileCollisionCheck))]
public class Balloon : MonoBehaviour, IProjectileCollidable {
    private float stunTimer;
    private float stunDelay = 10.0f;
    private bool stunned;
    private float moveAmt;
    private float moveSpeed = 0.1f;
    private Vector3 startPos;
    private Vector3 nextPos;
    private Transform T;
    Vector3[] positions;

    void Start() {
        T = GetComponent<Transform>();
        positions = new Vector3[T.childCount];
        for (int c = 0; c < positions.Length; c++)
        {
            positions[c] = T.GetChild(c).position;
            // World positions are read first, then the children are destroyed so they no longer
            // ride along with the balloon; Unity defers the destruction, so the child indices stay
            // valid through the loop.
            Destroy(T.GetChild(c).gameObject);
        }
        startPos = T.position;
        nextPos = GetRandomPos();
        moveAmt = 0;
        stunned = false;
    }

    Vector3 GetRandomPos ()
    {
        return positions[Random.Range(0, positions.Length)];
    }

    void Update() {
        if (stunned) {
            stunTimer -= Time.deltaTime;
            if (stunTimer <= 0)
                stunned = false;
            return;
        }

        // At 0.1 per second each leg lasts ten seconds; at 60 fps each frame adds about 0.0017.
        moveAmt += moveSpeed * Time.deltaTime;
        moveAmt = Mathf.Clamp01(moveAmt);
        if (moveAmt >= 1) {
            // The next leg starts from the current position, so the balloon never jumps, and the
            // random pick may repeat the same waypoint.
            startPos = T.position;
            nextPos = GetRandomPos();
            moveAmt = 0;
        }
        T.position = Vector3.Lerp (startPos, nextPos, moveAmt);
    }

    public void OnProjectileHit(CollisionData c)
    {
        GameObject obj = c.collision2d.gameObject;
        ProjectileCollidedMarker marker = obj.GetComponent<ProjectileCollidedMarker>();
        // The marker makes each projectile count only once, even if it touches several
        // collidables.
        if (marker.hasCollided) return;
        marker.hasCollided = true;
        if (obj.GetComponent<Splat>())
        {
            Stun();
            obj.SendMessage("DoSplat", c);
        }
        else
        {
            obj.SendMessage("Remove");
        }
        GameManager.instance.ProjectileCollided();
    }

    void Stun() {
        stunned = true;
        stunTimer = stunDelay;
    }
}

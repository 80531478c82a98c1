/*
 * Waits delay seconds, then flies in a straight line from its start to its first child's position
 * and snaps back to the start on arrival, repeating forever. Unlike the other animals it has no
 * stun: a hit only splats or removes the projectile.
 */
using UnityEngine;

[RequireComponent(typeof(ProjectileCollisionCheck))]
public class Parrot : MonoBehaviour, IProjectileCollidable {
    public AudioClip projectileHitSound;

    Vector3 startPos;
    Vector3 targetPos;

    public float delay = 10.0f;
    private float timer;
    private float originalFlyTime = 8.0f;
    private float thisFlyTime;
    private float currentTime;
    private bool isFlying;
    Transform T;

    void Awake() {
        T = GetComponent<Transform>();
        startPos = T.position;
        // Both positions are captured once in world space, so the child moving along with the
        // parrot does not shift the target.
        targetPos = T.GetChild(0).position;
    }

    void Update() {
        if (isFlying) {
            currentTime += Time.deltaTime;
            // Flight time is 8 plus a random -2 to 2 seconds; with 7 seconds, t reaches 0.5 after
            // 3.5 seconds, the halfway point.
            float t = currentTime / thisFlyTime;
            t = Mathf.Clamp01(t);
            T.position = Vector3.Lerp(startPos, targetPos, t);
            if (t >= 1) {
                isFlying = false;
                T.position = startPos;
            }
        } else {
            // The wait timer only advances while the parrot is not flying, so each wait starts
            // after the previous flight ends.
            timer += Time.deltaTime;
            if (timer > delay) {
                timer = 0;
                currentTime = 0;
                thisFlyTime = originalFlyTime + Random.Range(-2.0f, 2.0f);
                isFlying = true;
            }
        }
    }

    public void OnProjectileHit(CollisionData c)
    {
        GameObject obj = c.collision2d.gameObject;
        ProjectileCollidedMarker marker = obj.GetComponent<ProjectileCollidedMarker>();
        if (marker.hasCollided) return;
        marker.hasCollided = true;
        if (obj.GetComponent<Splat>())
        {
            // The splat plays its own sound only when no hit clip is set, so one sound plays per
            // splat hit.
            Splat.SplatOptions options = new Splat.SplatOptions() { collisionData = c, playSplatSound = projectileHitSound == null };
            if (projectileHitSound != null)
            {
                SoundManager.instance.PlaySingleSFX(projectileHitSound, 0.8f, 1.2f);
            }
            obj.SendMessage("DoSplat", options);
        }
        else
        {
            obj.SendMessage("Remove");
        }
        GameManager.instance.ProjectileCollided();
    }
}

/*
 * Fires the Animator's Jump trigger every five seconds and pauses that rhythm while stunned. A
 * splatting projectile plays the optional hit clip and stuns the goat for ten seconds. Other
 * projectiles are only removed, and each projectile counts once through its collided marker.
 */
using UnityEngine;

[RequireComponent(typeof(ProjectileCollisionCheck))]
public class Goat : MonoBehaviour, IProjectileCollidable {
    public AudioClip projectileHitSound;

    private float stunTimer;
    private float stunDelay = 10.0f;
    private bool stunned;

    private float jumpTimer;
    private float jumpDelay = 5.0f;
    private Animator A;

    private const string ANIM_TRIGGER_JUMP = "Jump";

    void Start()
    {
        jumpTimer = 0;
        // GetComponentInParent checks this object first, then its ancestors.
        A = GetComponentInParent<Animator>();
        stunned = false;
    }

    void Update()
    {
        if (stunned)
        {
            stunTimer -= Time.deltaTime;
            if (stunTimer <= 0)
                stunned = false;
            return;
        }

        jumpTimer += Time.deltaTime;
        // The comparison is strict, so the jump fires on the first frame after five seconds pass,
        // and the leftover time is dropped when the timer resets to 0.
        if (jumpTimer > jumpDelay)
        {
            jumpTimer = 0;
            A.SetTrigger(ANIM_TRIGGER_JUMP);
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
            Stun();
            obj.SendMessage("DoSplat", new Splat.SplatOptions() { collisionData = c, playSplatSound = false });
        }
        else
        {
            obj.SendMessage("Remove");
        }
        GameManager.instance.ProjectileCollided();
    }

    void Stun()
    {
        if (projectileHitSound != null)
        {
            SoundManager.instance.PlaySingleSFX(projectileHitSound, 0.8f, 1.1f);
        }
        stunned = true;
        stunTimer = stunDelay;
    }
}

/*
 * Alternates a monkey between two poses through the Animator's Hang bool: ten seconds with Hang
 * false, then seven with it true, a seventeen-second cycle. Update adds frame time toward the
 * current state's limit, and ChangeState resets the timer on each switch. A splatting projectile
 * plays the optional hit clip and stuns the monkey for five seconds, freezing the cycle until the
 * stun ends.
 */
using UnityEngine;

[RequireComponent(typeof(ProjectileCollisionCheck))]
public class HangingMonkey : MonoBehaviour, IProjectileCollidable {
    public AudioClip projectileHitSound;

    private float stunTimer;
    private float stunDelay = 5.0f;
    private bool stunned;

    private const string STATE_DOWN = "statedown";
    private const string STATE_UP = "stateup";

    private const string ANIM_BOOL_DOWN = "Hang";

    private string state;

    private float upTime = 10.0f;
    private float downTime = 7.0f;

    private float timer;

    private Animator A;

    void Start() {
        timer = 0;
        A = GetComponent<Animator>();
        ChangeState(STATE_UP);
        stunned = false;
    }

    void Update() {
        if (stunned) {
            stunTimer -= Time.deltaTime;
            if (stunTimer <= 0)
                stunned = false;
            return;
        }

        timer += Time.deltaTime;
        if (state == STATE_DOWN && timer >= downTime) {
            ChangeState(STATE_UP);
        }
        if (state == STATE_UP && timer >= upTime) {
            ChangeState(STATE_DOWN);
        }
    }

    void ChangeState(string s) {
        // The guard stops a repeated state from resetting the timer; state starts null, so the
        // call from Start always applies.
        if (state == s) return;
        state = s;
        timer = 0;
        if (state == STATE_DOWN) {
            A.SetBool(ANIM_BOOL_DOWN, true);
        }
        if (state == STATE_UP) {
            A.SetBool(ANIM_BOOL_DOWN, false);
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
            // The splat's own sound is disabled because Stun already plays the hit clip.
            obj.SendMessage("DoSplat", new Splat.SplatOptions() { collisionData = c, playSplatSound = false });
        }
        else
        {
            obj.SendMessage("Remove");
        }
        GameManager.instance.ProjectileCollided();
    }

    void Stun() {
        if (projectileHitSound != null) {
            SoundManager.instance.PlaySingleSFX(projectileHitSound, 0.8f, 1.2f);
        }
        stunned = true;
        stunTimer = stunDelay;
    }
}

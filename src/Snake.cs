/*
 * Keeps a snake down for five seconds and raises it for one through the Animator's Up bool, so it
 * is exposed one sixth of each six-second cycle. Update times the current state, and ChangeState
 * resets that timer on every switch. A splatting projectile plays the optional hit clip and stuns
 * the snake for two seconds, freezing it in its current pose.
 */
using UnityEngine;

[RequireComponent(typeof(ProjectileCollisionCheck))]
public class Snake : MonoBehaviour, IProjectileCollidable {
    public AudioClip projectileHitSound;

    private float stunTimer;
    private float stunDelay = 2.0f;
    private bool stunned;

    private const string STATE_DOWN = "statedown";
    private const string STATE_UP = "stateup";

    private const string ANIM_BOOL_UP = "Up";

    private string state;

    private float upTime = 1.0f;
    private float downTime = 5.0f;

    private float timer;

    private Animator A;

    void Start() {
        timer = 0;
        A = GetComponent<Animator>();
        ChangeState(STATE_DOWN);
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
        // Right after switching to up the timer is 0, so this check cannot flip the snake back
        // down in the same frame.
        if (state == STATE_UP && timer >= upTime) {
            ChangeState(STATE_DOWN);
        }
    }

    void ChangeState(string s) {
        if (state == s) return;
        state = s;
        timer = 0;
        if (state == STATE_DOWN) {
            A.SetBool(ANIM_BOOL_UP, false);
        }
        if (state == STATE_UP) {
            A.SetBool(ANIM_BOOL_UP, true);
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
            // Sound is off here because Stun plays the hit clip instead.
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

/*
 * One-shot button for a projectile. SetData assigns its data and makes the image opaque, and the
 * idle animation is re-rolled every five seconds. A click during the waiting state launches the
 * projectile at the pointer and destroys the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProjectileButtonUI : MonoBehaviour {

    public AudioClip[] tapSounds;

    ProjectileDataObject data;
    Image I;

    Animator A;
    const string ANIM_INT_IDLE = "Idle";

    void Awake() {
        I = GetComponent<Image>();
        A = GetComponent<Animator>();
    }

    void OnEnable() {
        InvokeRepeating("ToggleIdle", 5.0f, 5.0f);
    }

    void ToggleIdle() {
        if (A) {
            // Each tick picks Idle 0 or 1 with equal odds.
            A.SetInteger(ANIM_INT_IDLE, (Random.Range(0.0f, 1.0f) < 0.5f)?0:1 );
        }
    }

    public void SetData(ProjectileDataObject d) {
        data = d;
        Color c = I.color;
        c.a = 1.0f;
        I.color = c;
    }

    public void OnClick() {
        // Clicks in any other GameManager state are ignored without playing a sound.
        if (GameManager.instance.state != "waitingfornextprojectile") return;

        //play sound
        SoundManager.instance.PlayRandomSFX(tapSounds, 0.7f, 1.5f);

        Vector3 cameraOffset = Input.mousePosition;
        //The -catapult and +camera offset z value was empirically derived.
        //Camera follows catapult in z. Need to overcome this.
        cameraOffset.z = -GameManager.instance.cameraContainer.GetComponent<Transform>().position.z + GameManager.instance.catapultProjectileTransform.position.z;
        Vector3 mouseWorldPos = GameManager.instance.cam.ScreenToWorldPoint (cameraOffset);
        mouseWorldPos.z = GameManager.instance.catapultProjectileTransform.position.z;
        GameManager.instance.UseProjectile (data, mouseWorldPos);
        // The button is used up once its projectile is launched.
        Destroy (gameObject);
    }
}

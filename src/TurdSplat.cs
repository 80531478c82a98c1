/*
 * Leaves splatter where a projectile hits and then removes the projectile. Splat expects
 * collision2d.collider to be the projectile, holding a TurdDataContainer, and otherCollider to be
 * the struck surface; ground objects send the collision to splatOnGround instead. Both paths scale
 * the splatter by impact speed and hand the projectile to the gameplay manager for removal.
 */
using UnityEngine;

public class TurdSplat : MonoBehaviour 
{
    private Transform transform;
    private LevelGameplayManager levelGameplayManager;

    [SerializeField]
    private bool isGround;

    void Start () {
        transform = GetComponent<Transform>();
        levelGameplayManager = FindObjectOfType<LevelGameplayManager>();
    }

    public void Splat(Collision2D collision2d) {
        GameObject collider = collision2d.collider.gameObject;
        GameObject otherCollider = collision2d.otherCollider.gameObject;

        Vector3 v = collision2d.relativeVelocity;

        if (isGround) {
            splatOnGround(collision2d);
            return;
        }

        AvatarProperties data = collider.GetComponent<TurdDataContainer>().data;

        if(data.splatSound)
            SoundManager.instance.PlaySingleSFX (data.splatSound, 1f, 1f);

        GameObject particles = PoolManager.instance.Get("CollisionParticle");
        particles.transform.position = collider.transform.position;

        ParticleSystem[] psList = particles.GetComponentsInChildren<ParticleSystem>();
        if(psList != null){
            for (int i = 0; i < psList.Length; i++) {
                psList [i].startColor = data.splatColor;
            }
        }

        // Scale rises with squared relative speed: 500 gives 0.5, 3600 gives 2 and 2050 gives
        // 1.25; Lerp clamps values outside that range.
        float t = Mathf.Lerp(0.5f, 2f, (v.sqrMagnitude - 500f) / 3100f);

        Vector3 pos = collider.transform.position;

        GameObject splatterObject = Instantiate(levelGameplayManager.splatterPrefab);
        splatterObject.GetComponent<SpriteRenderer>().material.SetColor("_Color", data.splatColor);
        // The splatter is drawn one order above the surface sprite when the surface has one.
        if(otherCollider.GetComponent<SpriteRenderer>() != null)
            splatterObject.GetComponent<SpriteRenderer>().sortingOrder = (otherCollider.GetComponent<SpriteRenderer>().sortingOrder + 1);


        Transform sTransform = splatterObject.GetComponent<Transform>();
        sTransform.position = pos;
        sTransform.localScale = new Vector3(t, t, t);
        // Parented after placing, so its world position holds; local z is then zeroed so it sits
        // in the surface's plane.
        sTransform.SetParent(otherCollider.GetComponent<Transform>());
        sTransform.localPosition = new Vector3(sTransform.localPosition.x, sTransform.localPosition.y, 0f);

        levelGameplayManager.RemoveProjectile(collider);
    }

    private void splatOnGround(Collision2D collision2d) {
        GameObject collider = collision2d.collider.gameObject;
        GameObject otherCollider = collision2d.otherCollider.gameObject;

        AvatarProperties data = collider.GetComponent<TurdDataContainer>().data;

        // Velocity, squared as in Splat
        float magnitude = collision2d.relativeVelocity.sqrMagnitude;
        float t = Mathf.Lerp(0.5f, 2f, (magnitude - 500f) / 3100f);

        GameObject splatterObject = Instantiate(levelGameplayManager.groundSplatterPrefab);
        Transform sTransform = splatterObject.GetComponent<Transform>();
        // Ground splatter is twice as wide as it is tall.
        sTransform.localScale = new Vector3(t*2f, t, t);
        sTransform.position = collider.transform.position;

        SpriteRenderer sr = splatterObject.GetComponent<SpriteRenderer>();
        sr.color = data.splatColor;
        // Height is read after scaling; the splatter is then lowered by that amount in this
        // object's local space.
        float height = sr.bounds.size.y;
        sr.sortingLayerName = "Foreground";
        // Parented to this ground object rather than to otherCollider.
        sTransform.SetParent(transform);
        sTransform.localPosition = new Vector3(sTransform.localPosition.x, sTransform.localPosition.y - height, 0);

        levelGameplayManager.RemoveProjectile(collider);
    }
}

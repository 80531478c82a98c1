/*
 * Registers its object with GameManager, and when a collider on a layer in projectileLayer leaves
 * its trigger, reports the projectile as out of bounds.
 */
using UnityEngine;

public class ProjectileBoundsChecker : MonoBehaviour {
    public LayerMask projectileLayer;

	void Awake ()
    {
        GameManager.instance.projectileBoundsChecker = gameObject;
    }

    void OnTriggerExit2D (Collider2D other)
    {
        // For example, layer 8 gives 1 << 8 = 256, and the AND keeps that bit only when the mask
        // includes layer 8.
        int projectileLayerInt = 1 << other.gameObject.layer;
        if ( ( projectileLayer.value & projectileLayerInt ) > 0) {
            GameManager.instance.ProjectileOutOfBounds();
            other.gameObject.SendMessage("OnOutOfBounds");
        }
    }
}

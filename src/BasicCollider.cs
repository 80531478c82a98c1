/*
 * Handles a projectile striking this object. The first hit from each projectile either splats it
 * or removes it, then reports the collision to the game manager. If a hit sound is set, it plays
 * that sound instead of the splat's own.
 */
using UnityEngine;

[RequireComponent(typeof(ProjectileCollisionCheck))]
public class BasicCollider : MonoBehaviour, IProjectileCollidable {
    public AudioClip projectileHitSound;
    public void OnProjectileHit( CollisionData c ) {
        GameObject target = c.collision2d.gameObject;

        ProjectileCollidedMarker marker = target.GetComponent<ProjectileCollidedMarker>();
        // The marker turns later contacts from the same projectile into no-ops.
        if ( marker.hasCollided ) {
            return;
        } else {
            marker.hasCollided = true;
        }

        if ( target.GetComponent<Splat>() ) {
            var splatOptions = new Splat.SplatOptions();
            splatOptions.collisionData = c;
            splatOptions.playSplatSound = projectileHitSound == null;
            if ( projectileHitSound != null ) {
                SoundManager.instance.PlaySingleSFX( projectileHitSound, 0.8f, 1.2f );
            }
            target.SendMessage( "DoSplat", splatOptions );
        } else {
            target.SendMessage( "Remove" );
        }

        GameManager.instance.ProjectileCollided();
    }
}

/*
 * Ground's reaction to projectile hits: the first contact from each projectile removes it.
 * Splatting projectiles also leave a colored splatter decal, parented to the ground and sized by
 * impact speed.
 */
using UnityEngine;

[RequireComponent(typeof(ProjectileCollisionCheck))]
public class Ground : MonoBehaviour, IProjectileCollidable {
    public void OnProjectileHit( CollisionData c ) {
        GameObject target = c.collision2d.gameObject;

        ProjectileCollidedMarker marker = target.GetComponent<ProjectileCollidedMarker>();
        if ( marker.hasCollided ) {
            return;
        } else {
            marker.hasCollided = true;
        }

        if ( target.GetComponent<Splat>() ) {
            CreateSplatter(
                target.GetComponent<Transform>().position - Vector3.up * 3.0f,
                c.collision2d.relativeVelocity.sqrMagnitude,
                target.GetComponent<Splat>().GetSplatColor()
            );
            target.SendMessage( "PlaySplatSound" );
            target.SendMessage( "Remove" );
        } else {
            target.SendMessage( "Remove" );
        }

        GameManager.instance.ProjectileCollided();
    }

    private void CreateSplatter( Vector3 position, float magnitude, Color splatColor ) {
        // Squared relative speed maps linearly to a scale from 0.5 to 2.0, clamped by Lerp: 500
        // gives 0.5, 2050 gives 1.25, and 3600 or more gives 2.0. The decal is twice as wide as it
        // is tall.
        float size = Mathf.Lerp( 0.5f, 2.0f, ( magnitude - 500f ) / 3100f );
        GameObject splatter = Instantiate( GameManager.instance.groundSplatterPrefab );
        Transform splatTransform = splatter.GetComponent<Transform>();
        splatTransform.localScale = new Vector3( size * 2, size, size );
        splatTransform.position = position;
        splatter.GetComponent<SpriteRenderer>().color = splatColor;
        splatTransform.SetParent( gameObject.GetComponent<Transform>() );
        // Z is reset to zero after parenting so the decal sits in the ground's plane.
        splatTransform.localPosition = new Vector3( splatTransform.localPosition.x, splatTransform.localPosition.y, 0.0f );
    }
}

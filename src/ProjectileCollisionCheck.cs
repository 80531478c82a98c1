/*
 * Wraps each 2D collision or trigger entry in a CollisionData and sends OnProjectileHit to this
 * object, but only when the other object is tagged Projectile.
 */
using UnityEngine;

// Turns collision and trigger info from projectiles into an OnProjectileHit message on this object
public class ProjectileCollisionCheck : MonoBehaviour {	
	
	void OnCollisionEnter2D(Collision2D c)
	{
		GameObject g = c.gameObject;
		
		CollisionData data = new CollisionData();
		data.collision2d=c;
		data.obstacle=this.gameObject;
		
		if (g.CompareTag("Projectile"))
		{			
			gameObject.SendMessage("OnProjectileHit", data);
		}
		
		// Shakes the camera on every collision, including ones with objects that are not
		// projectiles.
		GameManager.instance.cam.SendMessage("DoHalfShake");
	}
	
	void OnTriggerEnter2D(Collider2D c)
	{
		GameObject g = c.gameObject;
		
		CollisionData data = new CollisionData();
		// Only collider2d is set here, so receivers must read the field that matches the path.
		data.collider2d=c;
		data.obstacle=this.gameObject;
		if (g.CompareTag("Projectile"))
		{			
			gameObject.SendMessage("OnProjectileHit", data);
		}
	}	
}

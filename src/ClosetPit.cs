/*
 * Routes projectile contacts on this object to its parent: while open they count as drops inside,
 * and after DisableTrigger they count as ordinary hits.
 */
using UnityEngine;

[RequireComponent(typeof(ProjectileCollisionCheck))] // will automatically add the component if its missing
public class ClosetPit : MonoBehaviour, IProjectileCollidable {	

	Transform parent;
	bool isClosed;

	void Start () {	
		parent = GetComponent<Transform>().parent;
	}
	
	public void OnProjectileHit(CollisionData c)
	{
		if (isClosed)
		{
			parent.gameObject.SendMessage("OnProjectileHit", c);			
		}	
		else
		{
			parent.gameObject.SendMessage("OnDroppedInside", c);
		}
	}
	
	public void DisableTrigger()
	{
		isClosed = true;
		// A non-trigger collider is solid, so projectiles now bounce off instead of entering.
		GetComponent<Collider2D>().isTrigger = false;
	}
}

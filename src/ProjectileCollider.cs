/*
 * Forwards every 2D collision on this object to the LevelGameplayManager found in Awake.
 */
using UnityEngine;

public class ProjectileCollider : MonoBehaviour 
{
	LevelGameplayManager levelGameplayManager;

	void Awake()
	{
		levelGameplayManager = FindObjectOfType<LevelGameplayManager>();
	}

	void OnCollisionEnter2D(Collision2D collision2d) 
	{
		levelGameplayManager.OnProjectileCollidedWithObstacle(collision2d);
	}

}

/*
 * Constant prefab names, matching how PoolManager keys its pools by prefab name.
 */
using UnityEngine;

public class PoolPrefabNames {

	public const string DOT_PREFAB = "Dot";
	public const string COLLISION_PARTICLE_PREFAB = "CollisionParticle";

	public const string CLOSET_FILL_FX_PREFAB = "ClosetFillFX";

}

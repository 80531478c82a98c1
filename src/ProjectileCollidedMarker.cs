/*
 * Per-projectile flag that lets collidables handle only its first hit.
 */
using UnityEngine;

public class ProjectileCollidedMarker : MonoBehaviour {
    [HideInInspector]
    public bool hasCollided;
}

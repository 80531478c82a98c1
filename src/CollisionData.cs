using UnityEngine;

/// <summary>
/// A projectile's hit on an obstacle: the collision or the trigger collider it came from, and the
/// obstacle hit.
/// </summary>
public class CollisionData
{
    public Collision2D collision2d;
    public Collider2D collider2d;
    public GameObject obstacle;
}

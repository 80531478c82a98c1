/// <summary>
/// An object that reacts when a projectile hits it.
/// </summary>
public interface IProjectileCollidable
{
    void OnProjectileHit(CollisionData c);
}

/*
 * Removes a projectile through the gameplay manager once its x passes the follow camera's right
 * bound.
 */
using UnityEngine;

public class TurdBoundaryCheck : MonoBehaviour 
{
    private LevelPreviewProjectileFollowCam projectileFollowCam;
    private LevelGameplayManager levelGameplayManager;
    private Transform transform;

    void Start () {
        transform = GetComponent<Transform>();
        levelGameplayManager = FindObjectOfType<LevelGameplayManager>();
        projectileFollowCam = FindObjectOfType<LevelPreviewProjectileFollowCam>();
    }

    void Update () {
        // Only the right edge is tested; leaving by the left, top or bottom does not trigger
        // removal.
        if (transform.position.x > projectileFollowCam.RightBounds) {
            levelGameplayManager.RemoveProjectile(this.gameObject);
        }
    }
}

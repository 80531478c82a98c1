/*
 * Per-projectile asset listing the visuals, prefabs, catapult tuning and sounds. Splat reads
 * splatColor to tint its particles and splatter, and splatSound for its impact. ProjectileButtonUI
 * hands the whole asset to GameManager when the projectile is launched.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Projectiles/CreateProjectileData", fileName = "ProjectileData.asset")]
public class ProjectileDataObject : ScriptableObject {
    public string                 id;
    public float                  speedMultiplier = 1.0f;
    public Sprite                 icon;
    public GameObject             buttonPrefab;
    public GameObject             prefab;
    public Color32                splatColor;
    public Vector3                catapultStringOffset = new Vector3(0.0f, 0.0f, 0.0f);
    public float                  stringExtend = 0.54f;
    public AudioClip              throwSound;
    public AudioClip              powerSound;
    public AudioClip              splatSound;
    public AudioClip              stretchSound;
}

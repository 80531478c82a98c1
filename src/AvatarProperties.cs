using UnityEngine;

/// <summary>
/// This contains information that affects the game mechanics of an avatar. Like available power, materials, sounds etc
/// </summary>
[CreateAssetMenu(fileName= "AvatarProperties",menuName = "Create Avatar Properties")]
public class AvatarProperties : ScriptableObject 
{
    public TurdPower power;
    public AudioClip throwSound;
    public AudioClip powerSound;
    public AudioClip splatSound;
    public AudioClip stretchSound;
    public AudioClip dropSound;
    public AudioClip[] tapSounds;
    public Vector3 slingshotOffset = Vector3.zero;
    /// <summary>
    /// Scales the avatar's throw speed; 1 leaves it unchanged.
    /// </summary>
    public float speedMultiplier = 1;

    public Color splatColor = Color.yellow; 
}

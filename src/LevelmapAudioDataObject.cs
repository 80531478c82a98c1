/*
 * Asset holding the level map button's unlock and tap clips, created from the Audio asset menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Audio/CreateLevelmapButtonAudioData", fileName = "LevelmapButtonAudioData.asset")]
public class LevelmapAudioDataObject : ScriptableObject {
    public AudioClip buttonUnlockSound;
    public AudioClip buttonTapSound;
}

/*
 * Asset bundling the level fail clip, the level win clip and the music, created from the Audio
 * asset menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Audio/CreateGlobalAudioData", fileName = "GlobalAudioData.asset")]
public class GlobalAudioDataObject : ScriptableObject {
    public AudioClip levelFailSound;
    public AudioClip levelWinSound;
    public AudioClip music;
}

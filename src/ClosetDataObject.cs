/*
 * Asset holding a closet's hit and drop clips, created from the Closets asset menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Closets/CreateClosetData", fileName = "ClosetData.asset")]
public class ClosetDataObject : ScriptableObject {
    public AudioClip hitSound;
    public AudioClip dropSound;
}

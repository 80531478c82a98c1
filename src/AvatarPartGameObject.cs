/*
 * Attaches an AvatarPart value to a scene object, hidden from the Inspector.
 */
using UnityEngine;

public class AvatarPartGameObject : MonoBehaviour {

    [HideInInspector]
    public AvatarPart part;


}

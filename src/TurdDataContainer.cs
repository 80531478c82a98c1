/*
 * Carries a projectile's avatar properties; PlayableTurd attaches it on tap.
 */
using UnityEngine;

public class TurdDataContainer : MonoBehaviour {

    public AvatarProperties data;
}

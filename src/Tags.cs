/*
 * Tag strings as constants, including Unity's built-in Untagged tag.
 */
using UnityEngine;

public class Tags {

	public const string UNTAGGED = "Untagged";
	public const string PROJECTILE = "Projectile";
}

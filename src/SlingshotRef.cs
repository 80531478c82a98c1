/*
 * Holds slingshot renderer and transform references; other scripts find the slingshot through this
 * component.
 */
using UnityEngine;

public class SlingshotRef : MonoBehaviour 
{
	public LineRenderer lineFront;
	public LineRenderer lineBack;

	public SpriteRenderer slingBack;
	public SpriteRenderer slingFront;
	public GameObject thread;

	public Transform projectileInitPosTransform;


}

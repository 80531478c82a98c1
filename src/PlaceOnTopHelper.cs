/*
 * Runs in edit mode to keep two child sphere markers, leftEdge and rightEdge, at local (left,
 * yLevel, 0) and (right, yLevel, 0), drawing a yellow line between them when selected; Position
 * gives their world midpoint.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlaceOnTopHelper : MonoBehaviour 
{
	public float yLevel;
	public float left;
	public float right;

	Transform leftEdge;
	Transform rightEdge;

	public  Vector3 Position
	{
		get
		{
			return leftEdge.position + (rightEdge.position-leftEdge.position) * 0.5f;
		}
	}

	void Start () 
	{
		// Existing children are reused by name, so repeated Start calls in the editor don't add
		// duplicate markers.
		leftEdge = transform.Find("leftEdge");
		rightEdge = transform.Find("rightEdge");

		if (!leftEdge)
		{
			leftEdge = GameObject.CreatePrimitive(PrimitiveType.Sphere).transform;
			leftEdge.gameObject.name = "leftEdge";
			leftEdge.localScale = Vector3.one * 0.3f;
			leftEdge.SetParent(transform);

			leftEdge.gameObject.layer = gameObject.layer;

		}

		if (!rightEdge)
		{
			rightEdge = GameObject.CreatePrimitive(PrimitiveType.Sphere).transform;
			rightEdge.gameObject.name = "rightEdge";
			rightEdge.localScale = Vector3.one * 0.3f;

			rightEdge.SetParent(transform);
			rightEdge.gameObject.layer = gameObject.layer;
		}
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;

		leftEdge.localPosition = new Vector3(left,yLevel,0);
		rightEdge.localPosition = new Vector3(right,yLevel,0);

		Gizmos.DrawLine(leftEdge.position, rightEdge.position);
	}
}

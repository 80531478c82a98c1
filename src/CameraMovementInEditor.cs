/*
 * Copies this object's current position into the sibling ProjectileFollow, either as its
 * initial-position transform's position or as its catapult zoom depth.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraMovementInEditor : MonoBehaviour {

	[Header("For use in Editor")]
	[Range(0, 1)]
	public float hPos;
	[Range(0, 1)]
	public float zPos;

	public void SetCameraInitialPos(){
		GetComponent<ProjectileFollow>().initialPosTransform.position = GetComponent<Transform>().position;
	}

	public void SetCameraCatapultZoom(){
		GetComponent<ProjectileFollow>().catapultZoom = GetComponent<Transform>().position.z;
	}
}

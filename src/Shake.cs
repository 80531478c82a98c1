/*
 * Jitters this object's local position and rotation around a stored origin while intensity is
 * positive, lowering intensity by decay each frame and snapping back once it reaches zero.
 */
using UnityEngine;

public class Shake : MonoBehaviour {

	private Vector3 originPosition;
	private Quaternion originRotation;
	
	private float shakeDecay = 0.0003f;
	private float shakeIntensity = 0.01f;
	private float decay, intensity;
	private Transform T;

	void Awake(){
		T = GetComponent<Transform>();
		originPosition = T.localPosition;
		originRotation = T.localRotation;
	}

	void Update()
	{
		if(intensity > 0)
		{
			T.localPosition = originPosition + Random.insideUnitSphere * intensity;
			
			T.localRotation = new Quaternion(
				originRotation.x + Random.Range(-intensity,intensity),
				originRotation.y + Random.Range(-intensity,intensity),
				originRotation.z + Random.Range(-intensity,intensity),
				originRotation.w + Random.Range(-intensity,intensity));
			
			// Decay is per frame: a full shake lasts about 34 frames (0.01 / 0.0003), and a half
			// shake the same count, since both values are divided by 3.
			intensity -= decay;
		}else{
			T.localPosition = originPosition;
			T.localRotation = originRotation;
		}
	}

	public void DoShake(){
		// The origin is captured only when idle, so a repeated shake keeps the real rest pose.
		if(intensity <= 0){
			originPosition = T.localPosition;
			originRotation = T.localRotation;
		}

		intensity = shakeIntensity;
		decay = shakeDecay;
	}

	public void DoHalfShake(){
		if(intensity <= 0){
			originPosition = T.localPosition;
			originRotation = T.localRotation;
		}
		
		intensity = shakeIntensity / 3f;
		decay = shakeDecay / 3f;
	}
}

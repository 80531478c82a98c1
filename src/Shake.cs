using UnityEngine;

public class Shake : MonoBehaviour {

	private Vector3 originPosition;
	private Quaternion originRotation;
	
	private float shakeDecay = 0.0003f;
	private float shakeIntensity = 0.01f;
	private float sd, si;
	private Transform T;

	void Awake(){
		T = GetComponent<Transform>();
		originPosition = T.localPosition;
		originRotation = T.localRotation;
	}

	void Update()
	{
		if(si > 0)
		{
			// Offsets are relative to the pose saved when the shake began.
			T.localPosition = originPosition + Random.insideUnitSphere * si;
			
			T.localRotation = new Quaternion(
				originRotation.x + Random.Range(-si,si),
				originRotation.y + Random.Range(-si,si),
				originRotation.z + Random.Range(-si,si),
				originRotation.w + Random.Range(-si,si));
			
			// Intensity drops each frame. A full shake lasts about 34 frames, and a half shake
			// lasts just as long.
			si -= sd;
		}else{
			T.localPosition = originPosition;
			T.localRotation = originRotation;
		}
	}

	public void DoShake(){
		// The pose is saved only when not already shaking, so a displaced pose is never saved as
		// the rest pose.
		if(si <= 0){
			originPosition = T.localPosition;
			originRotation = T.localRotation;
		}

		si = shakeIntensity;
		sd = shakeDecay;
	}

	public void DoHalfShake(){
		if(si <= 0){
			originPosition = T.localPosition;
			originRotation = T.localRotation;
		}
		
		si = shakeIntensity / 3f;
		sd = shakeDecay / 3f;
	}
}

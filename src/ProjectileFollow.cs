/*
 * Moves a camera between three string states: idle, easing toward the catapult, and chasing a
 * thrown projectile, with LateUpdate applying the current state each frame. EventManager callbacks
 * for game state and projectile selection switch states, sometimes after coroutine delays, and
 * reset initialPos so each catapult move eases from where the camera stands. Computed positions
 * pass through CorrectPos, which clamps depth to MinZ..MaxZ, derives height from depth and narrows
 * the x range with depth. Objects registered in the slowdown list make projectile tracking crawl.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class ProjectileFollow : MonoBehaviour {

	private const string IDLE = "idle";
	private const string FOCUS_TO_PROJECTILE = "focustoprojectile";
	private const string FOCUS_TO_CATAPULT = "focustocatapult";
	private string state = IDLE;
	public float projectileTrackSpeed = 10f;
	public float MinZ = -30f;
	public float MaxZ = -15f;
	public float MaxY = 8.3f;
	public float MinY = -1.2f;
	public Transform initialPosTransform;
	public float catapultZoom = -15f;
	public float catapultZoomDuration = 2f;
	public float catapultZoomInitialDelay = 1f;
	private float catapultZoomTimer;
	/// <summary>
	/// Multiplies how fast catapultZoomTimer advances: 3 after a projectile selection, set back to
	/// 1 whenever the state becomes idle.
	/// </summary>
	private float catapultZoomSpeed = 1f;
	private float slowSpeed = 0.3f;
	private float moveSpeed = 1f;
	private Vector3 initialPos;
	private Vector3 cameraLerpPos;
	[HideInInspector]
	public bool zoomModifiedManually = false;
	[HideInInspector]
	public float manualZoomPos = 0;
	/// <summary>
	/// Once set during a chase, the zoom range stays widened until the next state change clears it.
	/// </summary>
	private bool hasGoneHigh = false;
	private Transform projectileTransform;
	private Transform T;
	private Transform catapultTransform;
	private UnityAction stateChangeListener;
	private UnityAction projectileChanged;
	/// <summary>
	/// Holds objects currently requesting slow tracking; while it is non-empty, slowSpeed replaces
	/// moveSpeed.
	/// </summary>
	private List<GameObject> slowDownQueue;
	/// <summary>
	/// These x bounds are blended by depth in CorrectPos.
	/// </summary>
	public float leftMinX;
	public float leftMaxX;
	public float rightMinX;
	public float rightMaxX;

	/// <summary>
	/// Only the first wait-for-next-projectile switches to the catapult without delay; later ones
	/// wait one second.
	/// </summary>
	private bool firstMovement = true;

	void Awake(){
		T = GetComponent<Transform>();
		slowDownQueue = new List<GameObject>();
		stateChangeListener = OnStateChange;
		projectileChanged = OnProjectileSelected;
		ChangeState(IDLE);
		if(initialPosTransform != null){
			T.position = initialPosTransform.position;
		}
		// Both start from the placed position, so the first catapult ease begins there.
		cameraLerpPos = T.position;
		initialPos = T.position;
		firstMovement = true;
	}

	void Start () {
		catapultTransform = GameManager.instance.catapult.GetComponent<Transform>();
	}

	void OnEnable(){
		EventManager.StartListening("statechanged", stateChangeListener);
		EventManager.StartListening("projectilechanged", projectileChanged);
	}

	void OnDisable(){
		EventManager.StopListening("statechanged", stateChangeListener);
		EventManager.StopListening("projectilechanged", projectileChanged);
	}

	/// <summary>
	/// Repeating the current state returns early, so hasGoneHigh and the zoom speed survive.
	/// </summary>
	private void ChangeState(string s){
		if(state == s){
			return;
		}
		state = s;
		if(state == IDLE){
			catapultZoomSpeed = 1f;
		}
		hasGoneHigh = false;
	}

	void OnProjectileSelected(){
		StartCoroutine(WaitAndFocusToCatapultQuicker());
	}

	/// <summary>
	/// Waits three end-of-frame points, then restarts the ease from the current position at triple
	/// speed; catapultZoomTimer keeps its value here.
	/// </summary>
	IEnumerator WaitAndFocusToCatapultQuicker(){
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		ChangeState(FOCUS_TO_CATAPULT);
		initialPos = T.position;
		catapultZoomSpeed = 3f;
	}
	
	void OnStateChange(){
		switch(GameManager.instance.state){
		case "thrown":
			projectileTransform = GameManager.instance.currentProjectile.GetComponent<Transform>();
			// Tracking starts slow at 0.11 and ramps toward projectileTrackSpeed in
			// FocusToProjectile.
			moveSpeed = 0.11f;
			ChangeState(FOCUS_TO_PROJECTILE);
			break;
		case "waitingfornextprojectile":
			catapultZoomTimer = 0f;
			initialPos = T.position;
			StartCoroutine(WaitAndSwitchToFocusToCatapultState(firstMovement? 0 : 1f));
			firstMovement = false;
			break;
		default:
			break;
		}
	}

	IEnumerator WaitAndSwitchToFocusToCatapultState(float time){
		yield return new WaitForSeconds(time);
		ChangeState (FOCUS_TO_CATAPULT);
	}

	public void StopTween(){
		ChangeState(IDLE);
	}

	public bool IsInIdleState(){
		return state == IDLE;
	}

	/// <summary>
	/// Duplicates are refused, so a single Remove always drops the object.
	/// </summary>
	public void AddToSlowdownQueue(GameObject g){
		if(!slowDownQueue.Contains(g)){
			slowDownQueue.Add(g);
		}
	}

	public void RemoveFromSlowdownQueue(GameObject g){
		slowDownQueue.Remove(g);
	}

	/// <summary>
	/// Runs in LateUpdate so the camera follows positions already updated this frame.
	/// </summary>
	void LateUpdate () {
		if(state == FOCUS_TO_PROJECTILE){
			FocusToProjectile();
		}else if(state == FOCUS_TO_CATAPULT){
			FocusToCatapult();
		}
	}

	/// <summary>
	/// The input y is ignored. With MinZ -30 and MaxZ -15, z = -22.5 gives percentage 0.5, so y =
	/// 3.55 and each x bound sits halfway; z = -30 gives y = 8.3 and the narrowest x range
	/// leftMaxX..rightMinX.
	/// </summary>
	public Vector3 CorrectPos(Vector3 pos){
		Vector3 returnV;
		returnV.z = Mathf.Clamp(pos.z, MinZ, MaxZ);
		float percentage = (returnV.z - MinZ) / (MaxZ - MinZ);
		percentage = Mathf.Clamp01(percentage);
		float minX = Mathf.Lerp (leftMaxX, leftMinX, percentage);
		float maxX = Mathf.Lerp (rightMinX, rightMaxX, percentage);
		returnV.x = Mathf.Clamp(pos.x, minX, maxX);
		returnV.y = Mathf.Lerp (MaxY, MinY, percentage);
		return returnV;
	}

	void FocusToCatapult () {

		// The delay is counted down once and never reset, so later catapult focuses start at once.
		if(catapultZoomInitialDelay > 0){
			catapultZoomInitialDelay -= Time.deltaTime;
			return;
		}

		cameraLerpPos = catapultTransform.position;
		if(!zoomModifiedManually)
			cameraLerpPos.z = catapultZoom;
		else
			cameraLerpPos.z = manualZoomPos;
		
		cameraLerpPos = CorrectPos(cameraLerpPos);
		// With duration 2 the ease completes in 2 s at speed 1 and in about 0.67 s at speed 3;
		// SmoothStep eases both ends.
		catapultZoomTimer += Time.deltaTime * catapultZoomSpeed;
		float percentage = catapultZoomTimer / catapultZoomDuration;
		percentage = Mathf.Clamp01(percentage);
		Vector3 returnPos = Vector3.Lerp(initialPos, cameraLerpPos, Mathf.SmoothStep(0, 1, percentage));
		// initialPos may lie outside the bounds, so the blend is corrected again.
		returnPos = CorrectPos(returnPos);
		T.position = returnPos;
	}

	void FocusToProjectile () {

		Transform p = projectileTransform;

		// With no set projectile, picks the rightmost tagged Projectile beyond catapult x + 2:
		// with catapult x 0 and candidates at 1, 5 and 7, it picks 7; none qualifying means idle.
		if(projectileTransform == null){
			GameObject[] firstTossProjectiles = GameObject.FindGameObjectsWithTag("Projectile");
			if(firstTossProjectiles.Length == 0){
				ChangeState(IDLE);
				return;
			}else{
				Transform t = null;
				float initPosition = GameManager.instance.catapultProjectileTransform.position.x + 2f;
				foreach(GameObject g in firstTossProjectiles){
					Transform candidate = g.GetComponent<Transform>();
					if(candidate.position.x > initPosition){
						t = candidate;
						initPosition = candidate.position.x;
					}
				}
				if(t){
					p = t;
				}else{
					ChangeState(IDLE);
					return;
				}
			}
		}

		cameraLerpPos = p.position;
		if(!zoomModifiedManually){
			// updates the Z position of the camera according to the Y position of the projectile
			float percentageDiff = (p.position.y + 4.3f) / 21.3f;
			if(!hasGoneHigh && percentageDiff > 1.5f){
				hasGoneHigh = true;
			}
			float localMaxZ = hasGoneHigh? MaxZ * 2f : MaxZ;
			float z = Mathf.Lerp (localMaxZ, MinZ, percentageDiff);
			cameraLerpPos.z = z;

		}else{
			cameraLerpPos.z = manualZoomPos;
		}

		cameraLerpPos = CorrectPos(cameraLerpPos);

		Vector3 correctedPos;
		// The factor is speed times deltaTime, applied to the remaining distance each frame; while
		// slowed, moveSpeed stops ramping.
		if(slowDownQueue.Count <= 0){
			// moveSpeed eases towards projectileTrackSpeed, speeding up the camera
			// while it is slower, so the projectile does not go out of sight
			moveSpeed = Mathf.Lerp(moveSpeed, projectileTrackSpeed, 0.30f * Time.deltaTime);
			correctedPos = Vector3.Lerp(T.position, cameraLerpPos, moveSpeed * Time.deltaTime);
		}else{
			correctedPos = Vector3.Lerp(T.position, cameraLerpPos, slowSpeed * Time.deltaTime);
		}

		correctedPos = CorrectPos(correctedPos);
		T.position = correctedPos;

	}
}

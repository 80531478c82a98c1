/*
 * Drives a camera rig over a level preview: it can glide to the slingshot, follow the rightmost
 * projectile, or respond to touch drags, pinch zoom and held zoom and pan buttons. An int state
 * picks the behavior each LateUpdate, and any touch during focus or follow drops back to IDLE,
 * where touch input is read. Zoom and pan flags are applied after the state branch in every state,
 * FREEZE included. Every move passes through correctPos, which keeps x between the slingshot and
 * the rightmost toilet, y at 0 and z within the background's zoom limits.
 */
using UnityEngine;
using System.Collections;

public class LevelPreviewProjectileFollowCam : MonoBehaviour 
{
	new Transform transform;
	/// <summary>
	/// These bounds reach 50 units beyond the slingshot on the left and beyond the rightmost toilet
	/// on the right.
	/// </summary>
	public float RightBounds => rightBounds;
	public float LeftBounds => leftBounds;

	/// <summary>
	/// FREEZE has no branch in LateUpdate, so state-driven movement and touch input stop while
	/// button zoom and pan still work.
	/// </summary>
	private const int FREEZE           = -1;
	private const int IDLE             = 0;
	private const int FOCUS_TO_SLINGSHOT  = 1;
	private const int FOLLOW_PROJECTILE   = 2;

	int state;


	Transform slingTransform;
	SlingshotRef slingRef;
	Transform projectileTransform;

	Vector3 cameraLerpPos;
	Vector3 correctedPos;
	Camera mainCamera;

	float moveSpeed = 1;
	float zoomSpeed = 1;

	float realMoveSpeed;
	Vector2 lastTouchDelta;

	Vector3 leftEndPosForCamera;
	Vector3 rightEndPosForCamera;


	float rightBounds;
	float leftBounds;

	void Start() 
	{
		state = IDLE;

		transform = GetComponent<Transform>();
		mainCamera = GetComponentInChildren<Camera>();

		slingRef = FindObjectOfType<SlingshotRef>();

		// The left limit keeps the rig's own y and z and takes only the slingshot's x; Start needs
		// a SlingshotRef and at least one ToiletCollider in the scene.
		leftEndPosForCamera = transform.position;
		leftEndPosForCamera.x = slingRef.transform.position.x;

		ToiletCollider[] toiletColliders = FindObjectsOfType<ToiletCollider>();
		rightEndPosForCamera = toiletColliders[0].transform.position;

		foreach(ToiletCollider toiletCollider in toiletColliders)
			if (toiletCollider.transform.position.x > rightEndPosForCamera.x)
				rightEndPosForCamera = toiletCollider.transform.position;

		
		rightEndPosForCamera.y = transform.position.y;
		rightEndPosForCamera.z = transform.position.z;

		rightBounds = rightEndPosForCamera.x + 50;
		leftBounds = leftEndPosForCamera.x - 50;

		bgProperties = FindObjectOfType<BgProperties>();
	}

	/// <summary>
	/// Every state change records the current z as startingZoom, the zoom that followProjectile
	/// eases away from as the projectile climbs.
	/// </summary>
	void ChangeState(int s)
	{
		state = s;
		hasGoneHigh = false;
		startingZoom = transform.position.z;
	}

	public void Freeze() 
	{
		ChangeState(FREEZE);
	}

	public void FocusToSlingshot()
	{
		slingTransform = FindObjectOfType<SlingshotRef>().transform;
		ChangeState(FOCUS_TO_SLINGSHOT);
	}

	public void FollowProjectile()
	{
		StartCoroutine(waitAndFollow());
	}

	IEnumerator waitAndFollow()
	{
		yield return new WaitForSeconds(0.1f);
		ChangeState(FOLLOW_PROJECTILE);
	}

	public void StopMovement()
	{
		ChangeState(IDLE);
	}

	void LateUpdate() 
	{
		if(state == FOCUS_TO_SLINGSHOT)
		{
			if (Input.touchCount > 0)
			{
				ChangeState(IDLE);
				return;
			}

			focusToSlingshot();
			correctedPos = correctPos(cameraLerpPos);


			// Lerp by moveSpeed times deltaTime covers a fraction of the remaining distance each
			// frame, so the glide slows near the target; focusing ends in IDLE once within 1 unit
			// of the clamped target.
			Vector3 t = Vector3.Lerp(transform.position, correctedPos, moveSpeed * Time.deltaTime);

			transform.position = t;

			if ((t - correctedPos).magnitude < 1)
				ChangeState(IDLE); 
		}
		else if(state == FOLLOW_PROJECTILE)
		{
			if (Input.touchCount > 0)
			{
				ChangeState(IDLE);
				return;
			}

			followProjectile();
			correctedPos = correctPos(cameraLerpPos);
			// Following uses five times the focus rate and has no arrival check; it ends on a
			// touch, a state change, or when no projectile is found.
			Vector3 t = Vector3.Lerp(transform.position, correctedPos, moveSpeed * 5 * Time.deltaTime);
			transform.position = t;
		}
		else if(state == IDLE)
		{
			processControls();
		}

		// Held zoom changes z by 5 times zoomSpeed per second and drifts up to 0.5 units per frame
		// toward the world point at the screen center; zoomingIn wins if both flags are set.
		if (zoomingIn)
		{
			Vector3 to = mainCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
			Vector3 target = Vector3.MoveTowards(transform.position, to,0.5f);

			target.z += Time.deltaTime * zoomSpeed * 5;
			target = correctPos(target);
			transform.position = target;
		}
		else if (zoomingOut)
		{
			Vector3 to = mainCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
			Vector3 target = Vector3.MoveTowards(transform.position, to,0.5f);

			target.z -= Time.deltaTime * zoomSpeed * 5;
			target = correctPos(target);
			transform.position = target;
		}

		if (panningLeft)
		{
			// Panning translates along local x at 10 times moveSpeed units per second; panningLeft
			// wins if both flags are set.
			transform.Translate(-Time.deltaTime * moveSpeed * 10, 0, 0);

			transform.position = correctPos(transform.position);
		}
		else if (panningRight)
		{
			transform.Translate(Time.deltaTime * moveSpeed * 10, 0, 0);

			transform.position = correctPos(transform.position);
		}
	}

	void processControls()
	{
		if (Input.touchCount == 2)
		{
			StopMovement();

			Touch touchZero = Input.GetTouch(0);
			Touch touchOne = Input.GetTouch(1);
		
			// Find the position in the previous frame of each touch.
			Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
			Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
		
			float prevDist = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			float curDist = (touchZero.position - touchOne.position).magnitude;
		
			// This is negative when the fingers spread, which raises z below. At 96 dpi with
			// zoomSpeed 1, fingers moving 10 pixels farther apart raise z by 2 for that frame.
			float deltaMagnitudeDiff = prevDist - curDist;
		
			Vector3 touch0Pos = mainCamera.ScreenToWorldPoint(new Vector3(touchZero.position.x, touchZero.position.y, -transform.position.z));
			Vector3 touch1Pos = mainCamera.ScreenToWorldPoint(new Vector3(touchOne.position.x, touchOne.position.y, -transform.position.z));

			Vector3 middle = (touch0Pos + touch1Pos) / 2;


			// The rig also moves up to 0.5 units per frame toward the pinch midpoint.
			Vector3 target = Vector3.MoveTowards(transform.position, middle, 0.5f);
			
			target.z = transform.position.z - deltaMagnitudeDiff * zoomSpeed * 0.2f * 96f / Screen.dpi;
			target = correctPos(target);
			
			transform.position = target;
		}
		else if (Input.touchCount == 1)
		{
			StopMovement();

			// An edge touch returns early, which also skips the clamp and the inertia step for
			// that frame.
			Touch touch = Input.GetTouch(0);

			// no panning on the screen edges
			if (touch.position.x < 10f ||
				touch.position.x > Screen.width - 10f) return;

			if (touch.phase == TouchPhase.Moved)
			{
				// At 96 dpi a pixel of drag moves 0.05 times moveSpeed world units; higher-dpi
				// screens get less per pixel, so the same physical drag moves the same distance.
				realMoveSpeed = moveSpeed * 0.05f * 96f / Screen.dpi;
				lastTouchDelta = touch.deltaPosition;

				// A last drag under 3 pixels leaves no inertia after release.
				if (lastTouchDelta.magnitude < 3) {
					lastTouchDelta = Vector3.zero;
				}

				transform.Translate(-touch.deltaPosition.x * realMoveSpeed, -touch.deltaPosition.y *realMoveSpeed, 0);
			}

			transform.position = correctPos(transform.position);
		}

		// With no touches, the rig keeps gliding along the last drag delta while realMoveSpeed
		// decays by 1% per frame, to about 37% after 100 frames.
		if (Input.touchCount == 0 && state == IDLE)
		{
			realMoveSpeed *= 0.99f;

			transform.Translate(-lastTouchDelta.x * realMoveSpeed, -lastTouchDelta.y *realMoveSpeed, 0);

			transform.position = correctPos(transform.position);
		}
	}

	/// <summary>
	/// Mathf.Clamp takes zoomLongLimit as the minimum z and zoomCloseLimit as the maximum; y is set
	/// to 0 whatever the input.
	/// </summary>
	Vector3 correctPos(Vector3 p)
		{
			Vector3 target = p;
			target.x = Mathf.Clamp(target.x, leftEndPosForCamera.x, rightEndPosForCamera.x);
			target.y = 0;
			target.z = Mathf.Clamp(target.z, bgProperties.zoomLongLimit, bgProperties.zoomCloseLimit);

			return target;
		}

	void focusToSlingshot()
	{
		cameraLerpPos = slingTransform.position;
		// Focus zoom sits 80% of the way from the long limit to the close limit.
		cameraLerpPos.z = Mathf.Lerp(bgProperties.zoomLongLimit, bgProperties.zoomCloseLimit, 0.8f);
	}

	
	BgProperties bgProperties;
	bool hasGoneHigh = false;
	float startingZoom;

	void followProjectile()
	{
		Transform t = projectileTransform;

		// With no stored projectile transform, the rig targets the rightmost object tagged
		// Projectile, and returns to IDLE when there is none.
		if (projectileTransform == null)
		{
			GameObject[] projectiles = GameObject.FindGameObjectsWithTag("Projectile");

			if (projectiles.Length == 0)
			{
				ChangeState(IDLE);
				return;
			}

			Transform rightmost = projectiles[0].transform;

			float lastX = rightmost.position.x;
			foreach (GameObject go in projectiles)
			{
				Transform lookingAt = go.transform;

				if (lookingAt.position.x > lastX)
				{
					rightmost = lookingAt;
					lastX = lookingAt.position.x;

				}
			}

			if (rightmost)
				t = rightmost;
			else
			{
				ChangeState(IDLE);
				return;
			}
		}

		cameraLerpPos = t.position;

		// compute Z

		float h = Mathf.InverseLerp(0, 10, t.position.y);
		// Projectile y from 0 to 10 maps onto 0 to 1: at y 5 the target z is halfway between
		// startingZoom and 1.5 times zoomLongLimit, and at y 10 or more it is the full 1.5 times,
		// before correctPos clamps it.
		h = Mathf.Clamp01(h);
		float z = Mathf.Lerp(startingZoom, bgProperties.zoomLongLimit * 1.5f, h);
		cameraLerpPos.z = z;
	}

	bool zoomingIn;
	bool zoomingOut;
	bool panningLeft;
	bool panningRight;

	/// <summary>
	/// Each button start calls StopMovement first, cancelling any focus or follow.
	/// </summary>
	public void StartZoomIn()
	{
		StopMovement();
		zoomingIn = true;
	}

	public void StartZoomOut()
	{
		StopMovement();
		zoomingOut = true;
	}

	public void StopZooming()
	{
		zoomingIn = false;
		zoomingOut = false;
	}

	public void StartPanLeft()
	{
		StopMovement();
		panningLeft = true;
	}

	public void StartPanRight()
	{
		StopMovement();
		panningRight = true;
	}

	public void StopPanning()
	{
		panningLeft = false;
		panningRight = false;
	}
}

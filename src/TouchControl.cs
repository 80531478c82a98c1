/*
 * Moves this object to control the camera view. A two-finger pinch shifts it along z and drifts it
 * toward the pinch midpoint, and one finger pans. After release, the pan keeps gliding with
 * decaying speed. Flags set by public methods drive continuous zoom and pan. Every movement goes
 * through Limit, which replaces the position with F.CorrectPos. Drag events from EventManager
 * suspend all of this while a projectile is being dragged.
 */
using UnityEngine;
using UnityEngine.Events;

public class TouchControl : MonoBehaviour {
	float zoomSpeed=0.1f;
	float moveSpeed=0.1f;
	/// <summary>
	/// Reset to moveSpeed on each moved touch, then multiplied by 0.99 every idle frame for the
	/// glide.
	/// </summary>
	float realMoveSpeed;
	
	/// <summary>
	/// Last finger delta, reused for the glide after release.
	/// </summary>
	Vector3 lastTouchDelta;
	
	UnityAction projectileDown;
	UnityAction projectileUp;
	UnityAction projectileChanged;
	
	ProjectileBase currentProjectileScript;
	
	bool isProjectileDragging;
	
	Camera C;
	Transform T;
	ProjectileFollow F;
	
	void Awake()
	{
		C=GameManager.instance.cam;
		T=GetComponent<Transform>();
		F=GetComponent<ProjectileFollow>();
		// The delegates are kept so that the same instances are passed to StopListening in
		// OnDisable.
		projectileDown=new UnityAction(OnProjectileDown);
		projectileUp=new UnityAction(OnProjectileUp);
		projectileChanged=new UnityAction(OnProjectileChanged);
	}
	
	void OnEnable()
	{
		EventManager.StartListening(GameManager.EVENT_DRAGGING_PROJECTILE_DOWN, projectileDown);
		EventManager.StartListening(GameManager.EVENT_DRAGGING_PROJECTILE_UP, projectileUp);
		EventManager.StartListening(GameManager.EVENT_PROJECTILE_CHANGED, projectileChanged);
	}
	
	void OnDisable()
	{
		EventManager.StopListening(GameManager.EVENT_DRAGGING_PROJECTILE_DOWN, projectileDown);
		EventManager.StopListening(GameManager.EVENT_DRAGGING_PROJECTILE_UP, projectileUp);
		EventManager.StopListening(GameManager.EVENT_PROJECTILE_CHANGED, projectileChanged);
	}
	
	void OnProjectileDown()
	{
		isProjectileDragging = true;
	}
	
	void OnProjectileUp()
	{
		isProjectileDragging = false;
	}
	
	void OnProjectileChanged()
	{
		// Reads GameManager.currentProjectile, which UseProjectile sets before raising the event.
		currentProjectileScript = GameManager.instance.currentProjectile.GetComponent<ProjectileBase>();
	}
	
	void Update () {
		if (isProjectileDragging || GameManager.instance.IsPaused())
		{
			return;
		}
		if (Input.touchCount==2)
		{			
			F.StopTween();
			Touch t1 = Input.GetTouch(0);
			Touch t2 = Input.GetTouch(1);

			// The previous finger positions are rebuilt from the current position minus its frame
			// delta.
			Vector2 t1PrevPos = t1.position-t1.deltaPosition;			
			Vector2 t2PrevPos = t2.position-t2.deltaPosition;
			
			float prevDist = (t1PrevPos - t2PrevPos).magnitude;
			float currentDist = (t1.position - t2.position).magnitude;
			
			// Positive when the fingers move together. For example, fingers 20 px closer give
			// change 20, which lowers z by 20 × 0.1 = 2.
			float change = prevDist - currentDist;
			
			// The negated z of this object is used as the screen depth.
			Vector3 t1w = C.ScreenToWorldPoint(new Vector3(t1.position.x, t1.position.y, -T.position.z));
			Vector3 t2w = C.ScreenToWorldPoint(new Vector3(t2.position.x, t2.position.y, -T.position.z));
			Vector3 medianW = (t1w+t2w)/2;
			
			// Drifts at most 0.5 units per frame toward the pinch midpoint.
			Vector3 targetPos = Vector3.MoveTowards(T.position, medianW, .5f);
			targetPos.z = T.position.z - change * zoomSpeed;
			
			T.position=targetPos;
			F.zoomModifiedManually=true;
			F.manualZoomPos=targetPos.z;
			Limit();
			
		}
		//normal one finger pan code
		else if (Input.touchCount == 1)
		{
			// If user touches on any projectile bubble do not pan, 
			// because the user is probably trying to drag the projectile 
			if (currentProjectileScript && currentProjectileScript.disableCameraControlBeforeTap) 
			{
				return;
			}			
			
			F.StopTween();
			Touch t1 = Input.GetTouch(0);
			// Touches within 10 px of the left or right screen edge are ignored, and Limit is
			// skipped.
			if (t1.position.x < 10 || t1.position.x > Screen.width-10) 
			{
				return;
			}
			if (t1.phase == TouchPhase.Moved)
			{
				realMoveSpeed=moveSpeed;
				lastTouchDelta = t1.deltaPosition;
				// Deltas under 3 px still pan, but they leave no glide behind.
				if (lastTouchDelta.magnitude<3)
					lastTouchDelta = Vector3.zero;
				T.Translate(-t1.deltaPosition.x*realMoveSpeed, -t1.deltaPosition.y*realMoveSpeed, 0);
			}
			Limit();
			
		}
		
		// The glide speed shrinks geometrically, from 0.1 to 0.099 to 0.098 and so on, and runs
		// only while F reports idle.
		if (Input.touchCount==0 && F.IsInIdleState())
		{
			realMoveSpeed*=0.99f;
			T.Translate(-lastTouchDelta.x*realMoveSpeed, -lastTouchDelta.y*realMoveSpeed, 0);
			Limit();
		}
		
		if (zoomingIn)
		{
			Vector3 target = C.ScreenToWorldPoint(new Vector2(Screen.width/2f, Screen.height/2f));
			Vector3 targetPos = Vector3.MoveTowards(T.position, target, .5f);
			// Zooms at 0.1 × 150 = 15 units per second. When both flags are set, zooming in takes
			// precedence.
			targetPos.z += Time.deltaTime*zoomSpeed*150;
			T.position=targetPos;
			F.zoomModifiedManually=true;
			F.manualZoomPos=targetPos.z;
			Limit();
		}
		else if (zoomingOut)
		{
			Vector3 target = C.ScreenToWorldPoint(new Vector2(Screen.width/2f, Screen.height/2f));
			Vector3 targetPos = Vector3.MoveTowards(T.position, target, .5f);
			targetPos.z -= Time.deltaTime*zoomSpeed*150;
			T.position=targetPos;
			F.zoomModifiedManually=true;
			F.manualZoomPos=targetPos.z;
			Limit();
		}
		
		if (panningLeft)
		{
			F.StopTween();
			// Pans at 50 units per second. Left wins if both flags are set.
			T.Translate(-Time.deltaTime*50,0,0);
			Limit();
		}
		else if (panningRight)
		{
			F.StopTween();
			T.Translate(Time.deltaTime*50,0,0);
			Limit();
			
		}
	}
	
	private void Limit()
	{
		T.position=F.CorrectPos(T.position);
	}
	
	bool zoomingIn;
	bool zoomingOut;
	/// <summary>
	/// The flag stays set until StopZooming clears it.
	/// </summary>
	public void StartZoomingIn()
	{
		zoomingIn=true;
	}
	
	public void StartZoomingOut()
	{
		zoomingOut=true;
	}
	
	public void StopZooming()	
	{
		zoomingIn=false;
		zoomingOut=false;
	}
	
	bool panningLeft;
	bool panningRight;
	public void StartPanningLeft()
	{
		panningLeft=true;
	}
	
	public void StartPanningRight()
	{
		panningRight=true;
	}
	
	public void StopPanning()	
	{
		panningLeft=false;
		panningRight=false;
	}
	
}

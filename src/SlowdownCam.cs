/*
 * On each thrown state, stores all Projectile-tagged transforms; every frame it tells the camera
 * container to add this object to its slowdown list while any is within radius, and to remove it
 * otherwise.
 */
using UnityEngine;
using UnityEngine.Events;

public class SlowdownCam : MonoBehaviour {

	private Transform T;
	private GameObject cam;
	public float radius = 1f;
	private float sqrRadius;
	public Vector3 offset = Vector3.zero;
	private Transform[] projectileTransforms; 
	private UnityAction stateChangeListener;

	void Awake () {
		T = GetComponent<Transform>();
		cam = GameManager.instance.cameraContainer;
		// Computed once, so later radius changes have no effect.
		sqrRadius = radius * radius;
		stateChangeListener = OnStateChange;
		// An empty array keeps Update inert until the first throw.
		projectileTransforms = new Transform[0];
	}

	void OnEnable(){
		EventManager.StartListening("statechanged", stateChangeListener);
	}
	
	void OnDisable(){
		EventManager.StopListening("statechanged", stateChangeListener);
	}

	void OnStateChange(){
		if(GameManager.instance.state == "thrown"){
			GameObject[] projectiles = GameObject.FindGameObjectsWithTag("Projectile");
			projectileTransforms = new Transform[projectiles.Length];
			for(int i = 0; i < projectiles.Length; i++){
				projectileTransforms[i] = projectiles[i].GetComponent<Transform>();
			}
		}
	}

	void Update () {

		for(int i = 0; i < projectileTransforms.Length; i++){
			Transform t = projectileTransforms[i];
			// Destroyed projectiles compare equal to null and are skipped.
			if(t != null){
				// Adding offset puts the zone centre at T.position minus offset.
				Vector3 distance = t.position - T.position + offset;
				if(distance.sqrMagnitude < sqrRadius){
					// Sends by method name and stops at the first projectile inside, so at most
					// one add per frame.
					cam.SendMessage("AddToSlowdownQueue", gameObject);
					return;
				}	
			}
		}

		cam.SendMessage("RemoveFromSlowdownQueue", gameObject);
	
	}
}

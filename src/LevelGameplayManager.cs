/*
 * Runs play in a level preview. After Init, it collects the PlayableTurd objects in positionIndex
 * order, the toilets and the background, then plays an intro that centres the camera and fades out
 * a black overlay. Drag callbacks switch pointer input between camera and sling thread and toggle
 * the ground collider. Thrown projectiles are tracked, and once the tracked list is empty the
 * camera returns to the slingshot. Drops into a toilet add to the shared score and can end the
 * level. The end check sums the toilet amounts to choose win or game over, then loads a result
 * scene or shows a toast, depending on the previous scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Says what a pointer drag currently moves; it is exposed through MouseDownFor.
/// </summary>
public enum MouseDownMoveState
{
	MOVE_CAMERA,
	MOVE_SLINGTHREAD
}

public class LevelGameplayManager : MonoBehaviour
{
	public string LineSortingLayerName {
		get { return lineSortingLayerName; }
	}

	private string lineSortingLayerName = "Foreground";

	public MouseDownMoveState MouseDownFor {
		get { return mouseDownFor; }
	}

	public GameObject loadingBlackOverlay;
	public Camera mainCamera;
	public Transform cameraContainerTransform;
	public GameObject tempTurdPrefab;
	public GameObject splatterPrefab;
	public GameObject groundSplatterPrefab;
	public GameObject toiletUI;
	public GameObject toiletFillListUI;
	public GameObject toastMsg;
	public float zoomLimitMin = -10;
	public float zoomLimitMax = -7;
	float zoomSpeed = 0.1f;
	float moveSpeed = 0.1f;

	float realMoveSpeed;
	Vector2 lastTouchDelta;
	MouseDownMoveState mouseDownFor = MouseDownMoveState.MOVE_CAMERA;
	BgProperties bgProperties;
	List<GameObject> projectiles;
	List<ToiletCollider> toilets;
	GameState gameState;
	List<GameObject> trackables;
	LevelPreviewProjectileFollowCam projectileFollow;
	bool gameCompleted = false;

	/// <summary>
	/// Countdown in seconds starting at 500. Update lowers it by frame time and clamps it to
	/// 0..500, and on a win its whole part is added to the score.
	/// </summary>
	private float levelTimeCounter = 500;
	


	private LevelCreatorSharedParams sharedParams;
	// Use this for initialization
	void Start ()
	{
		projectiles = new List<GameObject> ();
		trackables = new List<GameObject> ();
		toilets = new List<ToiletCollider> ();
		projectileFollow = FindObjectOfType<LevelPreviewProjectileFollowCam> ();
		// The score in the shared params is reset here, so no score from an earlier play carries
		// over.
		sharedParams = FindObjectOfType<LevelCreatorSharedParams> ();
		sharedParams.score = 0;
		
	}

	public void Init ()
	{
		StartCoroutine (start ());
	}

	void Update(){

		levelTimeCounter -= Time.deltaTime;
		levelTimeCounter = Mathf.Clamp (levelTimeCounter, 0f, 500f);
	}

	IEnumerator start ()
	{
		yield return new WaitForSeconds (0.1f);
		bgProperties = FindObjectOfType<BgProperties> ();
		PlayableTurd[] turds = FindObjectsOfType<PlayableTurd> ();
		// Sorting by positionIndex keeps the projectiles list in that order.
		turds = turds.OrderBy (o => o.positionIndex).ToArray ();
		for (int i = 0; i < turds.Count (); i++) {
			GameObject g = turds [i].gameObject;
			projectiles.Add (g);
		}
		bgProperties.PreviewStart ();
		toilets = FindObjectsOfType<ToiletCollider> ().ToList ();
		changeState (GameState.INTRO);
	}

	IEnumerator introMovement ()
	{
		ToiletCollider[] toilets = FindObjectsOfType<ToiletCollider> ();
		Vector3 sum = Vector3.zero;
		foreach (var toilet in toilets) {
			sum += toilet.transform.position;
		}
		// Centres the camera on the average toilet position; with no toilets it stays at the origin.
		sum /= Mathf.Max (toilets.Length, 1);
		sum.z = cameraContainerTransform.position.z;
		// The camera is never placed below y = 0.
		sum.y = Mathf.Max (sum.y, 0);
		cameraContainerTransform.position = sum;
		float amt = 0f;
		// The fade lasts about one second, because amt grows by each frame's deltaTime while alpha
		// goes from 1 to 0.
		while (amt < 1f) {
			loadingBlackOverlay.GetComponent<CanvasGroup> ().alpha = Mathf.Lerp (1f, 0f, amt);
			amt += Time.deltaTime;
			yield return new WaitForEndOfFrame ();
		}
		loadingBlackOverlay.SetActive (false);
		yield return new WaitForSeconds (1f);
		projectileFollow.FocusToSlingshot ();
		FindObjectOfType<ProjectileBaseUI> ().Show ();
	}

	void changeState (GameState to)
	{
		if (gameState == GameState.INTRO) {
			StopCoroutine (introMovement ());
		}
		switch (to) {
		case GameState.INTRO:
			StartCoroutine (introMovement ());
			break;
		}
		gameState = GameState.INTRO;
	}

	public void TurdDragging ()
	{
		// The ground collider stays off while dragging; TurdNotDragging turns it back on after 0.1
		// s.
		bgProperties.groundCollider.enabled = false;
		mouseDownFor = MouseDownMoveState.MOVE_SLINGTHREAD;
		projectileFollow.Freeze ();
	}

	public void TurdNotDragging ()
	{
		StartCoroutine (enableGroundColliderDelayed ());
		mouseDownFor = MouseDownMoveState.MOVE_CAMERA;
		projectileFollow.StopMovement ();
	}

	IEnumerator enableGroundColliderDelayed ()
	{
		yield return new WaitForSeconds (0.1f);
		bgProperties.groundCollider.enabled = true;
	}

	public void OnProjectileThrown (GameObject g)
	{
		trackObject (g);
		projectileFollow.FollowProjectile ();
	}

	public void OnProjectileCollidedWithObstacle (Collision2D collision2d)
	{
		// Only the collider reported as otherCollider is checked for a TurdSplat; if it has none,
		// nothing happens.
		TurdSplat splat = collision2d.otherCollider.gameObject.GetComponent<TurdSplat> ();
		if (splat) {
			splat.Splat (collision2d);
		}
	}

	public void OnProjectileDroppedInsideToilet (Collision2D collision2d)
	{
		sharedParams.score += GameManager.SCORE_TARGET_DROP;
		// The collision's collider side is taken as the projectile; removing it also untracks it.
		GameObject projectile = collision2d.collider.gameObject;
		RemoveProjectile (projectile);
		StartCoroutine (checkLevelComplete ());
	}

	/// <summary>
	/// After 0.1 s, ends the level only if every toilet's Amount is above 1; a single toilet at 1
	/// or below lets play go on. With no toilets, allTrue stays true and the end check runs.
	/// </summary>
	IEnumerator checkLevelComplete ()
	{
		yield return new WaitForSeconds (0.1f);
		bool allTrue = true;
		foreach (var t in toilets) {
			if (t.Amount <= 1) {
				allTrue = false;
				break;
			}
		}
		if (allTrue) {
			checkIfLevelCompleteOrGameOver ();
		}
	}

	/// <summary>
	/// Untracks before destroying; untracking the last tracked object starts the return to the
	/// slingshot.
	/// </summary>
	public void RemoveProjectile (GameObject projectile)
	{
		untrackObject (projectile);
		Destroy (projectile);
		if (projectiles.Contains (projectile)) {
			projectiles.Remove (projectile);
		}
	}

	/// <summary>
	/// After one second the camera refocuses on the slingshot, and if no projectiles are left the
	/// end check runs.
	/// </summary>
	IEnumerator waitAndTweenToSlingshot ()
	{
		projectileFollow.StopMovement ();
		yield return new WaitForSeconds (1f);
		projectileFollow.FocusToSlingshot ();
		if (projectiles.Count () == 0) {
			checkIfLevelCompleteOrGameOver ();
		}
	}

	public void trackObject (GameObject g)
	{
		trackables.Add (g);
	}

	public void untrackObject (GameObject g)
	{
		if (trackables.Contains (g)) {
			trackables.Remove (g);
		}
		// This runs whenever the list is empty after the removal, even if g was never tracked.
		if (trackables.Count () == 0) {
			StartCoroutine (waitAndTweenToSlingshot ());
		}
	}

	void checkIfLevelCompleteOrGameOver ()
	{
		// Both checkLevelComplete and waitAndTweenToSlingshot can call this, so the flag lets its
		// body run at most once.
		if (gameCompleted) {
			return;
		}
		gameCompleted = true;
		// The total is the sum of all toilet Amounts and can exceed 1; for example, 0.2 + 0.15 =
		// 0.35 passes the 0.3 bar and is stored as starPercentage.
		float percentage = 0;
		foreach (var t in toilets) {
			percentage += t.Amount;
		}
		if (percentage > 0.3f) {
			sharedParams.starPercentage = percentage;
			sharedParams.score += (int)levelTimeCounter;
			Debug.Log ("LEVEL WON");

			// A result scene loads only when play came from AvatarsAndLevelsList; otherwise a
			// toast is shown.
			if (sharedParams.previousSceneName == "AvatarsAndLevelsList") {
				LoadingOverlay loadingOverlay = FindObjectOfType<LevelPreview> ().loadingOverlay;
				loadingOverlay.Show ();
				SceneManager.LoadSceneAsync ("EditorLevelComplete");
			} else {
				// SendMessage calls a method named Show on toastMsg's components, passing the
				// text.
				toastMsg.SendMessage ("Show", "Go back to continue editing or to save your level");
			}
		} else {
			Debug.Log ("GAMEOVER");

			if (sharedParams.previousSceneName == "AvatarsAndLevelsList") {
				LoadingOverlay loadingOverlay = FindObjectOfType<LevelPreview> ().loadingOverlay;
				loadingOverlay.Show ();
				SceneManager.LoadSceneAsync ("EditorLevelFailed");
			} else {
				toastMsg.SendMessage ("Show", "Go back to continue editing or to save your level");
			}
		}
	}
}

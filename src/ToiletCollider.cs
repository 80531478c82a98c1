/*
 * Counts projectiles landing in a toilet, updates its fill UI and closes the toilet when full,
 * after which hits count as obstacle collisions. Six fills are split across all toilets in the
 * scene.
 */
using UnityEngine;
using System.Collections;

public class ToiletCollider : MonoBehaviour 
{
	LevelGameplayManager levelGameplayManager;
	[HideInInspector]
	public int maxFillCount = 2;
	int currentFillCount;

	Animator animator;
	ClosetUI ui;

	bool isClosed;
	public float Amount
	{
		get
		{
			// Fill fraction, for example 2 of 3 hits gives about 0.67.
			return (float)currentFillCount/maxFillCount;
		}
	}

	void Awake()
	{
		levelGameplayManager = FindObjectOfType<LevelGameplayManager>();
		animator = GetComponent<Animator>();
		animator.Play( Animator.StringToHash("idle"));
	}

	void Start()
	{
		isClosed = false;

		ToiletCollider[] toilets = FindObjectsOfType<ToiletCollider>();

		// Integer division: one toilet needs 6 hits, two need 3 each, four need 1 each, and five
		// or six also need 1.
		maxFillCount = 6 / toilets.Length;

		GameObject go = Instantiate(levelGameplayManager.toiletUI, levelGameplayManager.toiletFillListUI.transform);
		ui = go.GetComponent<ClosetUI>();
	}
	
	void OnCollisionEnter2D(Collision2D collision2d) 
	{
		if (isClosed)
		{
			levelGameplayManager.OnProjectileCollidedWithObstacle(collision2d);
			return;
		}

		levelGameplayManager.OnProjectileDroppedInsideToilet(collision2d);

		currentFillCount ++;

		ui.SetPercentage(Amount);

		// Replays the hit state from its start on layer 0 even while it is already playing.
		animator.Play( Animator.StringToHash("hit"), 0, 0);

		if (collision2d.gameObject.GetComponent<TurdDataContainer>())
		{
			AvatarProperties avatarProperties = collision2d.gameObject.GetComponent<TurdDataContainer>().data;

			if (avatarProperties.dropSound)
				SoundManager.instance.PlaySingleSFX(avatarProperties.dropSound,1,1);

		}

		if (Amount >= 1)
		{
			addClosetFillFX();
			StartCoroutine(closeToilet());
		}
	}

	IEnumerator closeToilet()
	{
		gameObject.AddComponent<TurdSplat>();

		// isClosed is set at once, so hits during the 1-second wait before the close animation
		// already take the obstacle path.
		isClosed = true;
		yield return new WaitForSeconds(1);
		animator.Play( Animator.StringToHash("close"));
	}

	public bool IsFilled()
	{
		return currentFillCount >= maxFillCount;
	}

	void addClosetFillFX()
	{
		GameObject go = PoolManager.instance.Get("ClosetFillFX");
		go.transform.position = transform.position;
		// Half size, set anew each time, as the pooled effect is reused.
		go.transform.localScale = Vector3.one * 0.5f;
	}

}

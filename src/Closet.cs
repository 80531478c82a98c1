/*
 * Counts projectiles dropped into this closet and, once the count reaches maxFillCount, closes it
 * by playing the close animation, spawning a pooled fill effect and sending DisableTrigger to its
 * first child. Projectiles that only strike it play the hit feedback, then splat if they carry a
 * Splat component and are removed otherwise. In Start it registers with GameManager.SetAsTarget,
 * which reassigns maxFillCount for every registered closet by x order, so the default of 2 is
 * overwritten.
 */
using UnityEngine;

[RequireComponent(typeof(ProjectileCollisionCheck))] // will automatically add the component if its missing
public class Closet : MonoBehaviour, IProjectileCollidable {	
	
	const string ANIM_TRIGGER_HIT = "Hit";
	const string ANIM_TRIGGER_CLOSE = "Close";
	
	int currentFillCount = 0; 
	[HideInInspector]
	public int maxFillCount = 2;

	Animator A;
	ClosetDataObject data;
	
	public float amount
	{
		// The cast comes before the division so that 1 of 2 gives 0.5 rather than integer 0.
		get { return (float)currentFillCount/maxFillCount; }
	}

	void Start () {	
		A =GetComponent<Animator>();
		if (GetComponent<DataContainer>()==null)
		{
			Debug.LogError("Data is null for "+gameObject.name+", Please set the correct data asset for this prefab");
		}
		else
		{
			data = (ClosetDataObject)GetComponent<DataContainer>().data;
		}
		
		GameManager.instance.SetAsTarget(GetComponent<Transform>());
	}
	
	/// <summary>
	/// Reads collision2d, which is filled by the collision path, not the trigger path.
	/// </summary>
	public void OnProjectileHit(CollisionData s)
	{		
		SoundManager.instance.PlaySingleSFX(data.hitSound, 1, 1);
		A.SetTrigger(ANIM_TRIGGER_HIT);
		GameObject g = s.collision2d.gameObject;
		
		if (g.GetComponent<Splat>())
		{
			g.SendMessage("DoSplat", s);
		}
		else
		{
			g.SendMessage("Remove");
		}
	}
	
	public void OnDroppedInside(CollisionData s)
	{
		A.SetTrigger(ANIM_TRIGGER_HIT);
		SoundManager.instance.PlaySingleSFX(data.dropSound, 1, 1);
		// Reads collider2d, which is filled only by trigger entries.
		GameObject g = s.collider2d.gameObject;
		currentFillCount++;
		
		// Closes on the drop that reaches the limit, for example the second drop when the maximum
		// is 2.
		if (currentFillCount>=maxFillCount)
		{
			AddClosetFillFX();
			A.SetTrigger(ANIM_TRIGGER_CLOSE);
			GetComponent<Transform>().GetChild(0).SendMessage("DisableTrigger");
		}
		
		// Every drop, including the closing one, removes the projectile and adds score.
		g.SendMessage("Remove");		
		GameManager.instance.ProjectileDroppedSuccessfully();	
	}
	
	public bool IsFilled()
	{
		return currentFillCount>=maxFillCount;
	}
	
	void AddClosetFillFX()
	{
		GameObject instance = PoolManager.instance.Get("ClosetFillFX");
		Transform T = instance.GetComponent<Transform>();
		T.position = GetComponent<Transform>().position;
	}
}

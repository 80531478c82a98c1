using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
/// <summary>
/// Row of remaining projectile buttons; slot 0 of projectileButtons is the button in use, and each
/// throw shifts the rest one slot left.
/// </summary>
public class ProjectileListUI : MonoBehaviour
{
	//max number of projectiles that can exist in scene, based on level data
	int maxButtons = 3;
	List<GameObject> projectileButtons;
	Transform T;
	int projectileIndex = 0;
	UnityEngine.Events.UnityAction onStateChange;
	Transform projectileListBaseUI;

	void Awake()
	{
		T = GetComponent<Transform>();
		
		//ref to the base ui(wood color one) containing max possible projectiles for this level.
		projectileListBaseUI = T.parent.Find("ProjectileListBaseUI");
		// One delegate instance is kept so StopListening gets the same reference that
		// StartListening registered.
		onStateChange=new UnityEngine.Events.UnityAction(OnStateChanged);
		
	}
	void OnEnable()
	{
            EventManager.StartListening("statechanged", onStateChange);
	}
	void OnDisable()
	{
            EventManager.StopListening("statechanged", onStateChange);
	}
	void Start()
	{
		// The button count comes from the level data, so the default of 3 is replaced before any
		// button is built.
		maxButtons = GameManager.instance.levelData.projectiles.Length;
		
        projectileButtons = new List<GameObject>();

        // The null placeholder makes list index equal projectile number, so index 1 is the first
        // real projectile.
        projectileButtons.Add(null); //null at index 0. so rest of the buttons can couted 1 plus
        projectileIndex = 1; //1 plus. yes. look at above comment :)
        while (projectileIndex <= maxButtons)
        {
            // Level data is 0-based while projectileIndex is 1-based, hence the minus one.
            ProjectileDataObject currentProjectileData = GetDataAtIndex(projectileIndex - 1);
            GameObject g = Object.Instantiate(currentProjectileData.buttonPrefab);
            g.GetComponent<ProjectileButtonUI>().SetData(currentProjectileData);
            Transform t = g.GetComponent<Transform>();
            t.SetParent(T, false);
            // Each button sits 130 units further left; with three projectiles they land at x =
            // -130, -260 and -390.
            t.localPosition = Vector3.zero - Vector3.right * 130f * projectileIndex;
            t.localScale = Vector3.one * 0.6f;
            // Insert at projectileIndex here acts as an append, because the list already holds
            // exactly projectileIndex items.
            projectileButtons.Insert(projectileIndex, g);
            projectileIndex++;
        }
	}
	
	/*
	Whenever any state of the game changes, state chane event is raised.
	We'll check that and do our animations based on that.
	*/
	void OnStateChanged()
	{
		// On each state change at most one branch runs, since the state holds one value at a time.
		if (GameManager.instance.state == "waitingfornextprojectile")
		{
			NextProjectileTransition();
		}
		
		//when a ball is throwed, this function checks how many balls left and based on that move the projectileListBaseUI.
		if (GameManager.instance.state == "waitingtothrow" && projectileListBaseUI != null)
		{
			//show 2 and partial of one.

			if (projectileButtons.Count < 5 && projectileButtons.Count > 1)
			{
				// With 2 to 4 entries left the base shifts one slot left; with 5 or more it stays
				// put.
				TweenBaseLeft();
			}

			// At one entry or fewer the base moves three slots left, out of view.
			if (projectileButtons.Count <= 1)
			{
				//hide all
				TweenBaseLeft(3);
			}
		}
	}
	
	/*
	projectile list ui base contains images to help project buttons properly(its just cosmetic)
	tween left based on the m=1 or m=2. m=3 meaning move to far left (so that we can accomodate more balls count)
	*/
	void TweenBaseLeft(int m=1)
	{
		// The row and its base both move by 130 units per slot, so they stay lined up; with m = 3
		// that is 390 units.
		Vector3 pos = T.localPosition - Vector3.right * 130f * m;
		Vector3 positionUiBase = projectileListBaseUI.localPosition - Vector3.right * 130f * m;
		Hashtable hash = new Hashtable();
		hash.Add("position", pos);
		hash.Add("islocal", true);
		hash.Add("time", 1f);
		iTween.MoveTo(gameObject, hash);

		Hashtable baseHash = new Hashtable();
		baseHash.Add("position", positionUiBase);
		baseHash.Add("islocal", true);
		baseHash.Add("time", 1f);
		iTween.MoveTo(projectileListBaseUI.gameObject, baseHash);
	}

	
	/// <summary>
	/// Slides every remaining button one slot right and enlarges the new front button, then drops
	/// the front entry.
	/// </summary>
	void NextProjectileTransition()
	{
		//if only one projectile is available, no need of transition. directly report that all projectiles are used.
		if (projectileButtons.Count == 1)
		{
			// One entry left means only the placeholder or the spent button remains, so no
			// projectile is left to show.
			GameManager.instance.AllProjectilesUsed();
			return;
		}
		for (int i = 1; i < projectileButtons.Count; i++)
		{
			// Button i moves to x = -130 * (i - 1), so button 1 lands at 0, where the spent one
			// sat.
			Vector3 pos = Vector3.zero - Vector3.right * 130f * (i - 1);
			// The 0.1 s per index delay makes the buttons move one after another instead of all at
			// once.
			TweenPos(projectileButtons[i], pos, iTween.EaseType.easeInOutBack, i * 0.1f);
			// All buttons are locked during the move; only the new front one is unlocked after one
			// second, when its tween ends.
			projectileButtons[i].GetComponent<Button>().interactable = false;
			if (i == 1)
			{
				StartCoroutine(WaitAndEnableInteraction(projectileButtons[i], 1f));
				TweenScale(projectileButtons[i], Vector3.one, iTween.EaseType.easeInOutBack, i * 0.1f);
			}
		}

		// Removing entry 0 after the loop makes the new front button index 0, matching the slots
		// it tweened to.
		projectileButtons.RemoveAt(0);
	}
	void TweenPos(GameObject g, Vector3 pos, iTween.EaseType e, float delay)
	{
		Hashtable hash = new Hashtable();
		hash.Add("position", pos);
		hash.Add("time", 1f);
		hash.Add("islocal", true);
		hash.Add("delay", delay);
		hash.Add("easetype", e);
		iTween.MoveTo(g, hash);
	}
	void TweenScale(GameObject g, Vector3 scale, iTween.EaseType e, float delay)
	{
		Hashtable hash = new Hashtable();
		hash.Add("scale", scale);
		hash.Add("time", 1f);
		hash.Add("islocal", true);
		hash.Add("delay", delay);
		hash.Add("easetype", e);
		iTween.ScaleTo(g, hash);
	}
	IEnumerator WaitAndEnableInteraction(GameObject g, float time)
	{
		yield return new WaitForSeconds(time);
		g.GetComponent<Button>().interactable = true;
	}

	ProjectileDataObject GetDataAtIndex(int i)
    {
		// An index past the end gives null; Start never asks for one, since it stops at Length.
		if (i >= GameManager.instance.levelData.projectiles.Length)
        {
            return null;
        }
        ProjectileDataObject currentProjectileData = GameManager.instance.levelData.projectiles[i];
        return currentProjectileData;
    }
	
}

/*
 * Pre-instantiates inactive copies of each configured prefab under a PoolDump object and hands
 * them out by prefab name. Get activates the first inactive copy. When all copies are in use, it
 * instantiates another and adds it to that list, so pools grow and never shrink. Put only
 * deactivates the object so that Get can reuse it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour {

	[Serializable]
	public struct PoolItem {
		public GameObject prefab;		
		public int count;
	}


	public static PoolManager instance = null;		
	
	public PoolItem[] poolItems;	

	private Dictionary<string, PoolItem> namedPoolItems;
	private Dictionary<string, List<GameObject>> pool;

	// for playing safe in inspector changes
	private GameObject poolDump;

	void Awake() {
		instance = this;

		// initialize the pool
		pool = new Dictionary<string, List<GameObject>>();

		namedPoolItems = new Dictionary<string, PoolItem>();
		foreach(PoolItem pi in poolItems) {
			// Keys are prefab names, so entries sharing a name keep only the last one here, and
			// Create replaces the earlier list too.
			namedPoolItems[pi.prefab.name] = pi;
		}

		// Just a hack. There's a better way: OnBeforeSerialize()/OnAfterDeserialize()
		poolDump = GameObject.Find("PoolDump");
		if (poolDump == null) {
			poolDump = new GameObject();
			poolDump.name = "PoolDump";
			poolDump.GetComponent<Transform>().position = Vector3.zero;
		}

		for (int i=0; i<poolItems.Length; i++) {
			Create(poolItems[i].prefab.name, poolItems[i].prefab, poolItems[i].count);
		} 

	}
	

	private void Create(string name, GameObject prefab, int count) {
		List<GameObject> objects = new List<GameObject>();

		for(int i=0; i<count; i++) {
			GameObject g = GameObject.Instantiate(prefab);
			g.SetActive(false);
			
			// For playing safe
			g.GetComponent<Transform>().parent = poolDump.GetComponent<Transform>();

			objects.Add(g);
		}
		
		pool[name] = objects;
	}
	
	public GameObject Get(string name) {
		// An unknown name throws from the dictionary lookup instead of returning null.
		List<GameObject> gList = pool[name];
		for (int i=0; i<gList.Count; i++) {
			GameObject g = gList[i];
			
			if (!g.activeInHierarchy) {
				g.SetActive(true);
				return g;
			}
		}

		
		// Could not find any item in the pool, create a new one:
		Debug.Log("Pool overflow for " + name + ", So creating a new one");        
		GameObject overflow = GameObject.Instantiate(namedPoolItems[name].prefab);
		overflow.SetActive(true);

		// For playing safe
		overflow.GetComponent<Transform>().parent = poolDump.GetComponent<Transform>();

		gList.Add(overflow);
		return overflow;
		
	}
	
	public void Put(GameObject g) {
		g.SetActive(false);
	}

}

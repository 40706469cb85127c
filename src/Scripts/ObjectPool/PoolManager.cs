/*
 * Reuses GameObjects per prefab. GetObject pops an inactive instance from that prefab's stack or
 * instantiates one that survives scene loads, and records its prefab. ReturnObject deactivates an
 * instance and pushes it back; RecollectAllObjects returns every recorded one.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager {

	// inactive instances, per prefab
	static Dictionary<GameObject, Stack<GameObject>> pools = new Dictionary<GameObject, Stack<GameObject>>();
	// instances taken out of the pools, with their prefab
	static Dictionary<GameObject, GameObject> activeObjects = new Dictionary<GameObject, GameObject>();

	static Stack<GameObject> GetPool(GameObject prefab){
		Stack<GameObject> pool;
		if (!pools.TryGetValue(prefab, out pool)){
			pool = new Stack<GameObject>();
			pools.Add(prefab, pool);
		}
		return pool;
	}

	public static T GetObject<T>(GameObject prefab) where T : Component {
		Stack<GameObject> pool = GetPool(prefab);

		GameObject obj = null;
		// Instances destroyed while in the stack compare equal to null and are skipped.
		while (obj == null && pool.Count > 0){
			obj = pool.Pop();
		}

		if (obj == null){
			obj = Object.Instantiate(prefab);
			Object.DontDestroyOnLoad(obj);
		}

		obj.SetActive(true);
		activeObjects[obj] = prefab;

		return obj.GetComponent<T>();
	}

	public static void ReturnObject(GameObject obj, GameObject pool){
		obj.SetActive(false);
		activeObjects.Remove(obj);
		GetPool(pool).Push(obj);
	}

	public static void RecollectAllObjects(){
		// The entries are copied because ReturnObject removes entries from activeObjects during
		// the loop.
		foreach (var entry in new List<KeyValuePair<GameObject, GameObject>>(activeObjects)){
			if (entry.Key != null){
				ReturnObject(entry.Key, entry.Value);
			}
		}
		activeObjects.Clear();
	}
}

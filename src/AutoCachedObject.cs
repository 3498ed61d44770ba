using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An object that can be pooled per prefab: released instances are deactivated and handed out
/// again by InstantiateCached instead of making new ones.
/// </summary>
public class AutoCachedObject : BaseMonoBehaviour {

	private static Dictionary<AutoCachedObject, Stack<AutoCachedObject>> pools = new Dictionary<AutoCachedObject, Stack<AutoCachedObject>>();

	private AutoCachedObject original;

	/// <summary>
	/// Reactivates a released instance of original, or makes a new one when none is left.
	/// Instances destroyed with their scene are skipped.
	/// </summary>
	public static T InstantiateCached<T>(T original) where T : AutoCachedObject {
		Stack<AutoCachedObject> pool;
		if(pools.TryGetValue(original, out pool)) {
			while(pool.Count > 0) {
				AutoCachedObject instance = pool.Pop();
				if(instance != null) {
					instance.gameObject.SetActive(true);
					return (T)instance;
				}
			}
		}

		T newInstance = Instantiate(original);
		newInstance.original = original;
		return newInstance;
	}

	public bool IsCached() {
		return original != null;
	}

	/// <summary>
	/// Deactivates this instance and gives it back to its prefab's pool.
	/// </summary>
	public void Release() {
		gameObject.SetActive(false);
		if(!pools.ContainsKey(original)) {
			pools[original] = new Stack<AutoCachedObject>();
		}
		pools[original].Push(this);
	}
}

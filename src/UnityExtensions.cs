/*
 * Extension helpers on Unity types: vector copies with one axis replaced, parenting without
 * world-pose adjustment, fetch-or-add of a component, and a layer change over a whole hierarchy.
 */
using UnityEngine;

/// <summary>
/// Small helpers on Unity types.
/// </summary>
public static class UnityExtensions {

	public static Vector2 ChangeX(this Vector2 v, float x) {
		return new Vector2(x, v.y);
	}

	public static Vector2 ChangeY(this Vector2 v, float y) {
		return new Vector2(v.x, y);
	}

	public static Vector3 ChangeX(this Vector3 v, float x) {
		return new Vector3(x, v.y, v.z);
	}

	public static Vector3 ChangeY(this Vector3 v, float y) {
		return new Vector3(v.x, y, v.z);
	}

	/// <summary>
	/// Parents the transform keeping its local position, rotation and scale.
	/// </summary>
	public static void SetParentLocal(this Transform transform, Transform parent) {
		transform.SetParent(parent, false);
	}

	public static T AddMissingComponent<T>(this GameObject gameObject) where T : Component {
		T component = gameObject.GetComponent<T>();
		// Adds only when none is found, so repeated calls return the same component rather than
		// stacking copies.
		if(component == null) {
			component = gameObject.AddComponent<T>();
		}
		return component;
	}

	public static void ChangeLayersRecursively(this Transform transform, int layer) {
		transform.gameObject.layer = layer;
		// Enumerating a Transform yields its direct children, so the recursion reaches every
		// descendant.
		foreach(Transform child in transform) {
			child.ChangeLayersRecursively(layer);
		}
	}
}

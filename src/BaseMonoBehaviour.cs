using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Common base of the project's behaviours.
/// </summary>
public class BaseMonoBehaviour : MonoBehaviour {

	/// <summary>
	/// Runs the action once after delay seconds, unless this object is destroyed or deactivated
	/// first.
	/// </summary>
	public void RunDelayed(float delay, Action action) {
		StartCoroutine(DelayedRoutine(delay, action));
	}

	private IEnumerator DelayedRoutine(float delay, Action action) {
		yield return new WaitForSeconds(delay);
		action();
	}
}

/*
 * Entity contract with a per-step update taking elapsed time, a death check and a destroy call.
 */
using UnityEngine;

public interface Updatable {
	void UpdateEntity (float dt);
	bool IsDead();
	void DestroyEntity();
}

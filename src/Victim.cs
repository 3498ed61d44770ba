/*
 * Damage target that takes a hit point and an impact direction, and exposes its Transform.
 */
using UnityEngine;

public interface Victim {
	void DoDamage(Vector2 hitPoint, Vector2 impactDirection);
	Transform transform { get; }
}

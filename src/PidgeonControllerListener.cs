/*
 * Receives flap and steering-direction input from a controller and reports whether it is dead.
 */
using UnityEngine;

public interface PidgeonControllerListener
{
	void Flap();
	void SetDirection(Vector2 dir);
    bool IsDead();
}

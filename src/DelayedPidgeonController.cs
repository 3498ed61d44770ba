/*
 * Relays flap and direction commands to its listeners after a delay drawn once per instance
 * between minDelay and maxDelay, so a group reacts out of step. The direction passed in is
 * captured by the closure and delivered unchanged.
 */
using System;
using UnityEngine;

public class DelayedPidgeonController : BasePidgeonController, PidgeonControllerListener {

	[InjectService]
	protected Game game;

	public float minDelay;
	public float maxDelay;

	private float delay;

	public override void Create() {
		base.Create();
		this.delay = game.rand.Range(minDelay, maxDelay);
	}

	public virtual void Flap() {
		RunDelayed(delay, () => {
			foreach(PidgeonControllerListener listener in listeners) {
				listener.Flap();
			}
		});
	}

	public virtual void SetDirection(Vector2 dir) {
		RunDelayed(delay, () => {
			foreach(PidgeonControllerListener listener in listeners) {
				listener.SetDirection(dir);
			}
		});
	}

}

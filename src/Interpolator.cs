using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves a value through queued targets, each reached from the previous one over its duration
/// with an iTween ease. A looping interpolator starts over from its start value after the last
/// target; one that deletes its movers drops each target once it is passed.
/// </summary>
public abstract class Interpolator<T> {

	private class Mover {
		public T target;
		public float duration;
		public iTween.EaseType easeType;
	}

	private List<Mover> movers = new List<Mover>();
	private T startValue;
	private T value;
	private float time;
	private bool looping;
	private bool deleteMoversAfterUsage;
	private bool stopped;

	protected Interpolator(T startValue, bool looping, bool deleteMoversAfterUsage) {
		this.startValue = startValue;
		this.value = startValue;
		this.looping = looping;
		this.deleteMoversAfterUsage = deleteMoversAfterUsage;
	}

	protected abstract T Lerp(T from, T to, float t);

	// target without easeType given will be linear
	public void addTarget(T target, float duration) {
		addTarget(target, duration, iTween.EaseType.linear);
	}

	public void addTarget(T target, float duration, iTween.EaseType easeType) {
		movers.Add(new Mover { target = target, duration = duration, easeType = easeType });
	}

	/// <summary>
	/// Advances by dt and returns the new value; a stopped interpolator keeps its value.
	/// </summary>
	public T update(float dt) {
		if(stopped) {
			return value;
		}
		time += dt;

		while(deleteMoversAfterUsage && movers.Count > 0 && time >= movers[0].duration) {
			time -= movers[0].duration;
			startValue = movers[0].target;
			movers.RemoveAt(0);
		}

		float duration = getDuration();
		value = Evaluate(looping && duration > 0 ? time % duration : time);
		return value;
	}

	private T Evaluate(float t) {
		T from = startValue;
		foreach(Mover mover in movers) {
			if(t < mover.duration) {
				return Lerp(from, mover.target, iTween.Ease(mover.easeType, 0f, 1f, t / mover.duration));
			}
			t -= mover.duration;
			from = mover.target;
		}
		return from;
	}

	public T getValue() {
		return value;
	}

	public void reset() {
		time = 0;
		stopped = false;
		value = startValue;
	}

	public void stop() {
		stopped = true;
	}

	/// <summary>
	/// Finished once the whole sequence has run, also when looping.
	/// </summary>
	public bool isFinished() {
		return time >= getDuration();
	}

	public float getDuration() {
		float duration = 0;
		foreach(Mover mover in movers) {
			duration += mover.duration;
		}
		return duration;
	}
}

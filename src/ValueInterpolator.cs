/*
 * Float Interpolator whose Lerp is unclamped: t of 1.5 from 0 to 10 gives 15.
 */
using UnityEngine;

public class ValueInterpolator : Interpolator<float> {
	public ValueInterpolator(float startValue, bool looping = false, bool deleteMoversAfterUsage = false) : base(startValue, looping, deleteMoversAfterUsage) {
	}

	protected override float Lerp(float from, float to, float t) {
		return from + (to - from) * t;
	}
}

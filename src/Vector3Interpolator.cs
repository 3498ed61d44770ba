/*
 * Vector3 Interpolator whose Lerp uses Vector3.LerpUnclamped, so t outside 0..1 extrapolates along
 * the line.
 */
using UnityEngine;

public class Vector3Interpolator : Interpolator<Vector3> {
	public Vector3Interpolator(Vector3 startValue, bool looping = false, bool deleteMoversAfterUsage = false) : base(startValue, looping, deleteMoversAfterUsage) {
	}

	protected override Vector3 Lerp(Vector3 from, Vector3 to, float t) {
		return Vector3.LerpUnclamped(from, to, t);
	}
}

using UnityEngine;

/// <summary>
/// Angles in degrees, turning the short way round: 350 to 10 passes through 0.
/// </summary>
public class AngleInterpolator : Interpolator<float> {
	public AngleInterpolator(float startValue, bool looping = false, bool deleteMoversAfterUsage = false) : base(startValue, looping, deleteMoversAfterUsage) {
	}

	protected override float Lerp(float from, float to, float t) {
		return from + Mathf.DeltaAngle(from, to) * t;
	}
}

// Stand-in for iTween's easing: the ease types the game uses and the curve that maps a 0..1 value
// from start to end.
using System;

public static class iTween {
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic }

	public static float Ease(EaseType type, float start, float end, float value) {
		float t = value, u = 1 - value, f;
		switch (type) {
			case EaseType.easeInQuad: f = t * t; break;
			case EaseType.easeOutQuad: f = 1 - u * u; break;
			case EaseType.easeInOutQuad: f = t < 0.5f ? 2 * t * t : 1 - 2 * u * u; break;
			case EaseType.easeInCubic: f = t * t * t; break;
			case EaseType.easeOutCubic: f = 1 - u * u * u; break;
			case EaseType.easeInOutCubic: f = t < 0.5f ? 4 * t * t * t : 1 - 4 * u * u * u; break;
			default: f = t; break;
		}
		return start + (end - start) * f;
	}
}

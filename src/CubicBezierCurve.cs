/*
 * Stores the end points p1, p2 and the control points c1, c2 of a cubic Bezier curve, and
 * evaluates points along it.
 */
using UnityEngine;

public class CubicBezierCurve
{
    private Vector3 p1;

    private Vector3 c1;

    private Vector3 c2;

    private Vector3 p2;

    public CubicBezierCurve(Vector3 p1, Vector3 c1, Vector3 c2, Vector3 p2)
	{
        this.p1 = p1;
        this.c1 = c1;
        this.c2 = c2;
        this.p2 = p2;
    }

    public Vector3 get(float t)
	{
		// A t of 0 yields p1 and a t of 1 yields p2; t is not clamped, so values outside 0 to 1
		// extrapolate.
		float u = 1f - t;
		float tt = t * t;
		float uu = u * u;
		float uuu = uu * u;
		float ttt = tt * t;
		Vector3 result = uuu * p1;
		result += 3f * uu * t * c1;
		result += 3f * u * tt * c2;
		return result + ttt * p2;
	}
}

using UnityEngine;

public static class GeometryUtil {

	/// <summary>
	/// The box moved, not resized, to lie inside the bounds; a box larger than the bounds is
	/// aligned with their minimum edge.
	/// </summary>
	public static Rect ClampBoxToBox(Rect box, Rect bounds) {
		float x = Mathf.Max(bounds.xMin, Mathf.Min(box.x, bounds.xMax - box.width));
		float y = Mathf.Max(bounds.yMin, Mathf.Min(box.y, bounds.yMax - box.height));
		return new Rect(x, y, box.width, box.height);
	}
}

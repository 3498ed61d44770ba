/*
 * A generic indexed point source that measures the distance between two entries and interpolates
 * between them.
 */
using UnityEngine;

public interface LineTracerSource<T> {
	int Count { get; }
	T this[int idx] { get; }

	float Distance(int idx1, int idx2);

	T Lerp(int idx1, int idx2, float t);
}

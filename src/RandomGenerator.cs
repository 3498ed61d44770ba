using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A source of random numbers: float ranges run from min to max, int ranges exclude the maximum.
/// </summary>
public class RandomGenerator {

	private System.Random random = new System.Random();

	public float Range(float min, float max) {
		return min + (float)random.NextDouble() * (max - min);
	}

	public int Range(int min, int max) {
		return max <= min ? min : random.Next(min, max);
	}

	/// <summary>
	/// True with the given chance, e.g. 0.1 is one time in ten.
	/// </summary>
	public bool Roll(float chance) {
		return random.NextDouble() < chance;
	}

	public T Pick<T>(IList<T> items) {
		return items[Range(0, items.Count)];
	}

	public int GetSign() {
		return Roll(0.5f) ? 1 : -1;
	}

	/// <summary>
	/// A random point on the circle of radius 1.
	/// </summary>
	public Vector2 onUnitCircle {
		get {
			float angle = Range(0f, 2 * Mathf.PI);
			return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
		}
	}

	/// <summary>
	/// A new list holding the items in random order.
	/// </summary>
	public List<T> Shuffle<T>(IList<T> items) {
		List<T> shuffled = new List<T>(items);
		for(int i = shuffled.Count - 1; i > 0; i--) {
			int j = Range(0, i + 1);
			T swap = shuffled[i];
			shuffled[i] = shuffled[j];
			shuffled[j] = swap;
		}
		return shuffled;
	}
}

/*
 * Static front for one RandomGenerator made once for the class; each method hands its arguments
 * unchanged to that shared instance.
 */
using System.Collections.Generic;

/// <summary>
/// Static access to one shared RandomGenerator.
/// </summary>
public static class RandomUtility {

	private static RandomGenerator random = new RandomGenerator();

	public static int Range(int min, int max) {
		return random.Range(min, max);
	}

	public static float Range(float min, float max) {
		return random.Range(min, max);
	}

	/// <summary>
	/// Same call as the int Range above.
	/// </summary>
	public static int GetInt(int min, int max) {
		return random.Range(min, max);
	}

	public static T Pick<T>(IList<T> items) {
		return random.Pick(items);
	}

	public static List<T> Shuffle<T>(IList<T> items) {
		return random.Shuffle(items);
	}
}

/*
 * Moving average over the last windowSize values. With size 3, after 1, 2, 3, 4 the window holds
 * 2, 3, 4 and GetValue returns 3.
 */
using System.Collections.Generic;
using System.Linq;

public class FloatSmoother {

	private int windowSize;
	private Queue<float> window;

	public FloatSmoother(int windowSize) {
		this.windowSize = windowSize;
		window = new Queue<float>();
	}
	
	public void Update(float newValue) {
		window.Enqueue(newValue);
		while (window.Count > windowSize)
			window.Dequeue();
	}

	/// <summary>
	/// Throws if nothing is stored yet, as Average does on an empty sequence; a windowSize of 0
	/// keeps the queue always empty.
	/// </summary>
	public float GetValue() {
		return window.Average();
	}
}

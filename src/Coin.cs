using UnityEngine;

/// <summary>
/// A coin launched like a body part; Robin collects it on touch.
/// </summary>
public class Coin : BodyPart {
	public int value = 1;

	public int GetValue() {
		return value;
	}

	/// <summary>
	/// Removes the coin once it is collected.
	/// </summary>
	public void Explode() {
		SetDead();
	}
}

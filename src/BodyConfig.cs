using UnityEngine;

/// <summary>
/// A pigeon body look, picked at random per spawned pigeon.
/// </summary>
public class BodyConfig : BaseMonoBehaviour {
	public Sprite bodySprite;
}

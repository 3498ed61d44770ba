using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Knows every hat and collects the ones won this round for the game over screen.
/// </summary>
public class HatController : Service {
	public List<PidgeonConfig> allHats;

	private List<PidgeonConfig> collection = new List<PidgeonConfig>();

	/// <summary>
	/// Adds the hat unless it was already collected this round; says whether it did.
	/// </summary>
	public bool AddHat(PidgeonConfig hat) {
		if(collection.Contains(hat)) {
			return false;
		}
		collection.Add(hat);
		return true;
	}

	/// <summary>
	/// Hands the round's collection and the hat counts to GameOverData.
	/// </summary>
	public void Finalize() {
		GameOverData.collection = new List<PidgeonConfig>(collection);
		GameOverData.achievementsUnlocked = collection.Count;
		GameOverData.totalAchievements = allHats.Count;
	}

	public override void UpdateEntity(float dt) {
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The round: makes Robin, the HUD and the announcements, and runs the waves one after another
/// in random order. Camera, world and hat controller come to whoever asks by injection.
/// </summary>
public class Game : Service {

	public RandomGenerator rand = new RandomGenerator();

	public Robin robinPrefab;
	public PidgeonUI pidgeonUIPrefab;
	[SerializeField]
	internal List<WaveSpawner> wavePrefabs;

	[HideInInspector]
	public Robin robin;

	private PidgeonUI pidgeonUI;
	private RandomOrderQueue<WaveSpawner> waves;
	private WaveSpawner currentWave;

	public override void Create() {
		base.Create();
		robin = InstantiateEntity(robinPrefab);
		entityEngine.GetService<UI>();
		pidgeonUI = InstantiateEntity(pidgeonUIPrefab);
		waves = new RandomOrderQueue<WaveSpawner>(wavePrefabs);
		StartWave();
	}

	/// <summary>
	/// Starts the next wave with the round announcement.
	/// </summary>
	private void StartWave() {
		currentWave = InstantiateEntity(waves.GetNext());
		pidgeonUI.SendMessage("StartRound");
	}

	public override void UpdateEntity(float dt) {
		if(currentWave.IsDead()) {
			StartWave();
		}
	}
}

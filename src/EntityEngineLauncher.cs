/*
 * Creates the entity engine from its prefab when the scene wakes and hands it the first service to
 * build.
 */
using UnityEngine;

public class EntityEngineLauncher : BaseMonoBehaviour {

	public Service initialService;
	public EntityEngine entityEnginePrefab;

	public void Awake() {
		EntityEngine entityEngine = Instantiate(entityEnginePrefab);
		entityEngine.Init(initialService);
	}
}

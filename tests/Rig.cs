using UnityEngine;
using Xunit;

/// The Game service without its round (no Robin, HUD or waves): parts that inject Game only need rand.
class BareGame : Game {
	public override void Create() { }
	public override void UpdateEntity(float dt) { }
}

/// Shared building blocks: prefabs, children and engines.
static class Rig {
	public static T Prefab<T>() where T : Component => Frames.Prefab(typeof(T).Name).AddComponent<T>();

	/// A child made under parent before any component, so a prefab's children stay part of the asset.
	public static GameObject Child(Component parent, string name = "child") {
		GameObject g = new GameObject(name);
		g.transform.SetParent(parent.transform, false);
		return g;
	}

	public static EntityEngine Engine(params Service[] servicePrefabs) {
		EntityEngine engine = new GameObject("engine").AddComponent<EntityEngine>();
		engine.servicePrefabs.AddRange(servicePrefabs);
		return engine;
	}

	/// An engine with a bare Game, a camera at the origin (view x -8.89..8.89, y -5..5) and a World
	/// of 20 tiles 2 wide with 4 wide backgrounds, so borders at -22 and 22; gameplay ends at x 10.
	public static EntityEngine Scene() {
		CameraController cam = Prefab<CameraController>();
		cam.camera = cam.gameObject.AddComponent<Camera>();
		World world = Prefab<World>();
		world.tileWidth = 2;
		world.backgroundWidth = 4;
		world.tilePrefab = Frames.Prefab("tile").transform;
		world.leftBackground = Child(world, "left").transform;
		world.rightBackground = Child(world, "right").transform;
		world.leftBorderPoint = Child(world, "border").transform;
		world.leftBorderPoint.localPosition = new Vector3(-22, 0);
		world.gameplayEndPoint = Child(world, "end").transform;
		world.gameplayEndPoint.localPosition = new Vector3(10, 0);
		return Engine(Prefab<BareGame>(), cam, world);
	}

	public static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) =>
		Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + ", got " + actual);
}

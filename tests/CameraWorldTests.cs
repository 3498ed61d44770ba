/*
 * Checks the camera's clamped following and the world's tile layout, borders and gameplay-area
 * tests in a scene made by Rig.Scene after the shared frame state is reset.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CameraWorldTests {
	EntityEngine engine;

	public CameraWorldTests() {
		Frames.Reset();
		engine = Rig.Scene();
	}

	[Fact]
	public void FollowKeepsTheViewInsideTheWorldsBorders() {
		CameraController cam = engine.GetService<CameraController>();
		Transform target = new GameObject("target").transform;
		cam.Follow(target);
		target.position = new Vector3(3, 1);
		Frames.Step();
		Rig.Near(new Vector2(3, 1), cam.GetCameraRect().center);
		target.position = new Vector3(100, 0);
		Frames.Step();
		// At x 100 the view stops with its right edge on 22, the same value GetRightBorder gives
		// in the next test.
		Assert.Equal(22, cam.GetCameraRect().xMax, 3);
		target.position = new Vector3(-100, 0);
		Frames.Step();
		Assert.Equal(-22, cam.GetCameraRect().xMin, 3);
	}

	[Fact]
	public void WorldLaysItsTilesAroundItsOriginAndKnowsTheGameplayArea() {
		World world = engine.GetService<World>();
		float[] tiles = world.transform.Cast<Transform>().Where(t => t.name.StartsWith("tile")).Select(t => t.localPosition.x).ToArray();
		// Twenty tiles two units apart, centred on the origin: -19, -17 and so on up to 19.
		Assert.Equal(Enumerable.Range(0, 20).Select(i => -19f + 2 * i), tiles);
		Assert.Equal(-20, world.leftBackground.localPosition.x);
		Assert.Equal(20, world.rightBackground.localPosition.x);
		Assert.Equal(-22, world.GetLeftBorder());
		Assert.Equal(22, world.GetRightBorder());
		Entity e = new GameObject("e").AddComponent<Entity>();
		e.transform.position = new Vector3(11, 0);
		// The right end of the gameplay area lies between x 9 and x 11, so x 11 is past it.
		Assert.True(world.IsRightOfGameplay(e));
		Assert.False(world.IsInGameplayArea(e));
		e.transform.position = new Vector3(9, 0);
		Assert.True(world.IsInGameplayArea(e));
	}
}

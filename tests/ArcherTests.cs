using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ArcherTests {
	EntityEngine engine;
	CameraController cam;
	Archer archer;

	/// An archer with a 1x1 box, run speed 3, arrows of speed 10 and power 0.5 to 2, settled at the
	/// bottom left of the view (-7.89, -4), which is screen pixel (108, 108).
	public ArcherTests() {
		Frames.Reset();
		engine = Rig.Scene();
		cam = engine.GetService<CameraController>();
		Archer prefab = Rig.Prefab<Archer>();
		prefab.rigidBody = prefab.gameObject.AddComponent<Rigidbody2D>();
		// Kinematic, so Physics2D.Step adds no gravity to the archer.
		prefab.rigidBody.isKinematic = true;
		prefab.collider = prefab.gameObject.AddComponent<BoxCollider2D>();
		prefab.spriteAnimator = prefab.gameObject.AddComponent<SpriteAnimator>();
		prefab.spriteAnimator.sprites = new List<Sprite> { new Sprite() };
		prefab.spriteAnimator.animationOffsets = new List<float> { 0 };
		prefab.spriteAnimator.frameTime = 1;
		prefab.spriteAnimator.spriteRenderer = prefab.gameObject.AddComponent<SpriteRenderer>();
		// The layer matrix keeps the archer's arrows off the archer, as in the game.
		prefab.gameObject.layer = 8;
		Physics2D.IgnoreLayerCollision(8, 9);
		prefab.runSpeed = 3;
		prefab.arrowPowerMin = 0.5f;
		prefab.arrowPowerMax = 2;
		Arrow arrow = prefab.arrowPrefab = Rig.Prefab<Arrow>();
		arrow.speed = 10;
		arrow.rigidBody = arrow.gameObject.AddComponent<Rigidbody2D>();
		// Both arrow colliders sit on children, so their attachedRigidbody is the arrow's body and
		// Step never pairs them with each other.
		arrow.colliderArcher = Rig.Child(arrow).AddComponent<BoxCollider2D>();
		BoxCollider2D tip = Rig.Child(arrow).AddComponent<BoxCollider2D>();
		tip.size = new Vector2(0.2f, 0.2f);
		tip.isTrigger = true;
		arrow.colliderArrow = tip;
		arrow.colliderArcher.gameObject.layer = tip.gameObject.layer = 9;
		BodyPart blood = prefab.bloodPrefab = Rig.Prefab<BodyPart>();
		blood.rigidBody = blood.gameObject.AddComponent<Rigidbody2D>();
		blood.scaleContainer = blood.transform;
		// Equal bounds fix each blood part's speed and scale at 1.
		blood.minSpeed = blood.maxSpeed = blood.minScale = blood.maxScale = 1;
		archer = engine.InstantiateEntity(prefab);
		Frames.Step();
		Frames.Step();
	}

	/// Presses the button at from and lets go at to; returns the arrow shot.
	Arrow Shoot(Vector2 from, Vector2 to) {
		Frames.SetMouse(from);
		Frames.SetKey(KeyCode.Mouse0, true);
		Frames.Step();
		Frames.SetMouse(to);
		Frames.SetKey(KeyCode.Mouse0, false);
		Frames.Step();
		return engine.GetAllEntities().OfType<Arrow>().Last();
	}

	[Fact]
	public void WClimbsAtMost7Point5PerSecondSquaredPinnedRightOfTheLeftEdge() {
		Assert.Equal(cam.GetCameraRect().xMin + 1, archer.transform.position.x, 3);
		float y = archer.transform.position.y;
		Frames.SetKey(KeyCode.W, true);
		Frames.Step();
		// One frame of acceleration: 7.5 per second squared times 1/60 s gives 0.125.
		Assert.Equal(7.5f / 60, archer.GetVelocity().y, 4);
		for(int i = 0; i < 30; i++) Frames.Step();
		// Thirty-one frames at 0.125 would give 3.875, so the 3 seen is the run speed of 3 acting
		// as a cap.
		Assert.Equal(3, archer.GetVelocity().y, 4);
		Assert.True(archer.transform.position.y > y + 0.5f);
		// Held on, it stops with its box at the view's top edge.
		for(int i = 0; i < 200; i++) Frames.Step();
		Assert.Equal(4.5f, archer.transform.position.y, 3);
		cam.transform.position = new Vector3(10, 0);
		Frames.Step();
		// Moving the camera to x 10 carries the archer along, still one unit inside the view's
		// left edge.
		Assert.Equal(cam.GetCameraRect().xMin + 1, archer.transform.position.x, 3);
		Frames.SetKey(KeyCode.W, false);
		Frames.Step();
		Frames.Step();
		// Two frames after release the climb has slowed by 2 × 7.5/60 = 0.25, from 3 to 2.75.
		Assert.Equal(3 - 7.5f / 30, archer.GetVelocity().y, 4);
	}

	[Theory]
	[InlineData(400, 1)]
	[InlineData(40, 0.5f)]
	[InlineData(2000, 2)]
	public void DragLengthSetsTheArrowSpeedWithinMinAndMaxPower(float drag, float power) {
		// Dragging from right to left shoots to the right. A 400 pixel drag gives power 1, while
		// the 40 and 2000 pixel drags give the range's ends, 0.5 and 2.
		Arrow arrow = Shoot(new Vector2(1000 + drag, 108), new Vector2(1000, 108));
		Vector2 v = arrow.rigidBody.velocity;
		// Aimed level to the right: only one frame's gravity pulls it down.
		Assert.Equal(10 * power, v.x, 3);
		Assert.Equal(-9.81f / 60, v.y, 3);
	}

	[Fact]
	public void ArrowTurnsAlongItsPathAndDiesBelowMinus10OrOnAHit() {
		Arrow arrow = Shoot(new Vector2(1400, 108), new Vector2(1000, 108));
		for(int i = 0; i < 30; i++) Frames.Step();
		Vector2 v = arrow.rigidBody.velocity;
		// The release frame plus 30 more give 31 steps of gravity from a level start: -9.81 ×
		// 31/60 ≈ -5.07.
		Assert.True(v.y < -4);
		// Vector2.Angle is unsigned, so it is negated to match the clockwise rotation of an arrow
		// that flies right and falls.
		Assert.InRange(Mathf.DeltaAngle(-Vector2.Angle(Vector2.up, v), arrow.rigidBody.rotation), -1.5f, 1.5f);
		while(arrow.transform.position.y >= -10) {
			Assert.False(arrow.IsDead());
			Frames.Step();
		}
		Frames.Step();
		Assert.True(arrow.IsDead());

		GameObject target = new GameObject("target");
		target.transform.position = new Vector3(-5, -4);
		// The target has no body, yet its pair with the arrow's tip still counts, since the two
		// bodies differ.
		target.AddComponent<BoxCollider2D>().isTrigger = true;
		Arrow hit = Shoot(new Vector2(1400, 108), new Vector2(1000, 108));
		for(int i = 0; i < 20; i++) Frames.Step();
		Assert.True(hit.IsDead());
		// Still above -5, far over the -10 line, so its death came from striking the trigger box,
		// not from falling.
		Assert.True(hit.transform.position.y > -5);
	}

	[Fact]
	public void CollisionSpraysThreeBloodPartsLeftMiddleAndRight() {
		GameObject rock = new GameObject("rock");
		// Kinematic too, so the rock stays where it is put during the step.
		rock.AddComponent<Rigidbody2D>().isKinematic = true;
		rock.AddComponent<BoxCollider2D>();
		// Raised by 0.5, the rock's 1x1 box overlaps the archer's from the archer's centre height
		// to 0.5 above it. Step takes the middle of that overlap, 0.25 above the archer, which is
		// the collision point below.
		rock.transform.position = archer.transform.position + new Vector3(0, 0.5f);
		Vector3 collision = archer.transform.position + new Vector3(0, 0.25f);
		Frames.Step();
		List<float> vx = engine.GetAllEntities().OfType<BodyPart>().Select(b => b.rigidBody.velocity.x).OrderBy(x => x).ToList();
		Assert.Equal(3, vx.Count);
		Assert.True(vx[0] < 0 && vx[2] > 0);
		// Each starts at the contact point, not at the archer's centre.
		Assert.All(engine.GetAllEntities().OfType<BodyPart>(), b => Rig.Near(collision, b.transform.position));
	}
}

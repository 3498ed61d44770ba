using UnityEngine;
using Xunit;

public class PidgeonControllerTests {
	public PidgeonControllerTests() { Frames.Reset(); }

	class Ear : PidgeonControllerListener {
		public int flaps;
		public Vector2 dir;
		public bool dead;
		public void Flap() { flaps++; }
		public void SetDirection(Vector2 dir) { this.dir = dir; }
		public bool IsDead() { return dead; }
	}

	[Fact]
	public void DelayedControllerPassesFlapAndDirectionOnAfterItsDelayAndDropsDeadListeners() {
		EntityEngine engine = Rig.Engine(Rig.Prefab<BareGame>());
		DelayedPidgeonController prefab = Rig.Prefab<DelayedPidgeonController>();
		prefab.minDelay = prefab.maxDelay = 0.5f;
		DelayedPidgeonController c = engine.InstantiateEntity(prefab);
		Ear a = new Ear { dead = true }, b = new Ear { dead = true }, live = new Ear();
		c.AddListener(a);
		c.AddListener(b);
		c.AddListener(live);
		Frames.Step();
		// Revived, the two would hear the flap if they had not been dropped.
		a.dead = b.dead = false;
		c.Flap();
		c.SetDirection(Vector2.up);
		Frames.Step(0.4f);
		Assert.Equal(0, live.flaps);
		Assert.Equal(Vector2.zero, live.dir);
		Frames.Step(0.2f);
		Assert.Equal(1, live.flaps);
		Assert.Equal(Vector2.up, live.dir);
		Assert.Equal(0, a.flaps + b.flaps);
	}

	[Fact]
	public void FlockerDriftsTowardItsNeighboursAndTakesOnTheirVelocity() {
		EntityEngine engine = Rig.Engine();
		Flocker prefab = Rig.Prefab<Flocker>();
		prefab.neighbourhoodRadius = 5;
		prefab.body = prefab.gameObject.AddComponent<Rigidbody2D>();
		prefab.body.isKinematic = true;
		prefab.gameObject.AddComponent<CircleCollider2D>();
		Flocker a = engine.InstantiateEntity(prefab, Vector3.zero);
		Flocker b = engine.InstantiateEntity(prefab, new Vector3(1, 0));
		engine.InstantiateEntity(prefab, new Vector3(100, 0)).body.velocity = new Vector2(0, 80);
		b.body.velocity = new Vector2(8, 0);
		Flocker bird = engine.InstantiateEntity(prefab, new Vector3(50, 0));
		engine.InstantiateEntity(prefab, new Vector3(48, 0)).body.velocity = new Vector2(4, 0);
		engine.InstantiateEntity(prefab, new Vector3(49, 1.5f)).body.velocity = new Vector2(4, 0);
		bird.body.velocity = new Vector2(4, 0);
		Frames.Step();
		// Away from the origin too: a hundredth of the way toward the centre (48.5, 0.75); its
		// velocity, the same as the others', stays.
		Rig.Near(new Vector2(4, 0), bird.body.velocity);
		Rig.Near(new Vector3(49.985f + 4f / 60, 0.0075f), bird.transform.position);
		// Only b, not a itself nor the far ones: a hundredth of the way to b, an eighth of the
		// velocity difference.
		Rig.Near(new Vector2(1, 0), a.body.velocity);
		Rig.Near(new Vector3(0.01f + 1f / 60, 0), a.transform.position);
	}
}

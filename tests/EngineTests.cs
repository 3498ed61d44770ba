/*
 * Checks EntityEngine's service lookup and injection, the exceptions it throws, and when dead and
 * pooled entities leave the world. Each test builds its own engine from prefabs made by Rig and
 * advances it with Frames.Step, after the constructor resets the shared frame state.
 */
using UnityEngine;
using Xunit;

public class EngineTests {
	public EngineTests() { Frames.Reset(); }

	class Svc : Service { public override void UpdateEntity(float dt) { } }
	/// <summary>
	/// A subclass, so the tests can ask for a service by its base type.
	/// </summary>
	class SubSvc : Svc { }

	class Probe : UpdatableEntity {
		[InjectService] Svc svc = null;
		public Svc seen;
		public int updates;
		public override void Create() {
			base.Create();
			// Copied at Create so the test can see that the field was already filled by then.
			seen = svc;
		}
		public override void UpdateEntity(float dt) { updates++; }
	}

	[Fact]
	public void ServiceIsMadeOnceFromItsPrefabAndInjectedBeforeCreate() {
		EntityEngine engine = Rig.Engine(Rig.Prefab<SubSvc>());
		Probe prefab = Rig.Prefab<Probe>();
		Probe a = engine.InstantiateEntity(prefab), b = engine.InstantiateEntity(prefab);
		// Asking for the base type gives the subclass prefab's instance, made once.
		Assert.IsType<SubSvc>(a.seen);
		Assert.Same(a.seen, b.seen);
		Assert.Same(a.seen, engine.GetService<SubSvc>());
		// Made under its own type first, it is still the one that the base type gets.
		EntityEngine other = Rig.Engine(Rig.Prefab<SubSvc>());
		Assert.Same(other.GetService<SubSvc>(), other.GetService<Svc>());
		Frames.Step();
		Assert.Equal(1, a.updates);
	}

	[Fact]
	public void MissingPrefabAndSecondServiceInstanceThrow() {
		Svc prefab = Rig.Prefab<Svc>();
		EntityEngine engine = Rig.Engine(prefab);
		Assert.Throws<EntityEngine.ServiceNotFoundException>(() => engine.GetService<World>());
		// An engine with no service prefabs cannot supply Probe's Svc, so instantiating a Probe
		// throws.
		Assert.Throws<EntityEngine.ServiceNotFoundException>(() => Rig.Engine().InstantiateEntity(Rig.Prefab<Probe>()));
		engine.GetService<Svc>();
		// The lookup above already made the service from this prefab, so making it a second time
		// throws.
		Assert.Throws<EntityEngine.ServiceAlreadyRegisteredException>(() => engine.InstantiateEntity(prefab));
	}

	[Fact]
	public void DeadEntityIsDestroyedOnTheFrameAfterItIsFoundDead() {
		EntityEngine engine = Rig.Engine(Rig.Prefab<Svc>());
		Probe p = engine.InstantiateEntity(Rig.Prefab<Probe>());
		Frames.Step();
		p.SetDead();
		Frames.Step();
		// The step after SetDead runs no update; the one counted came from the first step.
		Assert.Equal(1, p.updates);
		Assert.DoesNotContain(p, engine.GetAllEntities());
		// Off the entity list but not yet destroyed; Unity's == turns true for the object only
		// after the next step destroys it.
		Assert.False(p == null);
		Frames.Step();
		Assert.True(p == null);
	}

	[Fact]
	public void CachedEntityGoesBackToItsPoolAndIsReused() {
		EntityEngine engine = Rig.Engine(Rig.Prefab<Svc>());
		Probe prefab = Rig.Prefab<Probe>();
		Probe first = engine.InstantiateEntityCached(prefab);
		first.SetDead();
		Frames.Step();
		Frames.Step();
		Assert.False(first == null);
		// Pooled rather than destroyed: the object survives both steps, switched off.
		Assert.False(first.gameObject.activeSelf);
		Probe again = engine.InstantiateEntityCached(prefab);
		Assert.Same(first, again);
		Assert.True(again.gameObject.activeSelf);
		Assert.False(again.IsDead());
		Assert.Contains(again, engine.GetAllEntities());
		// The pool is empty now, and an instance destroyed while pooled is not handed out.
		Probe other = engine.InstantiateEntityCached(prefab);
		Assert.NotSame(first, other);
		other.DestroyEntity();
		Object.DestroyImmediate(other.gameObject);
		Probe fresh = engine.InstantiateEntityCached(prefab);
		Assert.False(fresh == null);
		Assert.NotSame(other, fresh);
	}
}

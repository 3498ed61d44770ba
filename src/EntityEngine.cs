/*
 * The central loop and service locator. Each frame it updates every live Updatable, then moves
 * newly dead entities into a holding list and destroys the previous frame's holding list. Services
 * are created lazily from prefabs by type. Every registered entity gets an id, has its
 * InjectService fields filled and then has Create called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

public class EntityEngine : BaseMonoBehaviour {

	private int frame;

	public List<Service> servicePrefabs = new List<Service>();
	private Dictionary<Type, Service> services = new Dictionary<Type, Service>();

	private List<Entity> entities = new List<Entity>();
	private List<Entity> entityPurgatory = new List<Entity>();

	private List<Updatable> updatables = new List<Updatable>();

	private int idCounter;

	private bool isDead;

	public void Init(Service initialService) {
		servicePrefabs.Add(initialService);
		// Requesting the initial service instantiates and registers it, which in turn resolves its
		// own injected services, starting the whole chain.
		GetService(initialService.GetType());
	}

	public void AddUpdatable(Updatable updatable) {
		updatables.Add(updatable);
	}

	public void RemoveUpdatable(Updatable updatable) {
		updatables.Remove(updatable);
	}

	public virtual void Update() {
		float dt = Time.deltaTime;
		frame++;

		// Count is re-read every pass, so updatables added during the loop are updated in the same
		// frame.
		for(int i = 0; i < updatables.Count; i++) {
			if(updatables[i].IsDead() == false) {
				updatables[i].UpdateEntity(dt);
			}
		}

		// Destruction lags detection by one frame. An entity found dead in frame N is held in
		// entityPurgatory, and DestroyEntity runs in frame N+1.
		List<Entity> localPurgatory = new List<Entity>();
		localPurgatory.AddRange(entityPurgatory);
		entityPurgatory.Clear();

		for(int i = 0; i < entities.Count; i++) {
			if(entities[i].IsDead()) {
				entityPurgatory.Add(entities[i]);
				entities.RemoveAt(i);
				// This steps back after RemoveAt so the element that shifted into slot i is not
				// skipped.
				i--;
			}
		}

		for(int i = 0; i < localPurgatory.Count; i++) {
			Entity entity = localPurgatory[i];
			entity.DestroyEntity();
		}

		if(isDead) {
			Destroy();
		}
	}

	public int GetFrame() {
		return frame;
	}

	public T InstantiateEntity<T>(T original) where T : Entity {
		// By default the copy is placed at the prefab's own position.
		return InstantiateEntity(original, original.transform.position);
	}

	public T InstantiateEntity<T>(T original, Vector3 position) where T : Entity {
		return InstantiateEntity(original, position, null);
	}

	public T InstantiateEntity<T>(T original, Vector3 localPosition, Transform parent) where T : Entity {
		// The copy is created at the origin, then parented, so localPosition is relative to the
		// parent, or to the world when parent is null.
		T entity = Instantiate(original, Vector3.zero, original.transform.rotation);
		entity.transform.SetParent(parent);
		entity.transform.localPosition = localPosition;
		RegisterEntity(entity);
		return entity;
	}

	public T InstantiateEntityCached<T>(T original) where T : Entity {
		T instance = AutoCachedObject.InstantiateCached<T>(original);
		// A pooled instance may still carry the dead flag from its last use.
		instance.SetDead(false);
		RegisterEntity(instance);
		return instance;
	}

	/// <summary>
	/// The order matters: the engine reference and id (starting at 1) come first, then injection,
	/// then service bookkeeping, and Create comes last so it can use both. A second, different
	/// instance of an already registered service type throws.
	/// </summary>
	public virtual void RegisterEntity(Entity entity) {
		entities.Add(entity);
		entity.entityEngine = this;
		entity.SetId(idCounter += 1);

		InjectDependencies(entity);

		if(entity is Service) {
			if(services.ContainsKey(entity.GetType())) {
				if(services[entity.GetType()] != entity) {
					throw new ServiceAlreadyRegisteredException(entity.GetType());
				}
			} else {
				services[entity.GetType()] = entity as Service;
			}
		}

		entity.Create();
	}

	public virtual void UnregisterEntity(Entity entity) {
		entities.Remove(entity);
		entity.entityEngine = null;
	}

	public void InjectDependencies(object o) {
		// Reflect all services into this service.
		List<FieldInfo> fields = ServiceDependancyCache.GetServiceFields(o.GetType());

		for(int i = 0; i < fields.Count; i++) {
			// Resolving a field may create and register further services recursively.
			fields[i].SetValue(o, GetService(fields[i].FieldType));
		}
	}

	public T GetService<T>() where T : Service {
		return GetService(typeof(T)) as T;
	}

	/// <summary>
	/// A requested type matches the first prefab assignable to it, so asking for a base type can
	/// create a subclass. The service is stored under the requested type, while RegisterEntity also
	/// stores it under its concrete type; one already made under that concrete type is reused.
	/// </summary>
	public Service GetService(Type t) {
		if(!services.ContainsKey(t)) {

			Service servicePrefab = servicePrefabs.Find(e => t.IsAssignableFrom(e.GetType()));
			if(servicePrefab == null) {
				throw new ServiceNotFoundException(t);
			}

			if(services.ContainsKey(servicePrefab.GetType())) {
				services[t] = services[servicePrefab.GetType()];
				return services[t];
			}

			services[t] = Instantiate(servicePrefab);
			RegisterEntity(services[t]);
		}

		return services[t];
	}

	public void SetDead() {
		isDead = true;
	}

	public bool IsDead() {
		return isDead;
	}

	public List<Entity> GetAllEntities() {
		// Returns a copy, so callers can iterate while entities are added or removed.
		return new List<Entity>(entities);
	}

	/// <summary>
	/// Destroys both live and pending entities, then the engine's own GameObject.
	/// </summary>
	private void Destroy() {
		for(int i = 0; i < entities.Count; i++) {
			entities[i].DestroyEntity();
		}

		for(int i = 0; i < entityPurgatory.Count; i++) {
			entityPurgatory[i].DestroyEntity();
		}

		Destroy(gameObject);
	}

	public float GetTime() {
		return Time.time;
	}

	public class ServiceNotFoundException : Exception {
		public ServiceNotFoundException(Type t) : base("The service " + t + " could not be instantiated: Prefab not found") {
		}
	}

	public class ServiceAlreadyRegisteredException : Exception {
		public ServiceAlreadyRegisteredException(Type t) : base("The service " + t + " was instantiated a second time") {
		}
	}

	public class InjectServiceAttributeOnNonServiceTypeException : Exception {
		public InjectServiceAttributeOnNonServiceTypeException() {
		}
	}

}

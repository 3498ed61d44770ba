/*
 * The base for engine-managed objects. It holds the owning engine, an id and a dead flag, and
 * forwards creation and registration calls to the engine. SetDead only flags the object, and the
 * engine later calls DestroyEntity. That method first unparents and notifies child entities, then
 * releases the object back to its cache or destroys its GameObject.
 */
using UnityEngine;
using System.Linq;

public class Entity : AutoCachedObject {

	private bool dead;

	private int entityId;

	public EntityEngine entityEngine { get; set; }

	public virtual void Create() {
	}

	public virtual void DestroyEntity() {

		// Only entities whose nearest Entity ancestor is this one are picked, inactive ones
		// included, so grandchildren owned by another child entity stay with that child.
		Entity[] entities = GetComponentsInChildren<Entity>(true).Where(e => e != null && e.transform.parent != null && e.transform.parent.GetComponentInParent<Entity>() == this).ToArray();
		foreach(Entity entity in entities) {

			if(entity == this) {
				continue;
			}

			entity.transform.SetParent(null);
			entity.OnDetached();
		}

		// Cached instances are released back to the pool rather than destroyed.
		if(IsCached()) {
			Release();
		} else {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// These helpers need entityEngine, which RegisterEntity assigns.
	/// </summary>
	public T InstantiateEntity<T>(T original) where T : Entity {
		return entityEngine.InstantiateEntity(original);
	}

	public T InstantiateEntity<T>(T original, Vector3 position) where T : Entity {
		return entityEngine.InstantiateEntity(original, position);
	}

	public T InstantiateEntity<T>(T original, Vector3 localPosition, Transform parent) where T : Entity {
		return entityEngine.InstantiateEntity(original, localPosition, parent);
	}

	public T InstantiateEntityCached<T>(T original) where T : Entity {
		return entityEngine.InstantiateEntityCached(original);
	}

	public void RegisterEntity(Entity entity) {
		entityEngine.RegisterEntity(entity);
	}

	public void UnregisterEntity(Entity entity) {
		entityEngine.UnregisterEntity(entity);
	}

	public bool IsDead() {
		return dead;
	}

	/// <summary>
	/// Only sets the flag; the engine's Update notices it and schedules destruction.
	/// </summary>
	public virtual void SetDead(bool isDead = true) {
		dead = isDead;
	}

	public virtual void OnDetached() {

	}

	public virtual Vector3 GetLoc() {
		return transform.localPosition;
	}

	public virtual void SetLoc(Vector2 loc) {
		transform.localPosition = new Vector3(loc.x, loc.y, transform.localPosition.z);
	}

	public virtual HexSystem.Hex GetHex() {
		return HexSystem.Hex.ConvertToHex(GetLoc());
	}

	public int GetId() {
		return entityId;
	}

	public void SetId(int id) {
		this.entityId = id;
	}
}

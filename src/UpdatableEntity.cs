/*
 * An entity that joins the engine's per-frame update list in Create and leaves it in
 * DestroyEntity; subclasses supply UpdateEntity.
 */
using UnityEngine;

public abstract class UpdatableEntity : Entity, Updatable {

	public override void Create() {
		base.Create();
		// entityEngine is already assigned here, because RegisterEntity sets it before calling
		// Create.
		this.entityEngine.AddUpdatable(this);
	}

	public override void DestroyEntity() {
		this.entityEngine.RemoveUpdatable(this);
		base.DestroyEntity();
	}

	public abstract void UpdateEntity(float dt);
}

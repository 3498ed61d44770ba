/*
 * Base class for single-instance objects that the engine creates and looks up by type; it records
 * that Create has run.
 */
using UnityEngine;

public abstract class Service : UpdatableEntity {

	private bool isCreated;

	private bool IsCreated() {
		return this.isCreated;
	}

	public override void Create() {
		base.Create();
		this.isCreated = true;
	}
}

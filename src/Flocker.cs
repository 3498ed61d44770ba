using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Boid-style bird that drifts toward and matches velocity with nearby flockers.
/// </summary>
public class Flocker : UpdatableEntity {

	public float neighbourhoodRadius;
	public float minimumOtherDistance;

	public Rigidbody2D body;

	// Use this for initialization
	public override void Create() {
		base.Create();
	}

	public override void UpdateEntity(float dt) {

		Collider2D[] collidersInRadius = Physics2D.OverlapCircleAll(transform.position, neighbourhoodRadius);
		// Flockers are found through the root of each overlapping collider, so several colliders
		// on one bird yield duplicates that weigh it more.
		List<Flocker> flockers = collidersInRadius
			.Select(x => x.transform.root.GetComponent<Flocker>())
			.Where(x => x != null && x != this)
			.ToList();

		Vector3 center = GetCenterOfMass(flockers);
		// The result is an absolute world position, not an offset from this bird, and a hundredth
		// of it is added each frame.
		transform.position += center / 100f;

		Vector2 avgVelocity = GetAverageVelocity(flockers);
		// Adds one eighth of the neighbours' average velocity every frame.
		body.velocity += avgVelocity / 8f;

	}

	private Vector2 GetCenterOfMass(List<Flocker> colliders) {
		Vector2 sum = Vector2.zero;
		for(int i = 0; i < colliders.Count; i++) {
			Flocker flocker = colliders[i];

			sum += (Vector2)flocker.transform.position;
		}

		// With no neighbours the zero vector is returned, avoiding division by zero.
		if(colliders.Count > 0) {
			sum /= colliders.Count;
		}
		return sum;
	}


	private void SteerAwayFromNeighbours(List<Flocker> colliders) {
		for(int i = 0; i < colliders.Count; i++) {
			Flocker flocker = colliders[i];
			Vector3 direction = flocker.transform.position - transform.position;
			if(direction.magnitude < this.minimumOtherDistance) {
			}
		}
	}

	private Vector2 GetAverageVelocity(List<Flocker> colliders) {
		Vector2 sum = Vector2.zero;
		for(int i = 0; i < colliders.Count; i++) {
			Flocker flocker = colliders[i];
			sum += flocker.body.velocity;
		}

		if(colliders.Count > 0) {
			sum /= colliders.Count;
		}
		return sum;
	}

}

/*
 * A simple flocking step. Each frame it gathers other Flockers whose colliders overlap a circle of
 * neighbourhoodRadius, found through each collider's root. It then moves part of the way toward
 * their mean position and blends its velocity toward their mean velocity. Both fractions are
 * applied per call and are not scaled by dt.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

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
		// A flocker with several colliders in range appears once per collider and so weighs more
		// in both averages. Its own colliders are removed by the x != this filter.
		List<Flocker> flockers = collidersInRadius
			.Select(x => x.transform.root.GetComponent<Flocker>())
			.Where(x => x != null && x != this)
			.ToList();

		if(flockers.Count > 0) {
			Vector2 center = GetCenterOfMass(flockers);
			// Moves a hundredth of the way toward the neighbours' centre each frame.
			transform.position += (Vector3)((center - (Vector2)transform.position) / 100f);

			Vector2 avgVelocity = GetAverageVelocity(flockers);
			// Changes velocity by an eighth of the difference to the neighbours' average.
			body.velocity += (avgVelocity - body.velocity) / 8f;
		}

	}

	/// <summary>
	/// Returns the mean position, or zero for an empty list.
	/// </summary>
	private Vector2 GetCenterOfMass(List<Flocker> flockers) {
		Vector2 sum = Vector2.zero;
		for(int i = 0; i < flockers.Count; i++) {
			Flocker flocker = flockers[i];

			sum += (Vector2)flocker.transform.position;
		}

		if(flockers.Count > 0) {
			sum /= flockers.Count;
		}
		return sum;
	}


	private void SteerAwayFromNeighbours(List<Flocker> flockers) {
		for(int i = 0; i < flockers.Count; i++) {
			Flocker flocker = flockers[i];
			Vector3 direction = flocker.transform.position - transform.position;
			if(direction.magnitude < this.minimumOtherDistance) {
			}
		}
	}

	/// <summary>
	/// Returns the mean velocity, or zero for an empty list.
	/// </summary>
	private Vector2 GetAverageVelocity(List<Flocker> flockers) {
		Vector2 sum = Vector2.zero;
		for(int i = 0; i < flockers.Count; i++) {
			Flocker flocker = flockers[i];
			sum += flocker.body.velocity;
		}

		if(flockers.Count > 0) {
			sum /= flockers.Count;
		}
		return sum;
	}

}

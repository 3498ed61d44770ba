using UnityEngine;

/// <summary>
/// Robin's arrow: flies from where it is shot, turns along its path, and sticks in the first thing
/// it hits, hurting the nearest victim above that collider.
/// </summary>
public class NewArrow : CleanupEntity {
	public Rigidbody2D body;
	public Collider2D collider;
	public float speed;

	private bool stuck;

	public void Init(Vector3 position, Vector3 direction) {
		transform.position = position;
		body.velocity = ((Vector2)direction).normalized * speed;
		TurnAlongPath();
	}

	public override void UpdateEntity(float dt) {
		base.UpdateEntity(dt);
		if(!stuck) {
			TurnAlongPath();
		}
	}

	private void TurnAlongPath() {
		body.rotation = Mathf.Atan2(body.velocity.y, body.velocity.x) * Mathf.Rad2Deg;
	}

	/// <summary>
	/// A pouch hung on a pigeon is the nearest victim above its own collider, so it takes its own
	/// hit; a hit on the pigeon's hat body costs the hat a life instead.
	/// </summary>
	public void OnCollisionEnter2D(Collision2D collision) {
		if(stuck) {
			return;
		}
		Transform hit = collision.collider.transform;
		Victim victim = hit.GetComponentInParent<Victim>();
		NewPidgeon pidgeon = victim as NewPidgeon;
		if(pidgeon != null && hit.IsChildOf(pidgeon.hatBody)) {
			pidgeon.ReduceHatHealth();
		} else if(victim != null) {
			victim.DoDamage(collision.contacts[0].point, body.velocity.normalized);
		}
		Stick(hit);
	}

	/// <summary>
	/// What the arrow stuck in is gone, so the arrow goes too.
	/// </summary>
	public override void OnDetached() {
		SetDead();
	}

	private void Stick(Transform hit) {
		stuck = true;
		body.velocity = Vector2.zero;
		body.angularVelocity = 0;
		body.isKinematic = true;
		collider.enabled = false;
		transform.SetParent(hit, true);
	}
}

/*
 * A physics projectile fired by an Archer. For its first 0.5 s, the object holding colliderArcher
 * is deactivated. Each frame it turns to face its motion relative to the archer, and it dies once
 * below y = -10. The position, velocity and rotation setters do nothing while the arrow is
 * attached. Entering any trigger ends the arrow.
 */
using System;
using UnityEngine;

public class Arrow : UpdatableEntity {

	[InjectService]
	private Game game;

	public Rigidbody2D rigidBody;
	public BoxCollider2D colliderArcher;
	public Collider2D colliderArrow;

	public float speed;
	public float rotationSpeed;

	private Archer archer;

	private bool attached;

	public override void Create() {
		base.Create();
		this.DisablePlayerCollision();
		// Invoke looks the method up by its string name, so renaming EnablePlayerCollision stops
		// the re-enable without a compile error.
		this.Invoke("EnablePlayerCollision", 0.5f);
	}

	public void Init(Archer archer) {
		this.archer = archer;
	}

	public void DisablePlayerCollision() {
		colliderArcher.gameObject.SetActive(false);
	}

	public void EnablePlayerCollision() {
		colliderArcher.gameObject.SetActive(true);
	}

	public void SetPosition(Vector2 position) {
		if(attached == true) {
			return;
		}
		this.rigidBody.transform.position = position;
	}

	public void SetVelocity(Vector2 velocity) {
		if(attached == true) {
			return;
		}

		this.rigidBody.velocity = velocity;
	}

	public void SetRotation(float angle) {
		if(attached == true) {
			return;
		}
		this.rigidBody.rotation = angle;
	}

	public override void UpdateEntity(float dt) {

		if(attached) {
			return;
		}

		// Heading is measured relative to the archer's velocity, which the arrow inherited at
		// launch. Init must have set archer before the first update.
		Vector3 moveDirection = rigidBody.velocity - archer.GetVelocity();
		moveDirection.Normalize();

		float angle = Vector2.Angle(new Vector2(0, 1), moveDirection);
		angle = moveDirection.x < 0 ? angle : -angle;

		// At 10000 degrees/s the turn is effectively instant: with dt 0.016 it may rotate up to
		// 160 degrees in one frame.
		rigidBody.rotation = Mathf.MoveTowardsAngle(rigidBody.rotation, angle, 10000f * dt);

		// Debug Arrow
		Debug.DrawLine(this.transform.position, this.transform.position + moveDirection, Color.red);

		if(transform.position.y < -10) {
			SetDead();
		}

	}

	private void OnCollisionEnter2D(Collision2D collision) {
	}

	public void OnTriggerEnter2D(Collider2D collider) {
		// The root of the touched collider's hierarchy is used, so hits on child colliders resolve
		// to the whole object.
		Transform rootTransform = collider.transform.root;

		// Hit npc
		Victim victim = rootTransform.GetComponent<Victim>();
		Debug.Log("Do damage");

		this.SetDead();
	}
}

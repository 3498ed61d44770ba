/*
 * A flung fragment such as blood. Init places it and gives it a randomised direction, speed and
 * size. After its first collision it stops its particle system once nearly still, and it shrinks
 * through a value interpolator until that finishes, then marks itself dead. With
 * destroyOnCollision it dies on first contact instead.
 */
using System;
using Random = UnityEngine.Random;
using UnityEngine;
using UnityEngine.UI;

public class BodyPart : CleanupEntity {

	public float angleDeviance;
	public float minSpeed;
	public float maxSpeed;

	public ParticleSystem bloodSystem;

	public Transform scaleContainer;

	public float weight;

	public float minScale;
	public float maxScale;
	public bool superScale;

	public bool destroyOnCollision;

	public Rigidbody2D rigidBody;

	[InjectService]
	private Game game;

	private bool hitGround;

	private ValueInterpolator scaleInterpolator;

	public void Init(Vector2 loc, Vector2 dir) {
		this.SetLoc(loc);

		// The given direction is turned into an angle, jittered by up to ±angleDeviance degrees
		// and rebuilt as a unit vector, so the incoming magnitude never affects speed. For
		// example, (-1,0) with deviance 15 ends between 165 and 195 degrees.
		float angleOfSpread = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
		angleOfSpread += game.rand.Range(-angleDeviance, angleDeviance);
		dir = new Vector2(Mathf.Cos(angleOfSpread * Mathf.Deg2Rad), Mathf.Sin(angleOfSpread * Mathf.Deg2Rad));

		float speed = game.rand.Range(minSpeed, maxSpeed);
		this.rigidBody.velocity = speed * dir;

		float scale = game.rand.Range(minScale, maxScale);
		// Only superScale parts can be doubled, and only when the roll succeeds.
		if(superScale && game.rand.Roll(0.2f)) {
			scale *= 2f;
		}
		this.scaleContainer.localScale = new Vector3(scale, scale, scale);

		// The interpolator starts at the spawn scale with targets of that scale and then 0. It is
		// only advanced once hitGround is set.
		scaleInterpolator = new ValueInterpolator(scale);
		scaleInterpolator.addTarget(scale, 20f);
		scaleInterpolator.addTarget(0, 1f);

	}

	public void OnCollisionEnter2D(Collision2D collision) {
		hitGround = true;
		if(destroyOnCollision) {
			this.SetDead();
		}
	}

	public override void UpdateEntity(float dt) {
		base.UpdateEntity(dt);

		if(hitGround) {
			if(this.rigidBody.velocity.magnitude < 0.1f) {
				if(bloodSystem != null) {
					bloodSystem.Stop();
				}
			}
		}

		if(hitGround) {
			float scale = scaleInterpolator.update(dt);
			// Z is set to 1 here, whereas Init scaled z along with x and y.
			this.scaleContainer.localScale = new Vector3(scale, scale, 1);
			if(scaleInterpolator.isFinished()) {
				SetDead();
			}
		}
	}

	public float getWeight() {
		return weight;
	}

}

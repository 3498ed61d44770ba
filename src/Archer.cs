/*
 * A player-controlled archer that the engine updates each frame. Pressing Space or the left mouse
 * button starts a bow draw, and releasing either fires an arrow toward the cursor, with power
 * taken from how far the mouse moved during the draw. W, Z and S change a target vertical speed,
 * which the actual speed approaches at a fixed rate. The horizontal position is pinned to the
 * camera's left edge, and the collider box is kept inside the view. Any physics collision sprays
 * three blood parts from the first contact point.
 */
using System;
using Random = UnityEngine.Random;
using UnityEngine;
using UnityEngine.UI;

public class Archer : UpdatableEntity {

	[InjectService]
	private Game game;

	[InjectService]
	private CameraController cameraController;

	public Arrow arrowPrefab;
	public BodyPart bloodPrefab;

	public SpriteAnimator spriteAnimator;

	public Rigidbody2D rigidBody;

	public BoxCollider2D collider;

	public float runSpeed;

	public float arrowPowerMultiplier;

	public float arrowPowerMin;

	public float arrowPowerMax;

	Vector2 velocity = Vector2.zero;
	Vector2 targetVelocity = Vector2.zero;

	private Vector2 bowDrawStartPos = Vector2.zero;
	private float bowDrawStartTime;

	private float animationOffset;

	public override void Create() {
		base.Create();

		// Starts one unit above the bottom edge of the current camera view, at x = 0.
		float offset = 1f;
		transform.position = new Vector3(0, cameraController.GetCameraRect().yMin + offset);
	}

	public Vector2 GetVelocity() {
		return velocity;
	}

	public void SetVelocity(Vector2 velocity) {
		this.velocity = velocity;
	}

	private void ShootArrow() {
		Arrow arrow = InstantiateEntity(arrowPrefab);
		arrow.Init(this);
		arrow.SetPosition(transform.position);
		// Power is read before the draw state is reset, because after the reset GetPower returns
		// 0.
		float power = GetPower();
		bowDrawStartTime = 0f;
		bowDrawStartPos = Vector2.zero;

		Vector2 direction = GetArrowDirection();
		// The archer's own velocity is added so the arrow inherits its motion. For example,
		// direction (0,1), speed 10, power 1.5 and archer velocity (2,0) give (2,15). With no draw
		// in progress, power is 0 and the arrow only carries the archer's velocity.
		Vector2 vel = direction * arrow.speed * power + velocity;
		arrow.SetVelocity(vel);
		// Vector2.Angle is unsigned (0 to 180 from straight up), so the sign is chosen from x. For
		// example, direction (1,0) gives 90, which becomes -90, a clockwise turn.
		float angle = Vector2.Angle(new Vector2(0, 1), direction);
		arrow.SetRotation(direction.x < 0 ? angle : -angle);
	}

	private void DrawBow() {
		this.bowDrawStartTime = Time.time;
		this.bowDrawStartPos = Input.mousePosition;
	}

	private Vector2 GetArrowDirection() {
		Vector3 pos = cameraController.ScreenToWorldPoint(Input.mousePosition);
		Vector3 direction = pos - transform.position;
		direction.Normalize();
		return direction;
	}

	private float GetPower() {
		// A start time of zero marks "no draw in progress", which is the state ShootArrow leaves
		// behind.
		if(bowDrawStartTime == 0) {
			return 0f;
		}

		Vector2 currentMousePos = Input.mousePosition;
		// The screen-pixel drag distance is scaled by 0.0025, so 400 px gives 1.0 before clamping
		// to [arrowPowerMin, arrowPowerMax].
		return Mathf.Clamp((bowDrawStartPos - currentMousePos).magnitude * 0.0025f, arrowPowerMin, arrowPowerMax);
	}

	public override void UpdateEntity(float dt) {
		// Because of the else-if, a press seen in a frame wins over a release in that same frame.
		if(Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0)) {
			DrawBow();
		} else if(Input.GetKeyUp(KeyCode.Space) || Input.GetMouseButtonUp(0)) {
			ShootArrow();
		}

		// Each key adds on press and takes back the same runSpeed on release. Holding W and S
		// together therefore cancels to 0, and Z acts exactly like W.
		if(Input.GetKeyDown(KeyCode.S)) {
			targetVelocity = targetVelocity.ChangeY(targetVelocity.y - runSpeed);
		}

		if(Input.GetKeyUp(KeyCode.S)) {
			targetVelocity = targetVelocity.ChangeY(targetVelocity.y + runSpeed);
		}

		if(Input.GetKeyDown(KeyCode.W)) {
			targetVelocity = targetVelocity.ChangeY(targetVelocity.y + runSpeed);
		}

		if(Input.GetKeyUp(KeyCode.W)) {
			targetVelocity = targetVelocity.ChangeY(targetVelocity.y - runSpeed);
		}

		if(Input.GetKeyDown(KeyCode.Z)) {
			targetVelocity = targetVelocity.ChangeY(targetVelocity.y + runSpeed);
		}

		if(Input.GetKeyUp(KeyCode.Z)) {
			targetVelocity = targetVelocity.ChangeY(targetVelocity.y - runSpeed);
		}

		// Spend some time flying up to target
		float acceleration = 7.5f;
		// The speed moves toward the target by at most 7.5 units/s² and never overshoots it. With
		// dt 0.02 the step is 0.15, so reaching 3 from 0 takes 20 frames.
		if(velocity.y < targetVelocity.y) {
			velocity.y = Mathf.Min(targetVelocity.y, velocity.y + acceleration * dt);
		} else if(velocity.y > targetVelocity.y) {
			velocity.y = Mathf.Max(targetVelocity.y, velocity.y - acceleration * dt);
		}

		// Get rid of animation offset
		float animationOffset = spriteAnimator.GetAnimationOffset();
		// The current animator offset is subtracted and the previous one added back, so only its
		// per-frame change is removed. The stored value must be updated after this line, not
		// before.
		transform.position = transform.position.ChangeY(transform.position.y + velocity.y * dt - animationOffset + this.animationOffset);
		this.animationOffset = animationOffset;

		// Move!
		float xOffset = 1f;
		Rect screen = cameraController.GetCameraRect();
		float oldX = this.transform.position.x;

		// Whatever x the archer had, it is forced to one unit inside the view's left edge.
		// velocity.x is then derived from that jump, so arrows inherit the camera-driven
		// horizontal motion.
		this.transform.position = transform.position.ChangeX(screen.xMin + xOffset);
		velocity.x = (transform.position.x - oldX) / dt;

		// The collider's world bounds are clamped into the view, and the transform is moved to the
		// clamped box's centre.
		Rect colRect = new Rect(collider.bounds.min.x, collider.bounds.min.y, collider.bounds.size.x, collider.bounds.size.y);
		colRect = cameraController.ClampToScreen(colRect);
		transform.position = colRect.center;


		// Debug Bow
		Vector3 direction = GetArrowDirection() * (0.5f + GetPower() / 2.5f);
		Debug.DrawLine(this.transform.position, this.transform.position + direction, Color.red);
	}


	/// <summary>
	/// Draws the four edges of the rectangle with debug lines, in white when no color is given.
	/// </summary>
	private void DebugDrawRectangle(Rect rect, Color? color = null) {
		Color actualColor = color ?? Color.white;

		Debug.DrawLine(new Vector3(rect.xMin, rect.yMin), new Vector3(rect.xMin, rect.yMax), actualColor);
		Debug.DrawLine(new Vector3(rect.xMax, rect.yMin), new Vector3(rect.xMax, rect.yMax), actualColor);
		Debug.DrawLine(new Vector3(rect.xMin, rect.yMin), new Vector3(rect.xMax, rect.yMin), actualColor);
		Debug.DrawLine(new Vector3(rect.xMin, rect.yMax), new Vector3(rect.xMax, rect.yMax), actualColor);
	}

	/*----------------------------
	 * [Private]
	 *--------------------------*/
	private void SpawnBlood(Vector2 pos, Vector2 dir) {
		BodyPart bloodPart = InstantiateEntity(bloodPrefab);
		bloodPart.Init(pos, dir);
	}

	private void OnCollisionEnter2D(Collision2D collision) {
		// Only the first contact is used. The three parts get x directions drawn from left, centre
		// and right bands, each with a random vertical component.
		ContactPoint2D contactPoint = collision.contacts[0];
		SpawnBlood(contactPoint.point, new Vector2(game.rand.Range(-1, -0.3f), game.rand.Range(-1f, 1f)));
		SpawnBlood(contactPoint.point, new Vector2(game.rand.Range(-0.3f, 0.3f), game.rand.Range(-1f, 1f)));
		SpawnBlood(contactPoint.point, new Vector2(game.rand.Range(0.3f, 1), game.rand.Range(-1f, 1f)));


	}


}

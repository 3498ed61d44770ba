/*
 * A service that owns the game camera. Other code uses it to get the visible world rectangle,
 * convert screen points to world points and clamp boxes into view. Each update it removes the
 * previous frame's shake offset, moves its own transform to follow an optional target kept within
 * the world borders, then applies a fresh shake offset to the camera while a shake is running.
 */
using UnityEngine;

public class CameraController : Service {

	[InjectService]
	private Game game;

	[InjectService]
	private World world;

	public Camera camera;

	float originalOrthogonalSize;
	float gameplayOrthogonalSize;
	public float gameplayZoomLevel;

	public Vector2 targetOffset;

	private Transform target;

	private Vector3 shakeOffset;
	private float shakeTimeLeft;
	private const float shakeTime = 0.3f;
	private const float shakeAmount = 0.2f;

	public override void Create() {
		base.Create();
		originalOrthogonalSize = this.camera.orthographicSize;
		// Gameplay size is the starting orthographic size scaled by gameplayZoomLevel, captured
		// once at creation.
		gameplayOrthogonalSize = originalOrthogonalSize * gameplayZoomLevel;
	}

	public void ZoomIn() {

	}

	public Rect GetCameraRect() {
		// Viewport corners (0,0) and (1,1) map to the bottom-left and top-right of the visible
		// world area.
		Vector2 min = camera.ViewportToWorldPoint(new Vector3(0, 0, camera.nearClipPlane));
		Vector2 max = camera.ViewportToWorldPoint(new Vector3(1, 1, camera.nearClipPlane));

		return new Rect() { xMin = min.x, xMax = max.x, yMin = min.y, yMax = max.y };
	}

	/// <summary>
	/// Jolts the view for a moment; it then settles back where it was.
	/// </summary>
	public void Shake() {
		shakeTimeLeft = shakeTime;
	}

	public void Follow(Transform target) {
		this.target = target;
	}

	public Vector2 ScreenToWorldPoint(Vector2 mousePos) {
		return camera.ScreenToWorldPoint(mousePos);
	}

	public Rect ClampToScreen(Rect box) {
		Rect screen = GetCameraRect();
		return GeometryUtil.ClampBoxToBox(box, screen);
	}

	private void DebugDrawRectangle(Rect rect, Color? color = null) {
		Color actualColor = color ?? Color.white;

		Debug.DrawLine(new Vector3(rect.xMin, rect.yMin), new Vector3(rect.xMin, rect.yMax), actualColor);
		Debug.DrawLine(new Vector3(rect.xMax, rect.yMin), new Vector3(rect.xMax, rect.yMax), actualColor);
		Debug.DrawLine(new Vector3(rect.xMin, rect.yMin), new Vector3(rect.xMax, rect.yMin), actualColor);
		Debug.DrawLine(new Vector3(rect.xMin, rect.yMax), new Vector3(rect.xMax, rect.yMax), actualColor);
	}

	public override void UpdateEntity(float dt) {
		// Last frame's shake is removed first, so offsets never accumulate and the camera returns
		// to rest when shaking ends.
		camera.transform.localPosition -= shakeOffset;
		shakeOffset = Vector3.zero;

		if(target != null) {
			Vector2 targetPos = target.position;
			float width = GetCameraRect().width;
			// The centre is kept at least half a view width from each border, so the view never
			// shows past them. For example, width 10 and a left border at 0 give minX 5.
			float minX = world.GetLeftBorder() + width * 0.5f;
			float maxX = world.GetRightBorder() - width * 0.5f;

			if(targetPos.x < minX) {
				targetPos.x = minX;
			}

			if(targetPos.x > maxX) {
				targetPos.x = maxX;
			}

			// The offset is added after clamping, so only the left border is re-checked
			// afterwards.
			targetPos += targetOffset;

			if( targetPos.x < world.leftBorderPoint.position.x + width * 0.5f) {
				targetPos.x = world.leftBorderPoint.position.x + width * 0.5f;
			}

			transform.localPosition = new Vector3(targetPos.x, targetPos.y, transform.localPosition.z);
		}

		// The offset shrinks as the shake runs out and is taken off again next frame.
		if(shakeTimeLeft > 0) {
			shakeTimeLeft -= dt;
			// Strength fades linearly with time left: with 0.15 s of 0.3 s remaining, the
			// magnitude is 0.2 × 0.5 = 0.1.
			shakeOffset = game.rand.onUnitCircle * shakeAmount * Mathf.Max(0, shakeTimeLeft / shakeTime);
			camera.transform.localPosition += shakeOffset;
		}
	}
}

using UnityEngine;

/// <summary>
/// An entity that is marked dead once it has left the camera's view to the left or below.
/// Pigeons come in from the right, so the right side is no exit; nor is the top, where things
/// are thrown up and fall back.
/// </summary>
public class CleanupEntity : UpdatableEntity {

	[InjectService]
	private CameraController cameraController;

	/// <summary>
	/// How far past the edge the position must be, so the sprite is out of sight.
	/// </summary>
	private const float margin = 2f;

	public override void UpdateEntity(float dt) {
		Rect view = cameraController.GetCameraRect();
		if(transform.position.x < view.xMin - margin || transform.position.y < view.yMin - margin) {
			SetDead();
		}
	}
}

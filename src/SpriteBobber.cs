/*
 * Bobs the object's local y between -bobHeight and +bobHeight, easing each leg over bobTime
 * through a ValueInterpolator.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SpriteBobber : BaseMonoBehaviour {
	public float bobHeight;
	public float bobTime;
	ValueInterpolator interpolator;

	public void Start() {
		interpolator = new ValueInterpolator(-bobHeight, true, false);
		interpolator.addTarget(bobHeight, bobTime, iTween.EaseType.easeInOutQuad);
		interpolator.addTarget(-bobHeight, bobTime, iTween.EaseType.easeInOutQuad);
	}

	public void Update() {
		float dt = Time.deltaTime;
		float value = interpolator.update(dt);
		// Only y changes; x and z keep their current local values.
		transform.localPosition = new Vector3(transform.localPosition.x,
			value,transform.localPosition.z);
	}
}

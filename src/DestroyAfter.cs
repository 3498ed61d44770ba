using UnityEngine;

/// <summary>
/// Destroys its object once time seconds have passed.
/// </summary>
public class DestroyAfter : BaseMonoBehaviour {
	public float time = 5f;

	public void Update() {
		time -= Time.deltaTime;
		if(time <= 0) {
			Destroy(gameObject);
		}
	}
}

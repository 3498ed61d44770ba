using UnityEngine;

/// <summary>
/// Shows a newly collected hat where it was won, rising a little before it goes.
/// </summary>
public class HatCollection : UpdatableEntity {
	public SpriteRenderer spriteRenderer;
	public float riseSpeed = 1f;
	public float showTime = 1.5f;

	public void Init(PidgeonConfig config, Vector3 position) {
		spriteRenderer.sprite = config.sprite;
		transform.position = position;
	}

	public override void UpdateEntity(float dt) {
		transform.position += Vector3.up * riseSpeed * dt;
		showTime -= dt;
		if(showTime <= 0) {
			SetDead();
		}
	}
}

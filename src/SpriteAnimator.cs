/*
 * Cycles a SpriteRenderer through a list of sprites at a fixed frame time, and gives an offset for
 * whichever frame is currently shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteAnimator : BaseMonoBehaviour {

	[InjectService]
	Game game;

	public SpriteRenderer spriteRenderer;
	public List<Sprite> sprites;
	public List<float> animationOffsets;
	public float frameTime;
	float currentFrameTime;
	int index;


	public float GetAnimationOffset() {
		return animationOffsets[index];
	}

	// Update is called once per frame
	public void Update () {
		float dt = Time.deltaTime;
		currentFrameTime += dt;
		if(currentFrameTime>=frameTime) {
			// Carrying over the leftover time keeps frame timing from drifting; the index wraps
			// back to 0 after the last sprite.
			currentFrameTime -= frameTime;
			index = (index+1) % sprites.Count;
			spriteRenderer.sprite = sprites[index];
		}
	}
}

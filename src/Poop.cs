/*
 * Dropped poop showing a randomly picked sprite once created.
 */
using UnityEngine;

public class Poop : CleanupEntity {
    public SpriteRenderer renderer;
    public Sprite[] sprites;

    public override void Create() {
        base.Create();
        this.renderer.sprite = RandomUtility.Pick(sprites);
    }
}

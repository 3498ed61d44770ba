/*
 * Coin pouch carried by a pigeon at its pouchPosition. Each hit drops a coin along the impact
 * direction. The hit that brings lives to exactly zero unparents the pouch, hands it to physics,
 * marks it dead and releases 20 more coins. The carrying pigeon drops its reference once the pouch
 * reports dead.
 */
using UnityEngine;

public class Pouch : UpdatableEntity, Victim {
    public Collider2D collider;
    public HingeJoint2D joint;
    public Rigidbody2D body;
    public Coin coinPrefab;
    public int lives;
    public void Attach(NewPidgeon pidgeon, float scale) {
        transform.parent = pidgeon.pouchPosition;
        transform.position = pidgeon.pouchPosition.position;
        transform.localScale = new Vector3(scale, scale, 1);
        collider.enabled = true;
    }

    public void DoDamage(Vector2 hitPoint, Vector2 impactDirection) {
        SpawnCoin(hitPoint, impactDirection);
        lives--;
        if (lives == 0) {
            transform.parent = null;
            body.isKinematic = false;
            SetDead(true);
            for (int i = 0; i < 20; i++) {
                SpawnCoin(hitPoint, impactDirection);
            }
        }
    }

    private void SpawnCoin(Vector2 hitPoint, Vector2 impactDirection) {
        var coin = this.InstantiateEntity(coinPrefab);
        coin.Init(hitPoint, impactDirection);
    }

    public override void UpdateEntity(float dt) {
    }
}

/*
 * Spawns nPidgeons small two-life pigeons of one randomly chosen type at spawnSpeed per second,
 * each following the same route of heights.
 */
using UnityEngine;

class SpeedyChainSpawner : WaveSpawner
{
    public int nPidgeons;
    public System.Collections.Generic.List<float> checkPoints;
    public float spawnSpeed;
    float timeLeft;
    int nSpawned;
    PidgeonConfig config;
    public override void Create()
    {
        base.Create();
        this.config = game.rand.Pick(this.configs);
    }

    public override void UpdateEntity(float dt)
    {
        base.UpdateEntity(dt);

        this.timeLeft -= dt;
        // Loops so a long frame can spawn several pigeons: spawnSpeed 4 gives 0.25 second
        // intervals, and a timer at -0.6 spawns three before turning positive.
        while (this.timeLeft <= 0)
        {
            this.timeLeft += 1f / this.spawnSpeed;
            var pidgeon = SpawnPidgeon(config, checkPoints[0]);
            pidgeon.SetScale(0.35f);
            pidgeon.SetLives(2);
            var rect = this.cameraController.GetCameraRect();
            // Check points are fractions of the camera height, 0 at the bottom and 1 at the top,
            // while the spawn height uses checkPoints[0] as given.
            for (int i = 0; i < checkPoints.Count; i++) {
                pidgeon.QueueTargetY(Mathf.Lerp(rect.yMin, rect.yMax, checkPoints[i]));
            }

            nSpawned++;
            if (nSpawned >= nPidgeons) {
                SetDead(true);
                break;
            }
        }
    }
}

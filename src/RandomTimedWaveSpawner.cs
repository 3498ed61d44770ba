/*
 * Spawns random pigeons at random intervals until maxSpawns is reached, then retires itself.
 */
using UnityEngine;

class RandomTimedWaveSpawner : WaveSpawner
{
    public float minSpawnDelay;
    public float maxSpawnDelay;
    public int maxSpawns = 1000;
    float spawnTimeLeft;
    int spawns;

    public override void Create()
    {
        base.Create();
    }

    public override void UpdateEntity(float dt)
    {
        base.UpdateEntity(dt);
        // The timer starts at zero, so the first pigeon appears on the first update. Adding the
        // delay rather than assigning it keeps any overshoot.
        spawnTimeLeft -= dt;
        if (spawnTimeLeft <= 0)
        {
            SpawnPidgeon();
            spawnTimeLeft += game.rand.Range(minSpawnDelay, maxSpawnDelay);
            spawns++;
            if (spawns >= maxSpawns) {
                SetDead(true);
            }
        }
    }
}

/*
 * Base class for pigeon spawners. The SpawnPidgeon overloads chain: with no arguments it picks a
 * random config, with only a config it picks a height verticalThreshold inside the camera's top
 * and bottom, and every spawn gets a random body config before Init. Its own update does nothing,
 * leaving timing to subclasses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class WaveSpawner : UpdatableEntity {
    [InjectService]
    protected Game game;
    [InjectService]
    protected CameraController cameraController;
    public NewPidgeon pidgeonPrefab;
    public List<PidgeonConfig> configs;
    public List<BodyConfig> bodyConfigs;
    public float verticalThreshold = 2;

    public NewPidgeon SpawnPidgeon(PidgeonConfig config, float y) {
        var bodyConfig = game.rand.Pick(bodyConfigs);
        var pigeon = this.InstantiateEntity(pidgeonPrefab);
        pigeon.Init(config, bodyConfig, y);
        return pigeon;
    }

    public NewPidgeon SpawnPidgeon(PidgeonConfig config) {
        var rect = cameraController.GetCameraRect();
        var y = game.rand.Range(rect.yMin + verticalThreshold, rect.yMax - verticalThreshold);
        return SpawnPidgeon(config, y);
    }

    public NewPidgeon SpawnPidgeon() {
        return SpawnPidgeon(game.rand.Pick(configs));
    }

    public override void UpdateEntity(float dt) {
    }
}

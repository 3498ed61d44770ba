/*
 * Declares a 2D body contract exposing velocity, gravity, spin and kinematic settings, plus force
 * and torque input.
 */
using UnityEngine;

public interface Kinematic
{
    Vector2 velocity { get; set; }
    float gravityScale { get; set; }
    bool isKinematic { get; set; }
    float angularVelocity { get; set; }
    bool fixedAngle { get; set; }

    float timeMultiplier { get; }

    void AddForce(Vector2 force);
    void AddTorque(float torque);
}

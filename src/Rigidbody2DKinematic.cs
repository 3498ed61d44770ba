/*
 * Adapts the Rigidbody2D on the same GameObject to the Kinematic interface. Each member looks up
 * the component with GetComponent on every call and forwards to it. Nothing is cached, so a
 * missing Rigidbody2D only shows up when a member is used.
 */
using UnityEngine;

public class Rigidbody2DKinematic : BaseMonoBehaviour, Kinematic
{
    public Vector2 velocity
    {
        get
        {
            return GetComponent<Rigidbody2D>().velocity;
        }
        set
        {
            GetComponent<Rigidbody2D>().velocity = value;
        }
    }

    public float gravityScale
    {
        get
        {
            return GetComponent<Rigidbody2D>().gravityScale;
        }
        set
        {
            GetComponent<Rigidbody2D>().gravityScale = value;
        }
    }

    public bool isKinematic
    {
        get
        {
            return GetComponent<Rigidbody2D>().isKinematic;
        }
        set
        {
            GetComponent<Rigidbody2D>().isKinematic = value;
        }
    }

    public float angularVelocity
    {
        get
        {
            return GetComponent<Rigidbody2D>().angularVelocity;
        }
        set
        {
            GetComponent<Rigidbody2D>().angularVelocity = value;
        }
    }

    public bool fixedAngle
    {
        get
        {
            return GetComponent<Rigidbody2D>().fixedAngle;
        }
        set
        {
            GetComponent<Rigidbody2D>().fixedAngle = value;
        }
    }

    /// <summary>
    /// Always 1; this adapter applies no time scaling of its own.
    /// </summary>
    public float timeMultiplier
    {
        get
        {
            return 1f;
        }
    }

    /// <summary>
    /// Uses Rigidbody2D's default force mode, a continuous force rather than an impulse.
    /// </summary>
    public void AddForce(Vector2 force)
    {
        GetComponent<Rigidbody2D>().AddForce(force);
    }

    public void AddTorque(float torque)
    {
        GetComponent<Rigidbody2D>().AddTorque(torque);
    }
}

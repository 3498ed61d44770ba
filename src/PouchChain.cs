/*
 * Connects its hinge joint to a given body at an anchor point.
 */
using UnityEngine;

public class PouchChain : Entity
{
    public HingeJoint2D joint;
    public Rigidbody2D body;

    public void Attach(Rigidbody2D body, Vector2 attachPoint) {
        joint.connectedBody = body;
        joint.connectedAnchor = attachPoint;
    }
}

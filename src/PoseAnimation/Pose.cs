/*
 * Stores a snapshot of a transform's local position, Euler rotation and scale, which is captured
 * from a Transform and written back with Apply. Being serializable, Unity can keep it in fields.
 */
using System;
using UnityEngine;

namespace PoseAnimation
{
    [Serializable]
    public class Pose
    {
        public Vector3 position;
        public Vector3 eulerAngles;
        public Vector3 scale;

        public Pose(Transform transform)
        {
            position = transform.localPosition;
            scale = transform.localScale;
            eulerAngles = transform.localEulerAngles;
        }

        /// <summary>
        /// Defaults to zero position and rotation with unit scale.
        /// </summary>
        public Pose() : this(Vector3.zero, Vector3.zero, Vector3.one)
        {

        }

        public Pose(Vector3 position, Vector3 eulerAngles, Vector3 scale)
        {
            this.position = position;
            this.eulerAngles = eulerAngles;
            this.scale = scale;
        }

        public override string ToString()
        {
            return "[" + this.position + " / " + this.eulerAngles + " / " + this.scale + "]";
        }

        public static Pose CreatePoseFrom(Transform transform)
        {
            return new Pose(transform);
        }

        /// <summary>
        /// Writes local values only, so the result stays relative to the target's parent.
        /// </summary>
        public void Apply(Transform target)
        {
            target.localPosition = position;
            target.localEulerAngles = eulerAngles;
            target.localScale = scale;

        }
    }
}

/*
 * Declares a callback type that takes the reached Pose and a float value.
 */
namespace PoseAnimation {
    public delegate void OnPoseReached(Pose pose, float value);
}

/*
 * Interpolates a whole Pose by splitting it into five channels: one Vector3 interpolator each for
 * position and scale, and one angle interpolator per Euler component. Every call is forwarded to
 * all five. Because targets always reach every channel with the same duration and ease, the
 * channels stay in step. That lets getValue reassemble a consistent Pose, and lets isFinished and
 * getDuration consult the position channel alone.
 */
using UnityEngine;

namespace PoseAnimation
{
    public class PoseInterpolator
    {
        /// <summary>
        /// Every channel starts at the matching part of the given pose and gets the same looping
        /// and deleteMoversAfterUsage flags; looping defaults to true, whereas PoseAnimator passes
        /// false.
        /// </summary>
        public PoseInterpolator(Pose pose, bool looping = true, bool deleteMoversAfterUsage = false)
        {
            posInterpolator = new Vector3Interpolator(pose.position, looping, deleteMoversAfterUsage);
            scaleInterpolator = new Vector3Interpolator(pose.scale, looping, deleteMoversAfterUsage);

            xAngleInterpolator = new AngleInterpolator(pose.eulerAngles.x, looping, deleteMoversAfterUsage);
            yAngleInterpolator = new AngleInterpolator(pose.eulerAngles.y, looping, deleteMoversAfterUsage);
            zAngleInterpolator = new AngleInterpolator(pose.eulerAngles.z, looping, deleteMoversAfterUsage);
        }

        // target without easeType given will be linear
        public void addTarget(Pose pose, float duration)
        {
            addTarget(pose, duration, iTween.EaseType.linear);
        }

        public void addTarget(Pose pose, float duration, iTween.EaseType easeType)
        {
            posInterpolator.addTarget(pose.position, duration, easeType);
            scaleInterpolator.addTarget(pose.scale, duration, easeType);

            xAngleInterpolator.addTarget(pose.eulerAngles.x, duration, easeType);
            yAngleInterpolator.addTarget(pose.eulerAngles.y, duration, easeType);
            zAngleInterpolator.addTarget(pose.eulerAngles.z, duration, easeType);
        }

        public Pose update(float dt)
        {
            posInterpolator.update(dt);
            scaleInterpolator.update(dt);

            xAngleInterpolator.update(dt);
            yAngleInterpolator.update(dt);
            zAngleInterpolator.update(dt);

            return getValue();
        }

        /// <summary>
        /// Returns a fresh Pose each time; the initializer overwrites all the defaults set by the
        /// parameterless constructor.
        /// </summary>
        public Pose getValue()
        {
            return new Pose
            {
                position = posInterpolator.getValue(),
                scale = scaleInterpolator.getValue(),
                eulerAngles = new Vector3(xAngleInterpolator.getValue(), yAngleInterpolator.getValue(), zAngleInterpolator.getValue())
            };
        }

        /// <summary>
        /// Performs the same reset on every channel as reset does.
        /// </summary>
        public void start()
        {
            posInterpolator.reset();
            scaleInterpolator.reset();

            xAngleInterpolator.reset();
            yAngleInterpolator.reset();
            zAngleInterpolator.reset();
        }

        public void stop()
        {
            posInterpolator.stop();
            scaleInterpolator.stop();

            xAngleInterpolator.stop();
            yAngleInterpolator.stop();
            zAngleInterpolator.stop();
        }

        public void reset()
        {
            posInterpolator.reset();
            scaleInterpolator.reset();

            xAngleInterpolator.reset();
            yAngleInterpolator.reset();
            zAngleInterpolator.reset();
        }

        /// <summary>
        /// Checking only the position channel holds because every target reaches all channels with
        /// the same duration.
        /// </summary>
        public bool isFinished()
        {
            return posInterpolator.isFinished();
        }

        public float getDuration()
        {
            return posInterpolator.getDuration();
        }

        private Vector3Interpolator posInterpolator;
        private Vector3Interpolator scaleInterpolator;

        private AngleInterpolator xAngleInterpolator;
        private AngleInterpolator yAngleInterpolator;
        private AngleInterpolator zAngleInterpolator;
    }
}

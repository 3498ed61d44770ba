/*
 * Drives a pose along a one-dimensional parameter. Entries pairing a Pose with a value are kept
 * sorted ascending, and each Update rebuilds a PoseInterpolator from the whole list, evaluates it
 * at the given value and records the result and the value. The recorded state (lastPose,
 * lastValue, nextPoseIndex) lets AddPose, RemovePose and Clear insert temporary entries that hold
 * the pose last shown, so the animation continues from there instead of jumping. Update also
 * raises onPoseReached for each real entry whose value was crossed. Afterwards it drops temporary
 * entries that no longer bound the current segment.
 */
using System.Collections.Generic;

namespace PoseAnimation
{
    public class PoseAnimator
    {
        /// <summary>
        /// One keyframe. tempPose marks entries inserted internally to hold the last shown pose;
        /// they never raise onPoseReached and are pruned after each Update.
        /// </summary>
        private class PoseEntry
        {
            public Pose pose;
            public float value;
            public bool easeIn;
            public bool easeOut;
            public bool tempPose;
        }

        /// <summary>
        /// Optional callback, invoked with the reached pose and the new value; null means no events
        /// are raised.
        /// </summary>
        public OnPoseReached onPoseReached;

        private List<PoseEntry> poses = new List<PoseEntry>();
        private float lastValue;
        private bool hadLastPose;
        /// <summary>
        /// Index of the first entry whose value is at or above the last updated value; temp entries
        /// next to it survive pruning.
        /// </summary>
        private int nextPoseIndex;
        private Pose lastPose;
        private PoseEntry tempPoseEntry;

        public PoseAnimator()
        {
        }

        public void AddPose(Pose pose, float value, bool easeIn = false, bool easeOut = false)
        {
            var newEntry = new PoseEntry();
            newEntry.value = value;
            newEntry.pose = pose;
            newEntry.easeIn = easeIn;
            newEntry.easeOut = easeOut;

            var atIndex = InsertEntry(newEntry);

            // Inserting at nextPoseIndex puts the new entry into the segment currently being
            // traversed, so a temp entry holding lastPose at lastValue is inserted too, letting
            // the next Update start from the pose last shown.
            if (hadLastPose && (atIndex == nextPoseIndex))
            {
                // add a temp pose at the last value position and the newly added pose
                var tempPose = new PoseEntry();
                tempPose.pose = lastPose;
                tempPose.value = lastValue;
                tempPose.tempPose = true;

                InsertEntry(tempPose);
            }
        }

        /// <summary>
        /// Matches by exact float equality and removes only the first hit; unlike RemovePose(Pose),
        /// a value with no entry does nothing instead of throwing.
        /// </summary>
        public void RemovePose(float value)
        {
            for (var index = 0; index < this.poses.Count; index++)
            {
                if (poses[index].value == value)
                {
                    this.RemovePose(poses[index].pose);
                    break;
                }
            }
        }

        public void RemovePose(Pose pose)
        {
            var removeAt = -1;
            for (var index = 0; index < poses.Count; index++)
            {
                // Pose does not overload ==, so this is a reference comparison and an equal-valued
                // copy is not found.
                if (poses[index].pose == pose)
                {
                    removeAt = index;
                    break;
                }
            }

            if (removeAt == -1)
            {
                throw new PoseNotFoundException();
            }

            // These are the entries bracketing lastValue; the list is non-empty here because a
            // match was found.
            var previousPose = this.GetPreviousPose(this.lastValue);
            var nextPose = this.GetNextPose(this.lastValue);

            if (previousPose.pose == pose || nextPose.pose == pose)
            {
                // we are removing a pose we are currently jumping between so we need to make sure
                // to add a temp pose to jump to
                if (previousPose.value < this.lastValue && this.lastValue < nextPose.value)
                {
                    // add a temp pose at the last value position and the newly added pose
                    var tempPose = new PoseEntry();
                    tempPose.pose = lastPose;
                    tempPose.value = lastValue;
                    tempPose.tempPose = true;

                    InsertEntry(tempPose);

                    // The temp entry went in at FindNextPoseIndex(lastValue), the next entry's old
                    // slot, so that entry moved up one. Example: entries at 0.2 and 0.6, lastValue
                    // 0.4, removing the 0.6 entry (index 1) inserts the temp at 1 and removes
                    // index 2.
                    if (nextPose.pose == pose)
                    {
                        removeAt++;
                    }
                }
            }

            this.poses.RemoveAt(removeAt);
        }

        /// <summary>
        /// Leaves one temp entry holding the last shown pose at lastValue, so Update still has an
        /// entry to start from instead of throwing.
        /// </summary>
        public void Clear()
        {
            this.poses.Clear();

            var tempPose = new PoseEntry();
            tempPose.pose = lastPose;
            tempPose.value = lastValue;
            tempPose.tempPose = true;

            InsertEntry(tempPose);
        }

        /// <summary>
        /// Index 0 is moved to 1 so that, at or before the first entry, the next entry differs from
        /// GetPreviousPose's index 0; with values 0.2 and 0.6 and value 0.1, previous is 0.2 and
        /// next is 0.6.
        /// </summary>
        private PoseEntry GetNextPose(float value)
        {
            var index = this.FindNextPoseIndex(value);

            if (index == 0)
            {
                index = 1;
            }
            // Past the last pose (or with only one), the last entry is taken.
            if (index >= poses.Count)
            {
                index = poses.Count - 1;
            }
            return poses[index];
        }

        private PoseEntry GetPreviousPose(float value)
        {
            var index = this.FindNextPoseIndex(value);

            index--;

            if (index < 0)
            {
                index = 0;
            }
            return poses[index];
        }

        /// <summary>
        /// Inserting at FindNextPoseIndex keeps the list sorted ascending and places a new entry
        /// before any existing entries with an equal value.
        /// </summary>
        private int InsertEntry(PoseEntry entry)
        {
            var atIndex = this.FindNextPoseIndex(entry.value);
            this.poses.Insert(atIndex, entry);

            return atIndex;
        }

        public Pose Update(float value)
        {
            if (poses.Count == 0)
            {
                throw new PoseNotFoundException();
            }

            // The interpolator is rebuilt from the current list on every call, so edits to the
            // entries take effect at the next Update.
            var interp = CreateInterpolator();

            var pose = interp.update(value);

            // At or past the last entry's value the last pose is returned exactly, overriding the
            // interpolated result.
            if (value >= poses[poses.Count - 1].value)
            {
                pose = poses[poses.Count - 1].pose;
            }

            lastPose = pose;

            // nextPoseIndex must be set before RemoveTempEntries, which decides from it what to
            // keep, and the old lastValue is kept for DetectReachedEvent.
            nextPoseIndex = FindNextPoseIndex(value);

            hadLastPose = true;

            var oldValue = lastValue;

            lastValue = value;

            DetectReachedEvent(oldValue, value);

            RemoveTempEntries();

            return pose;
        }

        /// <summary>
        /// Fires for each real entry crossed by the move, excluding oldValue and including
        /// newValue, in either direction. Moving from 0.3 to 0.5 fires an entry at 0.5 but not one
        /// at 0.3, and no move fires nothing. Since lastValue starts at 0, an entry at 0 never
        /// fires on the first update.
        /// </summary>
        private void DetectReachedEvent(float oldValue, float newValue)
        {
            for (var index = 0; index < poses.Count; index++)
            {
                if (poses[index].tempPose)
                    continue;

                bool events = false;
                var poseValue = poses[index].value;

                if (oldValue < poseValue && poseValue <= newValue)
                {
                    events = true;

                }

                if (oldValue > poseValue && poseValue >= newValue)
                {
                    events = true;
                }

                if (events && onPoseReached != null)
                {
                    onPoseReached(poses[index].pose, newValue);
                }
            }
        }

        private void RemoveTempEntries()
        {
            for (var index = 0; index < poses.Count; index++)
            {
                var entry = poses[index];

                if (entry.tempPose)
                {
                    // A temp entry is kept only at nextPoseIndex or just before it, that is, while
                    // it is an endpoint of the segment holding the last value.
                    if (nextPoseIndex < index || nextPoseIndex > index + 1)
                    {
                        this.poses.RemoveAt(index);
                        // An entry removed before the next pose shifts it down one slot.
                        if (index < nextPoseIndex)
                        {
                            nextPoseIndex--;
                        }
                        // Stepping back re-examines the entry that shifted into this slot.
                        index--;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first index whose value is at or above the argument, or Count if none; with
        /// values 0.2 and 0.5, 0.5 gives 1 and 0.6 gives 2.
        /// </summary>
        private int FindNextPoseIndex(float value)
        {
            var index = 0;

            for (; index < poses.Count; index++)
            {
                if (value <= poses[index].value)
                    break;
            }

            return index;
        }

        /// <summary>
        /// Starts at the first entry's pose and adds one target per entry with a non-zero value,
        /// each lasting the gap since the previous such entry, measured from 0. Values 0, 0.4 and
        /// 0.7 give targets of 0.4 and 0.3, then a hold of 0.3 so the timeline ends at 1. A first
        /// entry at 0.2 makes the first target the starting pose itself, so the pose holds until
        /// 0.2.
        /// </summary>
        private PoseInterpolator CreateInterpolator()
        {
            var interpolator = new PoseInterpolator(poses[0].pose, false);
            var lastTargetsValue = 0f;

            for (var index = 0; index < poses.Count; index++)
            {
                var poseEntry = poses[index];

                if (poseEntry.value == 0)
                    continue;

                var duration = poseEntry.value - lastTargetsValue;
                lastTargetsValue = poseEntry.value;

                // Easing of the segment ending here combines the previous entry's easeOut with
                // this entry's easeIn: easeOut alone gives easeInCubic, easeIn alone easeOutCubic,
                // both easeInOutCubic, neither linear.
                var isPrevPoseEasing = false;
                if ((index > 0) && (poses[index - 1].easeOut))
                {
                    isPrevPoseEasing = true;
                }

                var isCurrentEasing = false;
                if ((index < poses.Count) && (poses[index].easeIn))
                {
                    isCurrentEasing = true;
                }

                var easeType = iTween.EaseType.linear;

                if (isPrevPoseEasing && !isCurrentEasing)
                {
                    easeType = iTween.EaseType.easeInCubic;
                }
                else if (!isPrevPoseEasing && isCurrentEasing)
                {
                    easeType = iTween.EaseType.easeOutCubic;
                }
                else if (isPrevPoseEasing && isCurrentEasing)
                {
                    easeType = iTween.EaseType.easeInOutCubic;
                }

                interpolator.addTarget(poseEntry.pose, duration, easeType);

                if ((index == (poses.Count - 1)) && (poseEntry.value != 1))
                {
                    interpolator.addTarget(poseEntry.pose, 1 - lastTargetsValue, iTween.EaseType.linear);
                }
            }

            return interpolator;
        }

        public Pose GetLastPose()
        {
            return lastPose;
        }

        public int GetNextPoseIndex()
        {
            return nextPoseIndex;
        }
    }
}

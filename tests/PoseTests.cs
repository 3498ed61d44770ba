/*
 * Tests PoseAnimator, which holds poses at positions along a value and blends the two poses around
 * the value given to Update. The onPoseReached callback reports poses crossed or landed on between
 * one Update and the next. Adding or removing a pose mid-segment makes the blend start from the
 * last output.
 */
using System.Collections.Generic;
using PoseAnimation;
using UnityEngine;
using Xunit;

public class PoseTests {
	public PoseTests() { Frames.Reset(); }

	/// <summary>
	/// A pose at (x, 0) with no rotation and unit scale.
	/// </summary>
	static Pose At(float x) => new Pose(new Vector3(x, 0), Vector3.zero, Vector3.one);

	[Fact]
	public void AnimatorBlendsBetweenPosesTakingAnglesTheShortWay() {
		Transform t = new GameObject("posed").transform;
		t.localPosition = new Vector3(0, 1);
		t.localEulerAngles = new Vector3(0, 0, 350);
		PoseAnimator animator = new PoseAnimator();
		animator.AddPose(new Pose(t), 0);
		animator.AddPose(new Pose(new Vector3(10, 1), new Vector3(0, 0, 10), new Vector3(2, 2, 2)), 1);
		// Halfway: position (0,1) to (10,1) gives (5,1), scale 1 to 2 gives 1.5, and the angle
		// goes from 350 to 10 degrees through 0 rather than through 180.
		animator.Update(0.5f).Apply(t);
		Rig.Near(new Vector3(5, 1), t.localPosition);
		Rig.Near(new Vector3(1.5f, 1.5f, 1.5f), t.localScale);
		Assert.Equal(0, Mathf.DeltaAngle(0, t.localEulerAngles.z), 3);
		// A value past the last pose holds that pose.
		Rig.Near(new Vector3(10, 1), animator.Update(1.5f).position);
	}

	[Fact]
	public void PoseFiresWhenCrossedEitherWayAndNotWhenStartedOn() {
		Pose a = At(0), b = At(1), c = At(2);
		PoseAnimator animator = new PoseAnimator();
		animator.AddPose(a, 0);
		animator.AddPose(b, 0.5f);
		animator.AddPose(c, 1);
		List<Pose> fired = new List<Pose>();
		animator.onPoseReached = (pose, value) => fired.Add(pose);
		animator.Update(0);
		Assert.Empty(fired);
		// 0 to 0.6 crosses b and 0.6 to 0.5 lands on it. 0.5 to 0.2 starts on b and does not fire,
		// and 0.2 to 0.5 reaches it again: three firings in all.
		animator.Update(0.6f);
		animator.Update(0.5f);
		animator.Update(0.2f);
		animator.Update(0.5f);
		Assert.Equal(new[] { b, b, b }, fired);
		// Leaving b fires nothing, and reaching 1 fires c.
		animator.Update(0.7f);
		animator.Update(1);
		Assert.Equal(new[] { b, b, b, c }, fired);
	}

	[Fact]
	public void PoseAddedOrRemovedMidSegmentBlendsOnFromTheLastOutput() {
		PoseAnimator animator = new PoseAnimator();
		// An animator with no poses cannot produce one.
		Assert.Throws<PoseNotFoundException>(() => animator.Update(0));
		animator.AddPose(At(0), 0);
		animator.AddPose(At(10), 1);
		Assert.Equal(5, animator.Update(0.5f).position.x, 3);
		animator.AddPose(At(100), 0.8f);
		// From 5 at 0.5 toward 100 at 0.8, not from 0 at 0.
		Assert.Equal(52.5f, animator.Update(0.65f).position.x, 3);

		animator = new PoseAnimator();
		Pose middle = At(10);
		animator.AddPose(At(0), 0);
		animator.AddPose(middle, 0.5f);
		animator.AddPose(At(0), 1);
		Assert.Equal(5, animator.Update(0.25f).position.x, 3);
		animator.RemovePose(middle);
		// From 5 at 0.25 toward 0 at 1, not the flat line from 0 to 0.
		Assert.Equal(2.5f, animator.Update(0.625f).position.x, 3);
		Assert.Throws<PoseNotFoundException>(() => animator.RemovePose(middle));
	}
}

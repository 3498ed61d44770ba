/*
 * Checks small rules of separate helpers, with each test setting up its objects directly and
 * asserting the values they report. Frames.Reset runs before each test, so frame stepping starts
 * fresh.
 */
using System.Collections.Generic;
using DynamicMeshSystem;
using PoseAnimation;
using UnityEngine;
using Xunit;

public class RuleTests {
	public RuleTests() { Frames.Reset(); }

	[Fact]
	public void ValueInterpolatorRunsItsSequenceOnceOrLoops() {
		ValueInterpolator once = new ValueInterpolator(0);
		once.addTarget(10, 1);
		once.addTarget(20, 1, iTween.EaseType.easeInQuad);
		// The linear first half of 0 to 10 gives 5. One more second lands 0.5 s into the eased 10
		// to 20, and easeInQuad gives 10 + 10 × 0.25 = 12.5.
		Assert.Equal(5, once.update(0.5f), 4);
		Assert.Equal(12.5f, once.update(1), 4);
		Assert.False(once.isFinished());
		// At 2.5 s the sequence has ended and holds 20.
		Assert.Equal(20, once.update(1), 4);
		Assert.Equal(20, once.update(1), 4);
		Assert.True(once.isFinished());

		ValueInterpolator loop = new ValueInterpolator(0, true);
		loop.addTarget(10, 1);
		loop.addTarget(0, 1);
		Assert.Equal(5, loop.update(0.5f), 4);
		Assert.False(loop.isFinished());
		// Looping with a 2 s cycle, 2.5 s wraps to 0.5 and gives 5 again.
		Assert.Equal(5, loop.update(2f), 4);
		Assert.True(loop.isFinished());
	}

	[Fact]
	public void HatControllerAddsAHatOncePerRoundAndFinalizeFillsGameOverData() {
		PidgeonConfig[] hats = { Rig.Prefab<PidgeonConfig>(), Rig.Prefab<PidgeonConfig>(), Rig.Prefab<PidgeonConfig>() };
		HatController round = new GameObject("hats").AddComponent<HatController>();
		round.allHats = new List<PidgeonConfig>(hats);
		Assert.True(round.AddHat(hats[0]));
		// A hat already added this round is refused.
		Assert.False(round.AddHat(hats[0]));
		Assert.True(round.AddHat(hats[2]));
		round.Finalize();
		Assert.Equal(new[] { hats[0], hats[2] }, GameOverData.collection);
		Assert.Equal(2, GameOverData.achievementsUnlocked);
		Assert.Equal(3, GameOverData.totalAchievements);
		// Hats added after Finalize do not reach the collection.
		round.AddHat(hats[1]);
		Assert.Equal(2, GameOverData.collection.Count);
		HatController next = new GameObject("hats").AddComponent<HatController>();
		Assert.True(next.AddHat(hats[0]));
	}

	[Fact]
	public void CircleClosesItsRimTextureCountDropsOnceAndPoseRemovalStaysInTheList() {
		// The fifth of five triangles closes the fan back to rim vertex 1.
		Triangle last = PrimitiveUtils.GenerateCircleTrianglesWithCenter(5, false)[4];
		Assert.Equal(new[] { 0, 1, 5 }, new[] { last.a, last.b, last.c });

		int count = CustomTexture.nCustomTextures;
		CustomTexture one = TextureTests.Textured(null), two = TextureTests.Textured(null);
		Assert.Equal(count + 2, CustomTexture.nCustomTextures);
		Object.Destroy(one.gameObject);
		Object.Destroy(two.gameObject);
		// The count drops only once each object is destroyed, after the frame is stepped.
		Frames.Step();
		Assert.Equal(count, CustomTexture.nCustomTextures);

		PoseAnimator animator = new PoseAnimator();
		Pose first = new Pose(), second = new Pose(Vector3.one, Vector3.zero, Vector3.one);
		animator.AddPose(first, 0);
		animator.AddPose(second, 0.6f);
		animator.Update(0.8f);
		animator.RemovePose(first);
		// With one pose left, Update gives that pose wherever the value lies. With none left, it
		// throws.
		Assert.Equal(Vector3.one, animator.Update(0.8f).position);
		animator.RemovePose(second);
		Assert.Throws<PoseNotFoundException>(() => animator.Update(0.8f));
	}
}

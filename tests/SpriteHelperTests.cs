/*
 * Tests small behaviours for sprites, transforms and physics by building objects, stepping frames
 * and reading their state. Frames.Build creates objects whose fields are set before they wake, and
 * Frames.Step advances time by the given seconds. The Receiver logs the collision and relayed
 * messages that reach a parent.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SpriteHelperTests {
	public SpriteHelperTests() { Frames.Reset(); }

	/// <summary>
	/// Records each collision message and each Hit call it receives, with the other collider's
	/// name.
	/// </summary>
	class Receiver : MonoBehaviour {
		public List<string> heard = new List<string>();
		void OnCollisionEnter2D(Collision2D c) { heard.Add("enter " + c.collider.name); }
		void OnCollisionExit2D(Collision2D c) { heard.Add("exit " + c.collider.name); }
		void Hit(Collider2D c) { heard.Add("hit " + c.name); }
	}

	[Fact]
	public void SpriteAnimatorStepsEachFrameTimeKeepingLeftoverTimeAndWraps() {
		Sprite s0 = new Sprite(), s1 = new Sprite();
		SpriteAnimator anim = null;
		Frames.Build(() => {
			anim = new GameObject("anim").AddComponent<SpriteAnimator>();
			anim.spriteRenderer = anim.gameObject.AddComponent<SpriteRenderer>();
			anim.sprites = new List<Sprite> { s0, s1 };
			anim.animationOffsets = new List<float> { 0, 0.25f };
			anim.frameTime = 0.25f;
		});
		// 0.375 s is one 0.25 s frame plus 0.125 s carried over, so s1 shows. Another 0.125 s
		// completes a second frame and wraps to s0, and the offset follows the sprite index.
		Frames.Step(0.375f);
		Assert.Same(s1, anim.spriteRenderer.sprite);
		Assert.Equal(0.25f, anim.GetAnimationOffset());
		Frames.Step(0.125f);
		Assert.Same(s0, anim.spriteRenderer.sprite);
		Assert.Equal(0, anim.GetAnimationOffset());
	}

	[Fact]
	public void SpriteBobberRisesAndFallsForEverKeepingXAndZ() {
		SpriteBobber bob = null;
		Frames.Build(() => {
			bob = new GameObject("bob").AddComponent<SpriteBobber>();
			bob.transform.localPosition = new Vector3(2, 0, 3);
			bob.bobHeight = 1;
			bob.bobTime = 0.5f;
		});
		// Sampled every quarter second, the height runs 0, 1, 0, -1, 0, one full cycle over four
		// steps, while x stays 2 and z stays 3.
		float[] expected = { 0, 1, 0, -1, 0 };
		foreach(float y in expected) {
			Frames.Step(0.25f);
			Rig.Near(new Vector3(2, y, 3), bob.transform.localPosition);
		}
	}

	[Fact]
	public void RotatorTurnsOnStartAndSortingLayerAndDestroyAfterActOnTheirObject() {
		Rotator rot = null;
		Renderer text = null;
		DestroyAfter doomed = null;
		Frames.Build(() => {
			rot = new GameObject("rot").AddComponent<Rotator>();
			rot.minAngle = 40;
			rot.maxAngle = 50;
			text = new GameObject("text").AddComponent<MeshRenderer>();
			text.gameObject.AddComponent<TextMeshProSortingLayer>().sortingLayer = 7;
			doomed = new GameObject("doomed").AddComponent<DestroyAfter>();
			doomed.time = 0.5f;
		});
		Frames.Step(0.25f);
		// The Rotator has picked an angle within its range, the text renderer has sorting layer 7,
		// and the DestroyAfter object survives 0.25 s of its 0.5 s.
		Assert.InRange(rot.transform.localEulerAngles.z, 40, 50);
		Assert.Equal(7, text.sortingLayerID);
		Assert.False(doomed == null);
		Frames.Step(0.25f);
		Assert.True(doomed == null);
	}

	[Fact]
	public void ColliderToParentRelaysEnterAndExitAndTheFunctionVariantSendsBothToOneMethod() {
		Receiver parent = new GameObject("parent").AddComponent<Receiver>();
		GameObject part = Rig.Child(parent, "part");
		part.AddComponent<BoxCollider2D>();
		part.AddComponent<ColliderToParent>().parent = parent.transform;
		GameObject sensor = Rig.Child(parent, "sensor");
		sensor.transform.localPosition = new Vector3(0, 10);
		sensor.AddComponent<BoxCollider2D>().isTrigger = true;
		ColliderToParentFunction f = sensor.AddComponent<ColliderToParentFunction>();
		f.parent = parent.transform;
		f.functionName = "Hit";
		GameObject rock = new GameObject("rock");
		rock.AddComponent<Rigidbody2D>().isKinematic = true;
		rock.AddComponent<BoxCollider2D>();
		// The first step sets the rock on the part's collider at the origin. Moving it to the
		// sensor's height then leaves that collider and enters the trigger.
		Frames.Step();
		rock.transform.position = new Vector3(0, 10);
		Frames.Step();
		// Sorted so the check does not depend on the order in which the messages arrive.
		Assert.Equal(new[] { "enter rock", "exit rock", "hit rock" }, parent.heard.OrderBy(h => h));
	}

	[Fact]
	public void KinematicDrivesItsRigidbodyAndPouchChainHingesToTheGivenBody() {
		GameObject g = new GameObject("body");
		Rigidbody2D body = g.AddComponent<Rigidbody2D>();
		// Set through the Kinematic, velocity moves the body: 2 per second for 0.5 s reaches x 1.
		Kinematic k = g.AddComponent<Rigidbody2DKinematic>();
		k.isKinematic = true;
		k.velocity = new Vector2(2, 0);
		Frames.Step(0.5f);
		Rig.Near(new Vector3(1, 0), g.transform.position);
		k.AddForce(new Vector2(0, 4));
		Rig.Near(new Vector2(2, 2), body.velocity);
		PouchChain chain = new GameObject("chain").AddComponent<PouchChain>();
		chain.joint = chain.gameObject.AddComponent<HingeJoint2D>();
		// Attach hinges the chain to the body at the given anchor.
		chain.Attach(body, new Vector2(0, -1));
		Assert.Same(body, chain.joint.connectedBody);
		Assert.Equal(new Vector2(0, -1), chain.joint.connectedAnchor);
	}
}

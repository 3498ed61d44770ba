/*
 * Unit tests for helpers: polygon triangulation, cubic Bezier points, countdown timer modes, a
 * sliding-window average, a shuffled no-repeat queue, layer, colour, enum and easing utilities,
 * and mapping an entity's point to its hex cell.
 */
using System;
using System.Collections.Generic;
using HexSystem;
using UnityEngine;
using Xunit;

public class UtilityTests {
	/// <summary>
	/// xUnit builds a new instance for every test, so Frames.Reset runs before each one.
	/// </summary>
	public UtilityTests() { Frames.Reset(); }

	[Fact]
	public void TriangulatorCutsAConcavePolygonIntoTrianglesCoveringItExactly() {
		// A 4x4 square notched from the top down to (2, 1), area 16 - 6 = 10, written clockwise. The
		// first corner tried, (0, 0), is convex but its triangle holds the notch point.
		Vector2[] poly = { new Vector2(0, 4), new Vector2(2, 1), new Vector2(4, 4), new Vector2(4, 0), new Vector2(0, 0) };
		int[] tris = new Triangulator(poly).Triangulate();
		// Five corners give three triangles of three indices each.
		Assert.Equal(9, tris.Length);
		float area = 0;
		for(int i = 0; i < tris.Length; i += 3) {
			Vector2 a = poly[tris[i]], b = poly[tris[i + 1]], c = poly[tris[i + 2]];
			// This is the 2D cross product of (b - a) and (c - a); it is negative when the corners
			// turn clockwise with y up.
			float cross = (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
			Assert.True(cross < 0, "triangles come out clockwise");
			area -= cross / 2;
		}
		// Each triangle adds its positive area, so a total of exactly 10 shows no region is left
		// out or counted twice.
		Assert.Equal(10, area, 4);
		// Two points enclose nothing, so no indices come back.
		Assert.Empty(new Triangulator(new[] { Vector2.zero, Vector2.one }).Triangulate());
	}

	[Fact]
	public void BezierRunsFromP1ToP2ThroughItsControls() {
		Vector3 p1 = Vector3.zero, c1 = new Vector3(0, 4), c2 = new Vector3(4, 4), p2 = new Vector3(4, 0);
		CubicBezierCurve curve = new CubicBezierCurve(p1, c1, c2, p2);
		Rig.Near(p1, curve.get(0));
		Rig.Near(p2, curve.get(1));
		// At t = 0.5 the weights are 1/8, 3/8, 3/8, 1/8, giving (16, 24) / 8 = (2, 3).
		Rig.Near((p1 + 3 * c1 + 3 * c2 + p2) / 8, curve.get(0.5f));
	}

	[Fact]
	public void CountdownTimerFiresOnceOrRepeatsCarryingTheOvershoot() {
		CountdownTimer timer = new CountdownTimer(2);
		// An unstarted timer never fires.
		Assert.False(timer.Update(5));
		timer.StartOnce();
		Assert.False(timer.Update(1.5f));
		// 1.5 + 1 = 2.5 reaches the 2-second period.
		Assert.True(timer.Update(1));
		Assert.False(timer.Update(5));
		timer.StartRepeat();
		Assert.False(timer.Update(1.9f));
		// 1.9 + 0.3 = 2.2 overshoots by 0.2, so the next period has 2 - 0.2 = 1.8 left.
		Assert.True(timer.Update(0.3f));
		Assert.Equal(1.8f, timer.GetTimeLeft(), 4);
		// Overshot by more than a period, it still fires on the next update.
		Assert.True(timer.Update(4));
		Assert.True(timer.Update(0.1f));
	}

	[Fact]
	public void FloatSmootherAveragesOnlyItsWindow() {
		FloatSmoother smoother = new FloatSmoother(3);
		Assert.Throws<InvalidOperationException>(() => smoother.GetValue());
		smoother.Update(1);
		smoother.Update(2);
		Assert.Equal(1.5f, smoother.GetValue());
		smoother.Update(3);
		smoother.Update(4);
		// Only the last three samples remain: (2 + 3 + 4) / 3 = 3.
		Assert.Equal(3, smoother.GetValue());
	}

	[Fact]
	public void RandomOrderQueueNeverRepeatsBackToBackAndServesEveryCandidate() {
		List<string> names = new List<string> { "a", "b", "c" };
		RandomOrderQueue<string> queue = new RandomOrderQueue<string>(names);
		string previous = null;
		HashSet<string> seen = new HashSet<string>();
		for(int i = 0; i < 300; i++) {
			string next = queue.GetNext();
			// previous starts null, so the first draw always passes.
			Assert.NotEqual(previous, next);
			seen.Add(previous = next);
		}
		Assert.Equal(3, seen.Count);
		Assert.Equal("a", new RandomOrderQueue<string>(new[] { "a" }).GetNext());
		// An empty candidate list yields null.
		Assert.Null(new RandomOrderQueue<string>(new string[0]).GetNext());
	}

	[Fact]
	public void SmallHelpersLayersHueEnumsAndEases() {
		SingleUnityLayer layer = new SingleUnityLayer();
		layer.Set(8);
		layer.Set(0);
		layer.Set(32);
		// 256 is 1 << 8, so the calls with 0 and 32 leave layer 8 set.
		Assert.Equal(256, layer.Mask);
		Assert.Equal(0, Color.red.GetHue());
		// Hue is a fraction of a turn: green at 120 degrees is 1/3, magenta at 300 degrees is 5/6.
		Assert.Equal(1 / 3f, Color.green.GetHue(), 4);
		Assert.Equal(5 / 6f, new Color(1, 0, 1).GetHue(), 4);
		Assert.Equal(0.5f, new Color(1, 0.5f, 0.5f).GetSaturation(), 4);
		Assert.Equal(0.8f, new Color(0.8f, 0.2f, 0).GetBrightness(), 4);
		Assert.Equal(new[] { HexDirection.TOP_RIGHT, HexDirection.RIGHT, HexDirection.BOTTOM_RIGHT, HexDirection.BOTTOM_LEFT, HexDirection.LEFT, HexDirection.TOP_LEFT }, EnumUtils.GetValues<HexDirection>());
		// At t = 0.5 the quadratic gives 0.25 of the way from 10 to 20.
		Assert.Equal(12.5f, new iTweenEase(iTween.EaseType.easeInQuad, 10, 20).get(0.5f), 4);
	}

	[Fact]
	public void EntityGetHexFindsTheCellHoldingItsPoint() {
		Entity e = new GameObject("e").AddComponent<Entity>();
		// For these cells, neighbours to the left and right lie sqrt(3) apart, and the TOP_RIGHT
		// centre sits at (w / 2, 1.5).
		float w = Mathf.Sqrt(3);
		// The origin's cell, its RIGHT and LEFT neighbours, TOP_RIGHT, and a point near a corner.
		(Vector2 point, int q, int r)[] cases = {
			(new Vector2(0.4f, 0.3f), 0, 0), (new Vector2(w, 0), 1, 0), (new Vector2(-w, 0.2f), -1, 0),
			(new Vector2(w / 2, 1.5f), 0, 1), (new Vector2(0, 0.9f), 0, 0) };
		foreach((Vector2 point, int q, int r) in cases) {
			e.SetLoc(point);
			Assert.Equal((q, r), (e.GetHex().q, e.GetHex().r));
		}
	}
}

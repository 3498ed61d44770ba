/*
 * Checks the dynamic mesh builder and its primitive generators by building meshes and reading back
 * counts, indices and transformed vertices. A nested mesh is appended into an outer one, each with
 * its own scale, rotation and position, and ToMesh flattens both into one Mesh. The primitive
 * tests compare vertex and index counts with the formula for each shape.
 */
using System;
using System.Linq;
using DynamicMeshSystem;
using UnityEngine;
using Xunit;

public class MeshTests {
	public MeshTests() { Frames.Reset(); }

	/// <summary>
	/// Builds a VertexList holding the given points in order.
	/// </summary>
	static VertexList Vertices(params Vector3[] points) {
		VertexList list = new VertexList(points.Length);
		for(int i = 0; i < points.Length; i++) list[i] = points[i];
		return list;
	}

	[Fact]
	public void NestedMeshIsOffsetPastEarlierVerticesAndTransformedInnerFirst() {
		DynamicMesh inner = new DynamicMesh();
		inner.AppendVertices(Vertices(Vector3.right, Vector3.up, Vector3.zero));
		TriangleList tri = new TriangleList(1);
		tri[0] = new Triangle(0, 1, 2);
		inner.AppendTriangles(tri);
		NormalList normals = new NormalList(3);
		normals[0] = Vector3.right;
		inner.AppendNormals(normals);
		ColorList colors = new ColorList(3);
		colors[2] = Color.red;
		inner.AppendColors(colors);
		// The inner transform applies scale, then rotation, then position, all before the outer
		// mesh's own transform.
		inner.scale = new Vector3(2, 1, 1);
		inner.rotation = Quaternion.Euler(0, 0, 90);
		inner.position = new Vector3(10, 0);
		DynamicMesh outer = new DynamicMesh();
		outer.AppendVertices(Vertices(Vector3.zero, Vector3.zero));
		outer.AppendMesh(inner);
		// Appended after the nested mesh, so it must not shift the nested triangles.
		outer.AppendVertices(Vertices(Vector3.zero));
		outer.scale = new Vector3(1, 3, 1);
		outer.position = new Vector3(0, 5);
		Mesh mesh = outer.ToMesh();
		// Two outer vertices, three nested ones and one more make 6.
		Assert.Equal(6, mesh.vertices.Length);
		// The inner triangle (0,1,2) is shifted by the two vertices appended before it.
		Assert.Equal(new[] { 2, 3, 4 }, mesh.triangles);
		// (1,0,0): scaled (2,0,0), turned (0,2,0), moved (10,2,0); then outer scale (10,6,0), move (10,11,0).
		Rig.Near(new Vector3(10, 11), mesh.vertices[2]);
		Rig.Near(mesh.vertices[2], outer.GetVertex(2));
		// Normals take scale and rotation but no position: (1,0,0) scales to (2,0,0), turns to
		// (0,2,0), and the outer y scale of 3 gives (0,6,0). Normals and colours fill their own
		// lists by index, and the outer mesh adds none, so the inner ones sit at 0 and 2.
		Rig.Near(new Vector3(0, 6), mesh.normals[0]);
		Assert.Equal(Color.red, mesh.colors[2]);
		Assert.Empty(mesh.uv);
		// Six vertices take indices 0 to 5.
		Assert.Throws<IndexOutOfRangeException>(() => outer.GetVertex(6));
		// Built again, the cleared lists fill by index to the same mesh.
		Mesh again = outer.ToMesh();
		Assert.Equal(mesh.triangles, again.triangles);
		Assert.Equal(6, again.vertices.Length);
	}

	[Fact]
	public void PrimitivesGiveTheirStatedCountsAndShapes() {
		Vector3[] points = { Vector3.zero, Vector3.forward * 2, new Vector3(0, 2, 4) };
		Mesh sweep = PrimitiveUtils.GenerateSweep(points, 8, 0.5f, Vector2.zero, true).ToMesh();
		Assert.Equal(64, sweep.vertices.Length);
		Assert.Equal(32 * 3, sweep.triangles.Length);
		Assert.Equal(64, sweep.normals.Length);
		Assert.Equal(64, sweep.uv.Length);
		Assert.Equal(0.5f, (sweep.vertices[0] - points[0]).magnitude, 4);
		Assert.Equal(63, sweep.triangles.Max());

		// A four-point circle is a fan from vertex 0. The back face reverses the winding of each
		// triangle.
		Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, PrimitiveUtils.GenerateCircle(4, Vector3.forward, Vector2.zero).ToMesh().triangles);
		TriangleList back = PrimitiveUtils.GenerateCircleTriangles(4, false);
		Assert.Equal(new[] { 0, 3, 2, 0, 2, 1 }, back.SelectMany(t => new[] { t.a, t.b, t.c }));
		foreach(Vector3 v in PrimitiveUtils.GenerateQuad(Vector3.forward, Vector2.zero).ToMesh().vertices) {
			Assert.Equal(0.5f, Mathf.Abs(v.x), 4);
			Assert.Equal(0.5f, Mathf.Abs(v.y), 4);
		}

		Mesh cylinder = PrimitiveUtils.GenerateCylinderHardEdges(2, 4, 1, Vector2.zero).ToMesh();
		// Each of the 4 sides has its own 4 vertices and 2 triangles for hard edges, and each cap
		// adds 4 vertices and 2 triangles. The cylinder runs from z 0 up to its height of 2.
		Assert.Equal(4 * 4 + 4 + 4, cylinder.vertices.Length);
		Assert.Equal((4 * 2 + 2 + 2) * 3, cylinder.triangles.Length);
		Assert.Equal(0, cylinder.vertices.Min(v => v.z), 4);
		Assert.Equal(2, cylinder.vertices.Max(v => v.z), 4);
	}
}

/*
 * Builds primitive shapes as DynamicMesh trees: circle fans, quads, a hard-edged cylinder and a
 * tube swept along a polyline. Ring vertices are laid out in the XY plane and turned by
 * Quaternion.LookRotation so the ring lies perpendicular to a chosen forward direction. Larger
 * shapes are assembled by nesting small meshes with AppendMesh and placing them through each
 * nested mesh's position, rotation and scale, leaving index offsets to the containers.
 */
using UnityEngine;
using System.Linq;

namespace DynamicMeshSystem {
	public static class PrimitiveUtils {

		/// <summary>
		/// Fan of vertexCount - 2 triangles around vertex connectedindex. With inverted true the
		/// ring is walked forwards: for 4 vertices from 0 this gives (0, 1, 2) and (0, 2, 3). With
		/// false it walks backwards, giving (0, 3, 2) and (0, 2, 1). Adding vertexCount before the
		/// modulo keeps the backward sums non-negative.
		/// </summary>
		public static TriangleList GenerateCircleTriangles(int vertexCount, bool inverted, int connectedindex = 0) {
			TriangleList triangles = new TriangleList(vertexCount - 2);
			int invertedFactor = inverted ? 1 : -1;
			for (int i = 0; i < vertexCount - 2; i++) {
				triangles[i] = new Triangle(
					connectedindex % vertexCount, 
					(vertexCount + connectedindex + (i + 1) * invertedFactor) % vertexCount,
					(vertexCount + connectedindex + (i + 2) * invertedFactor) % vertexCount);
			}

			return triangles;
		}

		/// <summary>
		/// Fan around a center at index 0, with the ring at 1..vertexCount to match
		/// GenerateCircleVerticesWithCenter, and one triangle per ring edge including the closing
		/// one. For 4 vertices with inverted true: (0, 2, 3), (0, 3, 4), (0, 4, 1), (0, 1, 2). The
		/// third index adds 2 * vertexCount because i + 2 reaches vertexCount + 1 when walking
		/// backwards.
		/// </summary>
		public static TriangleList GenerateCircleTrianglesWithCenter(int vertexCount, bool inverted) {
			TriangleList triangles = new TriangleList(vertexCount);
			int invertedFactor = inverted ? 1 : -1;
			for (int i = 0; i < vertexCount; i++) {
				triangles[i] = new Triangle(
					0,
					(vertexCount + (i + 1) * invertedFactor) % vertexCount + 1,
					(2 * vertexCount + (i + 2) * invertedFactor) % vertexCount + 1);
			}

			return triangles;
		}
		
		public static VertexList GenerateCircleVertices(int vertexCount, Vector3 forward, float radius = 0.5f, float startAngleInRad = 0) {
			VertexList vertices = new VertexList(vertexCount);

			// Even spacing of 2π divided by the vertex count, for example π/2 for 4 vertices.
			float angleBetweenVertices = (360 * Mathf.Deg2Rad) / vertexCount;
			
			// Vertex i sits at angle i * spacing + startAngleInRad on a circle of the given
			// radius, rotated so the circle faces forward.
			for (int i = 0; i < vertexCount; i ++)
				vertices[i] = Quaternion.LookRotation(forward) * new Vector3(Mathf.Cos(angleBetweenVertices * i + startAngleInRad), Mathf.Sin(angleBetweenVertices * i + startAngleInRad), 0) * radius;

			return vertices;
		}
		
		public static VertexList GenerateCircleVerticesWithCenter(int vertexCount, Vector3 forward, float radius = 0.5f, float startAngleInRad = 0) {
			VertexList vertices = new VertexList(vertexCount + 1);

			float angleBetweenVertices = (360 * Mathf.Deg2Rad) / vertexCount;

			vertices[0] = Vector3.zero;
			// The ring starts at i = 1, so the first ring vertex lies one spacing past
			// startAngleInRad rather than at it.
			for (int i = 1; i < vertexCount + 1; i ++)
				vertices[i] = Quaternion.LookRotation(forward) * new Vector3(Mathf.Cos(angleBetweenVertices * i + startAngleInRad), Mathf.Sin(angleBetweenVertices * i + startAngleInRad), 0) * radius;

			return vertices;
		}

		public static DynamicMesh GenerateCircle(int vertexCount, Vector3 forward, Vector2 uv, float radius = 0.5f, float startAngleInRad = 0) {
			// A zero-size rect centered on uv gives every vertex the same UV, uv.
			return GenerateCircle(vertexCount, forward, new Rect(uv, Vector2.zero), radius: radius, startAngleInRad: startAngleInRad);
		}
		
		/// <summary>
		/// Single-sided disc without a center vertex: a fan from vertex 0, every normal equal to
		/// forward, and UVs that map the unit circle into uvBounds (center plus cos and sin times
		/// half the size).
		/// </summary>
		public static DynamicMesh GenerateCircle(int vertexCount, Vector3 forward, Rect uvBounds, float radius = 0.5f, float startAngleInRad = 0) {
			DynamicMesh circle = new DynamicMesh();
			circle.AppendVertices(GenerateCircleVertices(vertexCount, forward, radius, startAngleInRad));
			circle.AppendTriangles(GenerateCircleTriangles(vertexCount, true));

			NormalList normals = new NormalList(vertexCount);
			for (int i = 0; i < vertexCount; i++)
				normals[i] = forward;
			circle.AppendNormals(normals);

			float angleBetweenVertices = (360 * Mathf.Deg2Rad) / vertexCount;
			UVList uv = new UVList(vertexCount);
			for (int i = 0; i < vertexCount; i ++)
				uv[i] = Vector2.Scale(new Vector2(Mathf.Cos(angleBetweenVertices * i + startAngleInRad), Mathf.Sin(angleBetweenVertices * i + startAngleInRad)), uvBounds.size / 2) + uvBounds.center;
			circle.AppendUv(uv);

			return circle;
		}

		public static DynamicMesh GenerateQuad(Vector3 direction, Vector2 uv) {
			// A radius of 0.5 / cos 45° with a 45° start puts the four corners at (±0.5, ±0.5),
			// which is a unit square.
			return GenerateCircle(4, direction, uv, 0.5f / Mathf.Cos((45 * Mathf.Deg2Rad)), 45 * Mathf.Deg2Rad);
		}

		/// <summary>
		/// Closed prism along +Z from 0 to height, built from one quad per ring edge for the side
		/// plus a circle cap at each end. Each side quad carries a single normal on all four
		/// corners, so the edges between quads stay hard.
		/// </summary>
		public static DynamicMesh GenerateCylinderHardEdges(float height, int circleVertexCount, float radius, Vector2 uv) {
			DynamicMesh mesh = new DynamicMesh();

			// Chord length between neighboring ring vertices, 2r·sin(π/n); for n = 4 and r = 1 it
			// is about 1.414.
			float quadWidth = Mathf.Sin((180 * Mathf.Deg2Rad) / circleVertexCount)  * 2 * radius;
			DynamicMesh circle = GenerateCircle(circleVertexCount, Vector3.forward, uv, radius, 0);
			DynamicMesh quad = GenerateQuad(Vector3.right, uv);
			// The quad lies in the YZ plane as a unit square, so Y is stretched to the chord and Z
			// to the height. It is then moved out along X to r·cos(π/n), the distance from the
			// axis to a chord's midpoint.
			quad.scale = new Vector3(1, quadWidth, height);
			quad.position = Vector3.right * (Mathf.Cos((180 * Mathf.Deg2Rad) / circleVertexCount) * radius);

			for (int i = 0; i < circleVertexCount; i ++) {
				DynamicMesh subMesh = new DynamicMesh();
				subMesh.AppendMesh(quad);
				// Turning by (i + 0.5) steps centers quad i between ring vertices i and i + 1,
				// whose midpoint sits at that angle. The shift by height / 2 moves the quad from
				// -height/2..height/2 to 0..height.
				subMesh.rotation = Quaternion.Euler(0, 0, (360f/circleVertexCount) * (i + 0.5f));
				subMesh.position = Vector3.forward * (height / 2);
				mesh.AppendMesh(subMesh);
			}
			
			DynamicMesh topCircle = new DynamicMesh();
			// Both caps wrap the same circle mesh, so it is prepared once per cap on every
			// request.
			topCircle.AppendMesh(circle);
			topCircle.position = Vector3.forward * height;
			mesh.AppendMesh(topCircle);

			DynamicMesh bottomCircle = new DynamicMesh();
			bottomCircle.AppendMesh(circle);
			// Mirroring X reverses the triangle winding of the bottom cap. The 180° turn about Z
			// then maps each vertex angle θ to -θ, so the vertices land on the same ring positions
			// as the top cap.
			bottomCircle.scale = new Vector3(-1, 1, 1);
			bottomCircle.rotation = Quaternion.Euler(0, 0, 180);
			mesh.AppendMesh(bottomCircle);

			return mesh;
		}

		/// <summary>
		/// Tube along a polyline: for each pair of consecutive points, circleVertexCount quads join
		/// a ring around the first point to a ring around the second. At least two points are
		/// needed, since points[1] is read.
		/// </summary>
		public static DynamicMesh GenerateSweep(Vector3[] points, int circleVertexCount, float radius, Vector2 uv, bool hardEdged)
        {
			DynamicMesh mesh = new DynamicMesh();

			float angleBetweenVertices = (360 * Mathf.Deg2Rad) / circleVertexCount;

			// Ring orientation per point. The end points use their one segment, and inner points
			// use the normalized average of the incoming and outgoing directions, so rings at
			// corners are tilted halfway.
			Vector3[] directions = new Vector3[points.Length];
			directions[0] = (points[1] - points[0]).normalized;
			for (int i = 1; i < points.Length - 1; i ++)
            {
				directions[i] = Vector3.Lerp((points[i] - points[i - 1]).normalized, (points[i + 1] - points[i]).normalized, 0.5f).normalized;
			}
			directions[points.Length - 1] = (points[points.Length - 1] - points[points.Length - 2]).normalized;

			for (int i = 0; i < points.Length - 1; i ++)
            {
				DynamicMesh segmentMesh = new DynamicMesh();
				for (int j = 0; j < circleVertexCount; j ++)
                {
					DynamicMesh quadMesh = new DynamicMesh();
					VertexList vertices = new VertexList(4);

					// Quad corners run ring j and ring j + 1 at point i, then ring j + 1 and ring
					// j at point i + 1. The fan (0, 1, 2), (0, 2, 3) from
					// GenerateCircleTriangles(4, true) covers the quad. Quads share no vertices,
					// so each keeps its own normals.
					vertices[0] = points[i] + Quaternion.LookRotation(directions[i]) * new Vector3(Mathf.Cos(angleBetweenVertices * j), Mathf.Sin(angleBetweenVertices * j), 0) * radius;
					vertices[1] = points[i] + Quaternion.LookRotation(directions[i]) * new Vector3(Mathf.Cos(angleBetweenVertices * (j + 1)), Mathf.Sin(angleBetweenVertices * (j + 1)), 0) * radius;
					vertices[2] = points[i + 1] + Quaternion.LookRotation(directions[i + 1]) * new Vector3(Mathf.Cos(angleBetweenVertices * (j + 1)), Mathf.Sin(angleBetweenVertices * (j + 1)), 0) * radius;
					vertices[3] = points[i + 1] + Quaternion.LookRotation(directions[i + 1]) * new Vector3(Mathf.Cos(angleBetweenVertices * j), Mathf.Sin(angleBetweenVertices * j), 0) * radius;
					quadMesh.AppendVertices(vertices);
					quadMesh.AppendTriangles(GenerateCircleTriangles(4, true));

					UVList uvList = new UVList(4);
					for (int k = 0; k < 4; k ++)
						uvList[k] = uv;
					quadMesh.AppendUv(uvList);

					NormalList normals = new NormalList(4);
					// Smooth normals point radially outwards from each ring's center.
					normals[0] = Quaternion.LookRotation(directions[i]) * new Vector3(Mathf.Cos(angleBetweenVertices * j), Mathf.Sin(angleBetweenVertices * j), 0);
					normals[1] = Quaternion.LookRotation(directions[i]) * new Vector3(Mathf.Cos(angleBetweenVertices * (j + 1)), Mathf.Sin(angleBetweenVertices * (j + 1)), 0);
					normals[2] = Quaternion.LookRotation(directions[i + 1]) * new Vector3(Mathf.Cos(angleBetweenVertices * (j + 1)), Mathf.Sin(angleBetweenVertices * (j + 1)), 0);
					normals[3] = Quaternion.LookRotation(directions[i + 1]) * new Vector3(Mathf.Cos(angleBetweenVertices * j), Mathf.Sin(angleBetweenVertices * j), 0);
					
					// Hard edges replace the four normals with their normalized mean, so each quad
					// shades flat.
					if (hardEdged) {
						Vector3 averageNormal = new Vector3(normals.ToArray().Select(e => e.x).Average(), normals.ToArray().Select(e => e.y).Average(), normals.ToArray().Select(e => e.z).Average()).normalized;
						for (int k = 0; k < 4; k++)
							normals[k] = averageNormal;
					}

					quadMesh.AppendNormals(normals);

					// Nesting quad into segment into mesh leaves the vertex offsets to the
					// triangle wrappers. These meshes carry no transform of their own, so the
					// vertices stay as computed.
					segmentMesh.AppendMesh(quadMesh);
				}
				mesh.AppendMesh(segmentMesh);
			}

			return mesh;
        }
	}
}

/*
 * Shifts the indices of a wrapped triangle container by the number of vertices that come before it
 * in a shared vertex list. This lets triangles from a nested mesh point at their vertices in the
 * combined array. PrepareForRequest prepares the wrapped container, then caches the offset and
 * triangle count that every other call uses.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DynamicMeshSystem {
	public class OffsetTriangleContainer : TriangleContainer, DynamicContainer {
		private List<VertexContainer> verticesBeforeThis;
		private TriangleContainer container;
		/// <summary>
		/// Sum of the vertex counts of the first nToSkip entries. With entries of 4 and 8 vertices
		/// and nToSkip 2 it is 12, which turns (0, 1, 2) into (12, 13, 14).
		/// </summary>
		private int triangleOffset;
		private int triangleCount;
		private int nToSkip;

		public OffsetTriangleContainer(TriangleContainer container, List<VertexContainer> verticesBeforeThis, int nToSkip) {
			this.container = container;
			this.nToSkip = nToSkip;
			this.verticesBeforeThis = verticesBeforeThis;
		}

		public int GetTriangleCount() {
			return triangleCount;
		}

		private int CalculateTriangleOffset() {
			int offset = 0;
			for (int i = 0; i < nToSkip; i ++)
				offset += verticesBeforeThis[i].GetVertexCount();
			
			return offset;
		}
		
		public Triangle GetTriangle(int index) {
			return GetTriangleWithOffset(index, triangleOffset);
		}
		
		private Triangle GetTriangleWithOffset(int index, int triangleOffset) {
			Triangle tri = container.GetTriangle(index);
			return new Triangle(triangleOffset + tri.a, triangleOffset + tri.b, triangleOffset + tri.c);
		}

		/// <summary>
		/// Writes three consecutive ints per shifted triangle, starting at offset.
		/// </summary>
		public void AppendTrianglesToArray(IList<int> arr, int offset) {
			for (int i = 0; i < triangleCount; i ++) {
				Triangle tri = GetTriangleWithOffset(i, triangleOffset);
				arr[offset + i * 3] = tri.a;
				arr[offset + i * 3 + 1] = tri.b;
				arr[offset + i * 3 + 2] = tri.c;
			}
		}

		public void PrepareForRequest() {
			container.PrepareForRequest();
			triangleOffset = CalculateTriangleOffset();
			triangleCount = container.GetTriangleCount();
		}
	}
}

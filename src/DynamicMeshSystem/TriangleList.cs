/*
 * Fixed-size list of triangles used as a triangle container. It writes each triangle as three
 * consecutive ints a, b, c, and needs no preparation because its data is final when stored.
 */
using System.Collections.Generic;

namespace DynamicMeshSystem {
	public class TriangleList : ExposedArrayList<Triangle>, TriangleContainer, DynamicContainer {
		public TriangleList(int nTriangles) : base(nTriangles) { }

		public void AppendTrianglesToArray(IList<int> arr, int offset) {
			for (int i = 0; i < Count; i ++) {
				arr[offset + i * 3] = this[i].a;
				arr[offset + i * 3 + 1] = this[i].b;
				arr[offset + i * 3 + 2] = this[i].c;
			}
		}

		public Triangle GetTriangle(int index) {
			return this[index];
		}

		public int GetTriangleCount() {
			return Count;
		}

		public void PrepareForRequest() {
		}
	}
}

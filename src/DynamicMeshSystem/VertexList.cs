/*
 * Fixed-size list of untransformed vertex positions that acts as a vertex container; any transform
 * is applied later by the DynamicMesh that holds it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DynamicMeshSystem {
	public class VertexList : ExposedArrayList<Vector3>, VertexContainer, DynamicContainer {
		public VertexList(int nVertices) : base(nVertices) { }

		public void AppendVerticesToArray(IList<Vector3> arr, int offset) {
			AppendToArray(arr, offset);
		}

		public Vector3 GetVertex(int index) {
			return this[index];
		}

		public int GetVertexCount() {
			return Count;
		}

		public void PrepareForRequest() {
		}
	}
}

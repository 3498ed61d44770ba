/*
 * Fixed-size list of normals that serves as a normal container. Its data is final once written, so
 * PrepareForRequest has nothing to do.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DynamicMeshSystem {
	public class NormalList : ExposedArrayList<Vector3>, NormalContainer, DynamicContainer {

		public NormalList(int nNormals) : base(nNormals) {
		}

		public void AppendNormalsToArray(IList<Vector3> arr, int offset) {
			AppendToArray(arr, offset);
		}

		public Vector3 GetNormal(int index) {
			return this[index];
		}

		public int GetNormalCount() {
			return Count;
		}

		public void PrepareForRequest() {
		}
	}
}

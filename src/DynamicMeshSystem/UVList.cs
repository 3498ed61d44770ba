/*
 * Fixed-size list of UV coordinates that acts as a UV container; it copies its values straight out
 * and needs no preparation.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DynamicMeshSystem {
	public class UVList : ExposedArrayList<Vector2>, UVContainer, DynamicContainer {
		public UVList(int nUV) : base(nUV) { }

		public void AppendUVToArray(IList<Vector2> arr, int offset) {
			AppendToArray(arr, offset);
		}

		public Vector2 GetUV(int index) {
			return this[index];
		}

		public int GetUVCount() {
			return Count;
		}

		public void PrepareForRequest() {
		}
	}
}

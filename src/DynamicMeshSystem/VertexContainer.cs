using UnityEngine;
using System.Collections.Generic;

namespace DynamicMeshSystem {

	/// <summary> Contains a list of vertices </summary>
	public interface VertexContainer : DynamicContainer {

		/// <summary> Gets the number of vertices in the current batch. If -1 is returned,
		/// the whole vertices list should be appended </summary>
		int GetVertexCount();

		/// <summary> Returns the vertex with the index specified </summary>
		Vector3 GetVertex(int index);

		/// <summary> Appends the vertices to the array with the specified offset. The list's
		/// length will always suffice </summary>
		void AppendVerticesToArray(IList<Vector3> arr, int offset);
	}
}

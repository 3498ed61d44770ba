using UnityEngine;
using System.Collections.Generic;

namespace DynamicMeshSystem {

	/// <summary> Contains normals </summary>
	public interface NormalContainer : DynamicContainer {

		/// <summary> Gets the number of normals in the current batch. If -1 is returned,
		/// the whole normal list should be appended </summary>
		int GetNormalCount();

		/// <summary> Returns the normal with the index specified </summary>
		Vector3 GetNormal(int index);

		/// <summary> Appends the normals to the array with the specified offset. The list's
		/// length will always suffice </summary>
		void AppendNormalsToArray(IList<Vector3> arr, int offset);
	}
}

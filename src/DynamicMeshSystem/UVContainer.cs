using UnityEngine;
using System.Collections.Generic;

namespace DynamicMeshSystem {

	/// <summary> Contains a list of texture UVs </summary>
	public interface UVContainer : DynamicContainer {
		
		/// <summary> Gets the number of UVs in the current batch. If -1 is returned,
		/// the whole UV list should be appended </summary>
		int GetUVCount();

		/// <summary> Returns the UV with the index specified </summary>
		Vector2 GetUV(int index);

		/// <summary> Appends the UVs to the array with the specified offset. The list's
		/// length will always suffice </summary>
		void AppendUVToArray(IList<Vector2> arr, int offset);
	}
}

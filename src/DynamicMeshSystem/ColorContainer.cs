using UnityEngine;
using System.Collections.Generic;

namespace DynamicMeshSystem {

	/// <summary> Contains a list of colors </summary>
	public interface ColorContainer : DynamicContainer {

		/// <summary> Gets the number of colors in the current batch. If -1 is returned,
		/// the whole color list should be appended </summary>
		int GetColorCount();

		/// <summary> Returns the color with the index specified </summary>
		Color GetColor(int index);

		/// <summary> Appends the colors to the array with the specified offset. The list's
		/// length will always suffice </summary>
		void AppendColorsToArray(IList<Color> arr, int offset);
	}
}

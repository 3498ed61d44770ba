using UnityEngine;
using System.Collections.Generic;

namespace DynamicMeshSystem {
    /// <summary>
    /// GetTriangle returns Triangle values, but AppendTrianglesToArray fills an int list, so offset
    /// counts ints, not triangles.
    /// </summary>
    public interface TriangleContainer : DynamicContainer {

        /// <summary> Gets the number of triangles in the current batch. If -1 is returned,
        /// the entire triangle list should be appended </summary>
        int GetTriangleCount();

        /// <summary> Gets the nth triangle in the current batch. </summary>
        Triangle GetTriangle(int index);

        /// <summary> Appends the triangles to the array with the specified offset. The list's
        /// length will always suffice </summary>
        void AppendTrianglesToArray(IList<int> arr, int offset);
    }
}

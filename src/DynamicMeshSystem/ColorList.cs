/*
 * Holds colors in an ExposedArrayList and serves them through ColorContainer by index, count, or a
 * copy into a target list at an offset. It needs no preparation, so PrepareForRequest is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using DynamicMeshSystem;

namespace DynamicMeshSystem
{
    public class ColorList : ExposedArrayList<Color>, ColorContainer, DynamicContainer
    {
        public ColorList(int nColors) : base(nColors)
        {
        }

        public void AppendColorsToArray(IList<Color> arr, int offset)
        {
            this.AppendToArray(arr, offset);
        }

        public Color GetColor(int index)
        {
            return base[index];
        }

        public int GetColorCount()
        {
            return base.Count;
        }

        public void PrepareForRequest()
        {
        }
    }
}

/*
 * Builds a mesh out of a tree of attribute containers. Vertex, normal, UV, triangle and color
 * sources are appended into per-attribute lists, and whole DynamicMesh instances can be nested,
 * each with its own position, rotation and scale. PrepareForRequest must run before the counts,
 * GetTriangle or the Append...ToArray methods are used, because it refreshes every child container
 * and then caches the totals; UpdateMesh and ToMesh call it themselves. The combined arrays are
 * filled by walking each list in order and writing every child's data at a running offset,
 * applying this mesh's transform on the way, so nested transforms compose from the innermost mesh
 * outwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DynamicMeshSystem
{
    /// <summary>
    /// Implements every container interface itself, which is what lets one DynamicMesh be appended
    /// to another as its vertex, normal, UV, color and triangle source at once.
    /// </summary>
    public class DynamicMesh : VertexContainer, UVContainer, TriangleContainer, NormalContainer, ColorContainer, DynamicContainer
    {
        /// <summary>
        /// Totals cached by PrepareForRequest. The Get...Count methods return these, so they go
        /// stale when containers are appended or changed, until the next PrepareForRequest.
        /// </summary>
        private int vertexCount;
        private int normalCount;
        private int uvCount;
        private int triangleCount;
        private int colorCount;

        /// <summary>
        /// Local transform applied to this mesh's vertices (scale, then rotation, then position)
        /// and to its normals (scale and rotation only) whenever they are read or written out.
        /// </summary>
        public Vector3 position = Vector3.zero;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 scale = Vector3.one;

        /// <summary>
        /// Containers per attribute, in append order; a container's place in its list fixes where
        /// its data lands in the combined arrays.
        /// </summary>
        private List<VertexContainer> vertices = new List<VertexContainer>();
        private List<NormalContainer> normals = new List<NormalContainer>();
        private List<UVContainer> uv = new List<UVContainer>();
        private List<TriangleContainer> triangles = new List<TriangleContainer>();
        private List<ColorContainer> colors = new List<ColorContainer>();

        /// <summary>
        /// Everything whose PrepareForRequest must run before a request. For a nested mesh only its
        /// triangle wrapper is listed, and that wrapper prepares the nested mesh.
        /// </summary>
        private List<DynamicContainer> dynamicContainers = new List<DynamicContainer>();

        /// <summary>
        /// Reused output buffers, rebuilt by UpdateMesh and read by ToMesh.
        /// </summary>
        private ExposedArrayList<Vector3> combinedVertices = new ExposedArrayList<Vector3>();
        private ExposedArrayList<Vector3> combinedNormals = new ExposedArrayList<Vector3>();
        private ExposedArrayList<Vector2> combinedUv = new ExposedArrayList<Vector2>();
        private ExposedArrayList<int> combinedTriangles = new ExposedArrayList<int>();
        private ExposedArrayList<Color> combinedColors = new ExposedArrayList<Color>();

        /// <summary>
        /// Flattened triangles of all triangle containers, rebuilt by PrepareForRequest so that
        /// GetTriangle can index directly.
        /// </summary>
        private ExposedArrayList<Triangle> cachedTriangleList = new ExposedArrayList<Triangle>();

        public void AppendVertices(VertexContainer newVertices)
        {
            vertices.Add(newVertices);
            dynamicContainers.Add(newVertices);
        }

        public void AppendNormals(NormalContainer newNormals)
        {
            normals.Add(newNormals);
            dynamicContainers.Add(newNormals);
        }

        public void AppendUv(UVContainer newUvs)
        {
            uv.Add(newUvs);
            dynamicContainers.Add(newUvs);
        }

        public void AppendTriangles(TriangleContainer newTriangles)
        {
            triangles.Add(newTriangles);
            dynamicContainers.Add(newTriangles);
        }

        public void AppendColors(ColorContainer newColors) {
            colors.Add(newColors);
            dynamicContainers.Add(newColors);
        }

        /// <summary>
        /// Nests subMesh as one entry in each attribute list. Its triangle indices are local to its
        /// own vertices, so they are wrapped in an OffsetTriangleContainer that shifts them by the
        /// vertex count of every vertex container appended before it. Example: after a 4-vertex
        /// list, a nested mesh's triangle (0, 1, 2) comes out as (4, 5, 6).
        /// </summary>
        public void AppendMesh(DynamicMesh subMesh)
        {
            // vertices.Count is read before subMesh is added, so the wrapper skips exactly the
            // containers already in front of it; it keeps a reference to the live list.
            OffsetTriangleContainer triangles = new OffsetTriangleContainer(subMesh, vertices, vertices.Count);
            this.triangles.Add(triangles);
            vertices.Add(subMesh);
            normals.Add(subMesh);
            uv.Add(subMesh);
            colors.Add(subMesh);
            // The wrapper's PrepareForRequest prepares subMesh first, so subMesh itself is not
            // listed here and is prepared once per request.
            dynamicContainers.Add(triangles);
        }

        public void Clear()
        {
            vertices.Clear();
            normals.Clear();
            uv.Clear();
            triangles.Clear();
            dynamicContainers.Clear();
            colors.Clear();
        }

        /// <summary>
        /// Rebuilds the combined buffers. It prepares all containers so the counts are current,
        /// sizes each buffer to its total, and then lets every child write into it from index 0.
        /// </summary>
        public void UpdateMesh()
        {
            PrepareForRequest();
            
            combinedVertices.Clear();
            combinedNormals.Clear();
            combinedUv.Clear();
            combinedTriangles.Clear();
            combinedColors.Clear();
            
            combinedVertices.Capacity = GetVertexCount();
            combinedNormals.Capacity = GetNormalCount();
            combinedUv.Capacity = GetUVCount();
            // Three indices per triangle.
            combinedTriangles.Capacity = GetTriangleCount() * 3;
            combinedColors.Capacity = GetColorCount();

            AppendVerticesToArray(combinedVertices, 0);
            AppendNormalsToArray(combinedNormals, 0);
            AppendUVToArray(combinedUv, 0);
            AppendTrianglesToArray(combinedTriangles, 0);
            AppendColorsToArray(combinedColors, 0);
        }

        /// <summary>
        /// Produces a new Unity Mesh from a fresh UpdateMesh. UV and color arrays are assigned only
        /// when there is data, so a mesh without them leaves those channels unset.
        /// </summary>
        public Mesh ToMesh()
        {
            UpdateMesh();
            
            Mesh mesh = new Mesh();
            
            // Vertices go in before triangles so that the triangle indices refer to vertices the
            // mesh already has.
            mesh.vertices = combinedVertices.ToArray();
            mesh.normals = combinedNormals.ToArray();

            if (combinedUv.Count > 0)
                mesh.uv = combinedUv.ToArray();

            mesh.triangles = combinedTriangles.ToArray();

            if (combinedColors.Count > 0)
                mesh.colors = combinedColors.ToArray();

            // Bounds are computed from the transformed vertices just assigned.
            mesh.RecalculateBounds();
            return mesh;
        }

        /// <summary>
        /// Returns the value cached at the last PrepareForRequest, not a fresh sum.
        /// </summary>
        public int GetVertexCount()
        {
            return vertexCount;
        }

        private int CalculateVertexCount()
        {
            int count = 0;
            for (int i = 0; i < vertices.Count; i++)
                count += vertices[i].GetVertexCount();
            return count;
        }

        /// <summary>
        /// Walks the vertex containers, subtracting each one's size from index until it falls
        /// inside one. Example: with containers of 4 and 6 vertices, index 7 is not below 4, so it
        /// becomes 3, which is below 6, so vertex 3 of the second container is returned. An index
        /// past the total throws IndexOutOfRangeException.
        /// </summary>
        public Vector3 GetVertex(int index)
        {
            for (int i = 0; i < vertices.Count; i++)
            {
                VertexContainer container = vertices[i];
                if (index >= container.GetVertexCount())
                {
                    index -= container.GetVertexCount();
                }
                else
                {
                    // Same transform that AppendVerticesToArray applies when writing.
                    return rotation * Vector3.Scale(container.GetVertex(index), scale) + position;
                }
            }

            throw new IndexOutOfRangeException();
        }

        public int GetUVCount()
        {
            return uvCount;
        }

        private int CalculateUVCount()
        {
            int count = 0;
            for (int i = 0; i < uv.Count; i++)
                count += uv[i].GetUVCount();
            return count;
        }
        
        public Vector2 GetUV(int index)
        {
            for (int i = 0; i < uv.Count; i++)
            {
                UVContainer container = uv[i];
                if (index >= container.GetUVCount())
                {
                    index -= container.GetUVCount();
                }
                else
                {
                    return container.GetUV(index);
                }
            }

            throw new IndexOutOfRangeException();
        }

        public int GetTriangleCount()
        {
            return triangleCount;
        }

        private int CalculateTriangleCount()
        {
            int count = 0;
            for (int i = 0; i < triangles.Count; i++)
                count += triangles[i].GetTriangleCount();
            return count;
        }
        
        /// <summary>
        /// Only valid after PrepareForRequest has filled cachedTriangleList. Triangles there
        /// already carry the OffsetTriangleContainer shifts; no transform applies to indices.
        /// </summary>
        public Triangle GetTriangle(int index)
        {
            return cachedTriangleList[index];
        }

        public int GetNormalCount()
        {
            return normalCount;
        }

        private int CalculateNormalCount()
        {
            int count = 0;
            for (int i = 0; i < normals.Count; i++)
                count += normals[i].GetNormalCount();
            return count;
        }
        
        public Vector3 GetNormal(int index)
        {
            for (int i = 0; i < normals.Count; i++)
            {
                NormalContainer container = normals[i];
                if (index >= container.GetNormalCount())
                {
                    index -= container.GetNormalCount();
                }
                else
                {
                    // Normals are directions, so position is not added.
                    return rotation * Vector3.Scale(container.GetNormal(index), scale);
                }
            }

            throw new IndexOutOfRangeException();
        }
        
        public int GetColorCount()
        {
            return colorCount;
        }

        private int CalculateColorCount()
        {
            int count = 0;
            for (int i = 0; i < colors.Count; i++)
                count += colors[i].GetColorCount();
            return count;
        }
        
        public Color GetColor(int index)
        {
            for (int i = 0; i < colors.Count; i++)
            {
                ColorContainer container = colors[i];
                if (index >= container.GetColorCount())
                {
                    index -= container.GetColorCount();
                }
                else
                {
                    return container.GetColor(index);
                }
            }

            throw new IndexOutOfRangeException();
        }

        /// <summary>
        /// Each child writes its vertices at offset, then this loop transforms that same range in
        /// place. A nested DynamicMesh has already applied its own transform while writing, so its
        /// vertices end up transformed first by the child and then by this mesh.
        /// </summary>
        public void AppendVerticesToArray(IList<Vector3> arr, int offset)
        {
            for (int i = 0; i < vertices.Count; i++)
            {
                vertices[i].AppendVerticesToArray(arr, offset);
                for (int j = offset; j < offset + vertices[i].GetVertexCount(); j ++)
                    arr[j] = rotation * Vector3.Scale(arr[j], scale) + position;
                offset += vertices[i].GetVertexCount();
            }
        }

        /// <summary>
        /// UVs and colors are copied as they are; the transform does not touch them.
        /// </summary>
        public void AppendUVToArray(IList<Vector2> arr, int offset)
        {
            for (int i = 0; i < uv.Count; i++)
            {
                uv[i].AppendUVToArray(arr, offset);
                offset += uv[i].GetUVCount();
            }
        }

        /// <summary>
        /// Triangle containers write three ints per triangle, so the offset moves by count * 3.
        /// Index shifting happens inside each container, not here.
        /// </summary>
        public void AppendTrianglesToArray(IList<int> arr, int offset)
        {
            for (int i = 0; i < triangles.Count; i++)
            {
                triangles[i].AppendTrianglesToArray(arr, offset);
                offset += triangles[i].GetTriangleCount() * 3;
            }
        }

        public void AppendNormalsToArray(IList<Vector3> arr, int offset)
        {
            for (int i = 0; i < normals.Count; i++)
            {
                normals[i].AppendNormalsToArray(arr, offset);
                for (int j = offset; j < offset + normals[i].GetNormalCount(); j ++)
                    arr[j] = rotation * Vector3.Scale(arr[j], scale);
                offset += normals[i].GetNormalCount();
            }
        }

        public void AppendColorsToArray(IList<Color> arr, int offset) {
            for (int i = 0; i < colors.Count; i++) {
                colors[i].AppendColorsToArray(arr, offset);
                offset += colors[i].GetColorCount();
            }
        }

        /// <summary>
        /// Prepares children first, because a nested DynamicMesh caches its own counts and
        /// flattened triangles in its PrepareForRequest, and the steps below read them. The
        /// children run in dynamicContainers order, so an OffsetTriangleContainer finds the meshes
        /// appended before it already prepared when it sums their vertex counts.
        /// </summary>
        public void PrepareForRequest()
        {
            for (int i = 0; i < dynamicContainers.Count; i++)
                dynamicContainers[i].PrepareForRequest();
            
            // Flattens every container's triangles, in list order, into the cache behind
            // GetTriangle.
            cachedTriangleList.Clear();
            int offset = 0;
            for (int i = 0; i < triangles.Count; i++)
            {
                TriangleContainer container = triangles[i];
                int nTriangles = container.GetTriangleCount();
                for (int j = 0; j < nTriangles; j++)
                {
                    cachedTriangleList[offset] = container.GetTriangle(j);
                    offset++;
                }
            }

            // Totals are summed only now, after every child has refreshed its own count.
            vertexCount = CalculateVertexCount();
            normalCount = CalculateNormalCount();
            uvCount = CalculateUVCount();
            triangleCount = CalculateTriangleCount();
            colorCount = CalculateColorCount();
        }
    }
}

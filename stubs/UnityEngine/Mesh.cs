// Stand-in for Unity's engine: Mesh, CombineInstance, MeshFilter, MeshRenderer, Material and IndexFormat; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Rendering.IndexFormat indexFormat;

        public int vertexCount => vertices.Length;

        // appends each instance's vertices, moved by its matrix, and its triangles, re-indexed
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            // mergeSubMeshes and indexFormat are ignored here: all triangles go into one list with
            // no 65535-vertex cap, unlike Unity, which keeps separate submeshes for false and caps
            // UInt16 meshes.
            List<Vector3> combinedVertices = new List<Vector3>();
            List<int> combinedTriangles = new List<int>();
            foreach (CombineInstance instance in combine)
            {
                foreach (int index in instance.mesh.triangles)
                    combinedTriangles.Add(combinedVertices.Count + index);
                foreach (Vector3 vertex in instance.mesh.vertices)
                    combinedVertices.Add(useMatrices ? instance.transform.MultiplyPoint3x4(vertex) : vertex);
            }
            vertices = combinedVertices.ToArray();
            triangles = combinedTriangles.ToArray();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
    }

    public class Material : Object
    {
    }
}

namespace UnityEngine.Rendering
{
    public enum IndexFormat
    {
        UInt16,
        UInt32
    }
}

/*
 * Builds a flat rectangle mesh centred on the origin with full 0–1 texture coordinates, and can
 * also create a new GameObject that renders it. CreatePlaneMesh takes six vertices from
 * GetPlaneVertices and six UVs from GetFullTextureUV, both in the same corner order, and indexes
 * them as two triangles.
 */
using UnityEngine;

namespace CYDAVIK.GraphicPlayer.V1.Util
{
    public class MeshUtil : MonoBehaviour
    {
        /// <summary>
        /// Depth given to every generated vertex; it is 0 and nothing in this class changes it.
        /// </summary>
        private static float zPosition = 0;

        public static GameObject CreatePlane(float width, float height, string name)
        {
            GameObject go = new GameObject();
            go.AddComponent(typeof(MeshRenderer));
            MeshFilter mf = (MeshFilter)go.AddComponent(typeof(MeshFilter));

            Mesh mesh = CreatePlaneMesh(width, height);

            if (Application.isPlaying)
            {
                mf.mesh = mesh;
            }
            else
            {
                mf.sharedMesh = mesh;
            }

            return go;
        }

        public static Mesh CreatePlaneMesh(float width, float height)
        {
            return CreatePlaneMesh(new Vector2(width, height));
        }

        public static Mesh CreatePlaneMesh(Vector2 size)
        {
            Mesh mesh = new Mesh();
            // Both triangles, (0,1,2) and (3,5,4), have the same winding. For a 2×4 plane they are
            // (-1,-2),(-1,2),(1,-2) and (1,-2),(-1,2),(1,2).
            int[] tri = new int[6] { 0, 1, 2, 3, 5, 4 };
            mesh.vertices = GetPlaneVertices(size, zPosition);
            mesh.uv = GetFullTextureUV();
            mesh.triangles = tri;
            mesh.RecalculateBounds();
            mesh.RecalculateNormals();

            return mesh;
        }

        private static Vector2[] GetFullTextureUV()
        {
            return GetFullTextureUV(0, 1, 1, 0);
        }

        /// <summary>
        /// The order must match GetPlaneVertices: bottom-left (left, down), top-left, bottom-right
        /// twice, top-right, then top-left.
        /// </summary>
        private static Vector2[] GetFullTextureUV(float left, float right, float top, float down)
        {
            return new Vector2[]
            {
                new Vector2(left, down),
                new Vector2(left, top),
                new Vector2(right, down),
                new Vector2(right, down),
                new Vector2(right, top),
                new Vector2(left, top)
            };
        }

        /// <summary>
        /// Walks the corners starting at bottom-left; for size (2,4) it yields (-1,-2), (-1,2),
        /// (1,-2), (1,-2), (1,2), (-1,2). Entries 2 and 3 repeat the bottom-right corner and entry
        /// 5 repeats top-left, so each triangle indexes three vertices of its own.
        /// </summary>
        private static Vector3[] GetPlaneVertices(Vector2 planeSize, float zPosition)
        {
            Vector3 vertex = Vector3.zero;
            vertex.z = zPosition;

            Vector3[] vertices = new Vector3[6];

            vertex.x -= planeSize.x / 2;
            vertex.y -= planeSize.y / 2;
            vertices[0] = vertex;

            vertex.y += planeSize.y;
            vertices[1] = vertex;

            vertex.x += planeSize.x;
            vertex.y -= planeSize.y;
            vertices[2] = vertex;

            vertices[3] = vertex;

            vertex.y += planeSize.y;
            vertices[4] = vertex;

            vertex.x -= planeSize.x;
            vertices[5] = vertex;

            return vertices;
        }
    }
}

/*
 * Image subclass that draws an arbitrary Mesh in UI space. OnPopulateMesh scales and shifts each
 * mesh vertex into the rect and multiplies the graphic color by vertex colors when the mesh has
 * any. It copies normals and UVs and adds the mesh's triangles unchanged. With no mesh, it draws a
 * plain quad over the rect. SetNativeSize and SetPivot fit the rect size and pivot to the mesh
 * bounds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace CYDAVIK.OfflineExperience.UnifiedPrefabs
{
    public class TexturedMeshImage: Image
    {
        [SerializeField]
        private Mesh m_mesh;

        [SerializeField]
        private bool m_preserveAspect;

        private UIVertex[] m_vertexStream = null;
        private bool m_painted;

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            // Only render the mesh if we have one
            if (m_mesh != null)
            {
                // New Array for our Vertices
                m_vertexStream = new UIVertex[m_mesh.vertices.Length];
                // Lets check if we have Vertex Colors
                if (m_mesh.colors32.Length > 0)
                {
                    // Vertex colors are then read per vertex index, so there must be one per
                    // vertex.
                    m_painted = true;
                }
                else
                {
                    m_painted = false;
                }
                // Lets set every Vertex
                for (int i = 0; i < m_mesh.vertices.Length; i++)
                {
                    // SetVertex writes into m_vertexStream, so the array is allocated before this
                    // loop.
                    SetVertex(i);
                }
                // Triangle indices refer to positions in the vertex stream built above.
                vh.AddUIVertexStream(
                    new List<UIVertex>(m_vertexStream),
                    new List<int>(m_mesh.triangles)
                );
            }
            else
            {
                GenerateFallback(vh);
            }
        }

        // Size the rect to the mesh bounds
        public override void SetNativeSize()
        {
            if (m_mesh != null)
            {
                // Centered anchors make sizeDelta the real size, e.g. mesh bounds 4x2 give a 4x2
                // rect.
                rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
                rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
                rectTransform.sizeDelta = new Vector2(m_mesh.bounds.size.x, m_mesh.bounds.size.y);
            }
            else
            {
                Debug.LogError("NO MESH REFERENCE ASSIGNED");
            }
        }

        // Adjust the Pivot to the Mesh
        public void SetPivot()
        {
            if (m_mesh != null)
            {
                // Puts the pivot on the mesh origin, e.g. bounds center x 1 and size 4 give
                // pivot.x 0.5 - 0.25 = 0.25.
                Vector2 pivot = Vector2.zero;
                // f(x) = 0.5f - (x / size(x))
                pivot.x = 0.5f - (m_mesh.bounds.center.x / m_mesh.bounds.size.x);
                // f(x) = 0.5f - (x / size(x))
                pivot.y = 0.5f - (m_mesh.bounds.center.y / m_mesh.bounds.size.y);
                rectTransform.pivot = pivot;
            }
            else
            {
                Debug.LogError("NO MESH REFERENCE ASSIGNED");
            }
        }

        private void SetVertex(int i)
        {
            // Calculate the Scaling of the Mesh
            Vector2 scaling = Vector2.one;
            if (m_preserveAspect == true)
            {
                // Uniform scale fitted to the limiting axis, e.g. rect 200x100 (ratio 2) and mesh
                // 4x1 (ratio 4): 2 <= 4, so both scales are 200/4 = 50 and the mesh is 50 high.
                if (
                        (rectTransform.rect.width / rectTransform.rect.height) <= (m_mesh.bounds.size.x / m_mesh.bounds.size.y)
                    )
                    {
                        scaling.x = rectTransform.rect.width/(m_mesh.bounds.size.x);
                        scaling.y = rectTransform.rect.width/(m_mesh.bounds.size.x);
                    }else{
                        scaling.x = rectTransform.rect.height/(m_mesh.bounds.size.y);
                        scaling.y = rectTransform.rect.height/(m_mesh.bounds.size.y);
                    }
            }
            else
            {
                // Without aspect preservation, each axis stretches independently to fill the rect.
                scaling.x = rectTransform.rect.width / (m_mesh.bounds.size.x);
                scaling.y = rectTransform.rect.height / (m_mesh.bounds.size.y);
            }


            // Calculate the Translation of the Mesh
            Vector2 translation;
            // Moves the scaled bounds center to the rect center in pivot-relative space, e.g.
            // width 200, pivot 0, center 0 puts x 0 at 100.
            translation.x = (rectTransform.rect.width / 2f) - rectTransform.rect.width * rectTransform.pivot.x
                - m_mesh.bounds.center.x * scaling.x;
            translation.y = (rectTransform.rect.height / 2f) - rectTransform.rect.height * rectTransform.pivot.y
                - m_mesh.bounds.center.y * scaling.y;
            // Set adjusted the Vertex Position
            m_vertexStream[i].position.x = m_mesh.vertices[i].x * scaling.x + translation.x;
            m_vertexStream[i].position.y = m_mesh.vertices[i].y * scaling.y + translation.y;
            // Set the Vertex Color
            if (m_painted)
            {
                // Color32 converts to Color, and the product tints each vertex color by the
                // graphic color.
                m_vertexStream[i].color = color * m_mesh.colors32[i];
            }
            else
            {
                m_vertexStream[i].color = color;
            }
            // Set the Vertex Normal and UV
            m_vertexStream[i].normal = m_mesh.normals[i];
            // The mesh must carry normals and UVs for every vertex, since both are indexed by i.
            m_vertexStream[i].uv0 = m_mesh.uv[i];
        }

        private void GenerateFallback(VertexHelper vh)
        {
            Vector2 lowerLeft;
            // Rect corners relative to the pivot, e.g. width 100 and pivot 0.5 span x -50 to 50.
            lowerLeft.x = (Vector2.zero.x - rectTransform.pivot.x) * rectTransform.rect.width;
            lowerLeft.y = (Vector2.zero.y - rectTransform.pivot.y) * rectTransform.rect.height;

            Vector2 upperRight;
            upperRight.x = (Vector2.one.x - rectTransform.pivot.x) * rectTransform.rect.width;
            upperRight.y = (Vector2.one.y - rectTransform.pivot.y) * rectTransform.rect.height;

            // Corners go lower-left, upper-left, upper-right, lower-right, with matching 0-1 UVs.
            vh.AddVert(lowerLeft, color, Vector2.zero);
            vh.AddVert(new Vector2(lowerLeft.x, upperRight.y), color, Vector2.up);
            vh.AddVert(upperRight, color, Vector2.one);
            vh.AddVert(new Vector2(upperRight.x, lowerLeft.y), color, Vector2.right);
            // Two triangles over the four corners cover the whole rect.
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

    }
}

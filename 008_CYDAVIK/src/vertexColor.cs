/*
 * Writes per-vertex colours onto a mesh, either as one flat colour or as a linear gradient along
 * an angle. Start calls VertexColorMesh with the inspector colours, but nothing happens while
 * dontOverrideVertexColor is true, which is its default. When it is false, VertexColorMesh picks
 * the target's mesh, copying a skinned mesh first, and ColorVertices computes one colour per
 * vertex.
 */
using UnityEngine;

public class VertexColor : MonoBehaviour
{
    public GameObject colorObject;
    public gradientDirection direction;
    public Color color1;
    public Color color2;

    public bool isGradient;

    public float colorPercentage;
    public float colorAngle;
    private Mesh m_meshObject;
    private Mesh m_oldMeshSkinnedMeshRenderer;

    /// <summary>
    /// The default of true makes Start leave the mesh alone unless this is cleared.
    /// </summary>
    public bool dontOverrideVertexColor = true;

    private float m_lerpAmount;

    private void Start()
    {
        VertexColorMesh(color1, color2);
        
    }

    public void VertexColorMesh(Color color1, Color color2)
    {
        if(!dontOverrideVertexColor)
        {
            if (colorObject == null)
            {
                colorObject = this.gameObject;
            }
            if (colorObject.GetComponent<MeshFilter>() == null)
            {
                if (colorObject.GetComponent<SkinnedMeshRenderer>() == null)
                {
                    Debug.LogError("No renderer on this object");
                    return;
                }
                else
                {
                    m_oldMeshSkinnedMeshRenderer = colorObject.GetComponent<SkinnedMeshRenderer>().sharedMesh;
                    // The shared mesh is cloned and the clone assigned back, so the original
                    // asset's colours stay untouched.
                    m_meshObject = Instantiate(m_oldMeshSkinnedMeshRenderer);
                    colorObject.GetComponent<SkinnedMeshRenderer>().sharedMesh = m_meshObject;
                }
            }
            else
            {
                // MeshFilter.mesh returns this object's own mesh instance, so other users of the
                // shared mesh are not affected.
                m_meshObject = colorObject.GetComponent<MeshFilter>().mesh;
            }
            Vector3[] vertices = m_meshObject.vertices;

            Color[] colors = new Color[vertices.Length];

            if (isGradient)
            {
                colors = ColorVertices(vertices, colors, color1, color2);
            }
            else
            {
                // Passing color1 as both ends makes every lerp return color1, which gives a flat
                // colour.
                colors = ColorVertices(vertices, colors, color1, color1);
            }
            m_meshObject.colors = colors;
        }
    }

    /// <summary>
    /// Each local-space vertex is projected onto the angle's direction, shifted by
    /// 2·colorPercentage − 1 and clamped to 0..1 to give the blend toward secondColor. Example:
    /// direction X, angle 0 and percentage 0.5 give blend = y, so a vertex at y = 0.25 gets 25%
    /// secondColor. The colors array is filled in place and returned.
    /// </summary>
    public Color[] ColorVertices(Vector3[] vertices, Color[] colors, Color firstColor, Color secondColor)
    {
        // The enum is compared by name. For X, the sine weights x and the cosine weights y, and
        // the other branch swaps them, so at angle 0 the gradient runs along y for X and along x
        // otherwise.
        if (direction.ToString() == gradientDirection.X.ToString())
        {
            for (int i = 0; i < vertices.Length; i++)
            {
                m_lerpAmount = vertices[i].x * Mathf.Sin(colorAngle * Mathf.Deg2Rad) + vertices[i].y * Mathf.Cos(colorAngle * Mathf.Deg2Rad);
                
                m_lerpAmount = Mathf.Clamp01(
                    m_lerpAmount - 1 + (2 * colorPercentage));

                colors[i] = Color.Lerp(firstColor, secondColor, m_lerpAmount);
            }
        }
        else
        {
            for (int i = 0; i < vertices.Length; i++)
            {
                m_lerpAmount = vertices[i].y * Mathf.Sin(colorAngle * Mathf.Deg2Rad) + vertices[i].x * Mathf.Cos(colorAngle * Mathf.Deg2Rad);
                
                m_lerpAmount = Mathf.Clamp01(
                    m_lerpAmount - 1 + (2 * colorPercentage));

                colors[i] = Color.Lerp(firstColor, secondColor, m_lerpAmount);
            }
        }
        return colors;
    }
}

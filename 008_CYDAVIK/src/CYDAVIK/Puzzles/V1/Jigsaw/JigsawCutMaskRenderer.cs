using CYDAVIK.Puzzles.V1.DataTypes;
using UnityEngine;

namespace CYDAVIK.Puzzles.V1.Jigsaw
{
    /// <summary>
    /// Draws the tab shape of one piece edge: a piece-sized mask, opaque in a half-disc on the
    /// middle of that edge (the notch a cut-in edge takes out of the piece), and how far such a
    /// tab reaches past the edge on a neighbour.
    /// </summary>
    public class JigsawCutMaskRenderer : MonoBehaviour
    {
        /// <summary>
        /// Tab radius as a share of the piece's shorter side.
        /// </summary>
        [SerializeField] private float m_tabSize = 0.2f;

        public class TextureDefinition
        {
            public RenderTexture texture;
            public float drawnSize;
        }

        public TextureDefinition RenderToTexture(Vector2Int size, EdgeEnum edge)
        {
            int width = Mathf.Max(1, size.x), height = Mathf.Max(1, size.y);
            float radius = Mathf.Min(width, height) * m_tabSize;
            Vector2 center;
            switch (edge)
            {
                case EdgeEnum.Top: center = new Vector2(width / 2f, height); break;
                case EdgeEnum.Bottom: center = new Vector2(width / 2f, 0f); break;
                case EdgeEnum.Left: center = new Vector2(0f, height / 2f); break;
                default: center = new Vector2(width, height / 2f); break;
            }
            var mask = new Texture2D(width, height, TextureFormat.ARGB32, false);
            var pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    if (Vector2.Distance(new Vector2(x + 0.5f, y + 0.5f), center) <= radius)
                    {
                        pixels[y * width + x] = Color.white;
                    }
                }
            }
            mask.SetPixels(pixels);
            mask.Apply();
            var texture = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32);
            Graphics.Blit(mask, texture);
            Destroy(mask);
            return new TextureDefinition { texture = texture, drawnSize = radius };
        }
    }
}

using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// Resizes a texture in place; each new pixel blends the four source pixels around the point
    /// it maps to.
    /// </summary>
    public static class TextureScale
    {
        public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
        {
            Color[] source = tex.GetPixels();
            int width = tex.width;
            int height = tex.height;
            Color[] result = new Color[newWidth * newHeight];

            // Maps the new grid corner to corner onto the old one, so edge pixels are kept.
            float ratioX = newWidth > 1 ? (width - 1) / (float)(newWidth - 1) : 0f;
            float ratioY = newHeight > 1 ? (height - 1) / (float)(newHeight - 1) : 0f;

            for (int y = 0; y < newHeight; y++)
            {
                float fy = y * ratioY;
                int y0 = (int)fy;
                int y1 = Mathf.Min(y0 + 1, height - 1);
                float ty = fy - y0;

                for (int x = 0; x < newWidth; x++)
                {
                    float fx = x * ratioX;
                    int x0 = (int)fx;
                    int x1 = Mathf.Min(x0 + 1, width - 1);
                    float tx = fx - x0;

                    Color bottom = Color.LerpUnclamped(source[y0 * width + x0], source[y0 * width + x1], tx);
                    Color top = Color.LerpUnclamped(source[y1 * width + x0], source[y1 * width + x1], tx);
                    result[y * newWidth + x] = Color.LerpUnclamped(bottom, top, ty);
                }
            }

            tex.Resize(newWidth, newHeight);
            tex.SetPixels(result);
            tex.Apply();
        }
    }
}

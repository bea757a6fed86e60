/*
 * Adds a Blur call on RenderTexture that passes the texture and every setting unchanged to
 * Blitter.Blur, which does the blurring.
 */
using CYDAVIK.DalneTia.Activities.V1;
using UnityEngine;

namespace CYDAVIK.Puzzles.V1.Jigsaw
{
    public static class RenderTextureBlurExtensions
    {
        /// <summary>
        /// Blurs the texture in place (see Blitter.Blur).
        /// </summary>
        public static void Blur(this RenderTexture texture, int downsample, float blurSize, int blurIterations, Blitter.BlurType blurType)
        {
            Blitter.Blur(texture, downsample, blurSize, blurIterations, blurType);
        }
    }
}

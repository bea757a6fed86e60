namespace CYDAVIK.DalneTia.Activities.V1
{
    using System;
    using UnityEngine;

    /// <summary>
    /// A static helper for blitting external Texture2D objects to Texture2Ds and RenderTextures.
    /// </summary>
    /// <remarks>
    /// Blits should not be done every frame. They can inflict significant performance overhead and may
    /// cause garbage collection spikes. 
    /// 
    /// If you need to dynamically generate textures every frame, consider writing a 
    /// procedural shader instead.
    /// </remarks>
    public static partial class Blitter
    {
        /// <summary>
        /// Created lazily as a 1x1 transparent black texture and reused. Blits draw it first to
        /// clear their target.
        /// </summary>
        public static Texture2D ClearTexture {
            get
            {
                if (clearTexture == null)
                {
                    clearTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false, false);
                    clearTexture.SetPixels32(new Color32[] { new Color(0f, 0f, 0f, 0f) });
                    clearTexture.Apply();
                }
                return clearTexture;
            }
        }
        /// <summary>
        /// 1x1 opaque white, point-filtered so sampling never blends it with anything else.
        /// </summary>
        public static Texture2D WhiteTexture {
            get
            {
                if (whiteTexture == null)
                {
                    whiteTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false, false);
                    whiteTexture.filterMode = FilterMode.Point;
                    whiteTexture.SetPixels32(new Color32[] { new Color(1f, 1f, 1f, 1f) });
                    whiteTexture.Apply();
                }
                return whiteTexture;
            }
        }

        /// <summary>
        /// The standard material used to blit into a cached texture.
        /// </summary>
        public static Material StandardBlitMaterial {
            get {
                if (s_standardBlitMaterial == null)
                {
                    // Shader.Find only finds shaders included in the build. Materials are cached
                    // and reused, so settings such as _MainTexMatrix carry over between calls.
                    Shader shader = Shader.Find("Hidden/TextureBlit/Standard3");
                    s_standardBlitMaterial = new Material(shader);
                }
                return s_standardBlitMaterial;
            }
        }

        /// <summary>
        /// Order must match BlendEnum values, which are used as indices.
        /// </summary>
        private static string[] s_additiveShaderNames = new string[] {
            "Hidden/TextureBlit/Additive_Blend_One_One",
            "Hidden/TextureBlit/Additive_Blend_SrcAlpha_OneMinusSrcAlpha"
        };

        /// <summary>
        /// Sized from BlendEnum's member count, one lazily created material per blend mode.
        /// </summary>
        private static Material[] s_additiveBlitMaterials = new Material[Enum.GetValues(typeof(BlendEnum)).Length];

        /// <summary>
        /// A material with an additive blend state.
        /// </summary>
        /// <param name="blend">Parameter that determines the blend state.</param>
        /// <returns>A material that uses the requested blend state.</returns>
        public static Material GetAdditiveBlitMaterial(BlendEnum blend)
        {
            // Casting the enum to an index assumes BlendEnum values are contiguous from 0.
            int index = (int)blend;
            if (s_additiveBlitMaterials[index] == null)
            {
                Shader shader = Shader.Find(s_additiveShaderNames[index]);
                s_additiveBlitMaterials[index] = new Material(shader); 
            }
            return s_additiveBlitMaterials[index];
        }

        /// <summary>
        /// Blur Effects!
        /// </summary>
        public enum BlurType
        {
            StandardGauss = 0,
            SgxGauss = 1,
        }

        /// <summary>
        /// What blend state does your blit material use? Blitter supports two standard additive blend modes:
        /// One/One and SrcAlpha/OneMinusSrcAlpha.
        /// </summary>
        public enum BlendEnum
        {
            OneOne = 0,
            SrcAlphaOneMinusSrcAlpha = 1,
        }

        public static Material BlurMaterial
        {
            get
            {
                if (s_blurMaterial == null)
                {
                    Shader shader = Shader.Find("Hidden/FastBlur");
                    s_blurMaterial = new Material(shader);
                }
                return s_blurMaterial;
            }
        }

        private static Material s_standardBlitMaterial = null;
        private static Material s_blurMaterial = null;

        private static Texture2D clearTexture = null;
        private static Texture2D whiteTexture = null;

        /// <summary>
        /// Clears the destination texture and copies the source texture into it.
        /// </summary>
        /// <param name="dest">Destination texture! Blit will overwrite destination pixels.</param>
        public static void Blit(Texture2D src, Texture2D dest)
        {
            // Temporary texture at dest's size; src is stretched to fit it.
            RenderTexture rTempDest = RenderTexture.GetTemporary(dest.width, dest.height);
            // Clearing first means transparent areas of src leave transparent pixels, not leftover
            // contents of a reused temporary.
            Graphics.Blit(ClearTexture, rTempDest);
            Graphics.Blit(src, rTempDest);
            // ReadPixels reads the active render target. This overload never sets
            // RenderTexture.active to rTempDest, and relies on Graphics.Blit having left it
            // active.
            dest.ReadPixels(new Rect(0, 0, dest.width, dest.height), 0, 0);
            dest.Apply();
            RenderTexture.ReleaseTemporary(rTempDest);
        }

        /// <summary>
        /// Perform a blit from a source rectangle to a destination through cached destination renderTexture.
        /// </summary>
        /// <remarks>
        /// Note, if you would like to center perform an aspect ratio correction, pass
        /// transform.localToWorldMatrix[0] / transform.localToWorldMatrix[4] as 
        /// srcRotationPivot's X-value.
        /// </remarks>
        /// <param name="dest">Destination texture! Blit will overwrite destination pixels.</param>
        /// <param name="sourceRectUv">Source rectangle in source's UV space.</param>
        /// <param name="srcRotationDeg">How many degrees do you want the source to be rotated by?</param>
        /// <param name="srcRotationPivotUv">What is the center of rotation when you rotate the source?</param>
        /// <param name="blitMaterial">Material used for the blit. Leave this null to use Blitter's standard material.</param>
        public static void Blit(Texture2D src, Texture2D dest, Rect sourceRectUv, float srcRotationDeg, Vector2 srcRotationPivotUv, Material blitMaterial = null)
        {
            // Adjusts the rectangle in place before it feeds the UV matrix.
            AdjustRectForBlit(ref sourceRectUv);

            if (blitMaterial == null)
            {
                blitMaterial = StandardBlitMaterial;
            }
            RenderTexture rTempDest = RenderTexture.GetTemporary(dest.width, dest.height);
            Graphics.Blit(ClearTexture, rTempDest);
            
            // Scales UVs by the rect size and translates by -min*size. For a rect at (0.5,0) of
            // size 0.5, u=1 maps to 0.5 - 0.25 = 0.25.
            Matrix4x4 sourceRectSpaceMat = Matrix4x4.TRS(
                new Vector3(-1.0f * sourceRectUv.xMin * sourceRectUv.size.x, -1.0f * sourceRectUv.yMin * sourceRectUv.size.y),
                Quaternion.identity,
                new Vector2(sourceRectUv.size.x, sourceRectUv.size.y));

            // Reads right to left: move the pivot to the origin, rotate about Z, move back, so
            // rotation turns around srcRotationPivotUv.
            Matrix4x4 srcRotPivotMat = Matrix4x4.TRS(
                srcRotationPivotUv, Quaternion.identity, Vector3.one) *
                Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0.0f, 0.0f, srcRotationDeg), Vector3.one) *
                Matrix4x4.TRS(srcRotationPivotUv * -1.0f, Quaternion.identity, Vector3.one);
            // The rotation is applied to UVs first, then the rect mapping.
            Matrix4x4 intendedBehavior = sourceRectSpaceMat * srcRotPivotMat;

            blitMaterial.SetMatrix("_MainTexMatrix", intendedBehavior);
            Graphics.Blit(src, rTempDest, blitMaterial);
            // Set explicitly so ReadPixels copies from rTempDest; reset afterwards so later
            // rendering does not target a released texture.
            RenderTexture.active = rTempDest;
            dest.ReadPixels(new Rect(0, 0, dest.width, dest.height), 0, 0);
            dest.Apply();
            RenderTexture.active = null;
            RenderTexture.ReleaseTemporary(rTempDest);
        }

        /// <summary>
        /// Perform a blit from a source rectangle to a destination render texture.
        /// </summary>
        /// <remarks>
        /// Note, if you would like to center perform an aspect ratio correction, pass
        /// transform.localToWorldMatrix[0] / transform.localToWorldMatrix[4] as 
        /// srcRotationPivot's X-value.
        /// </remarks>
        /// <param name="dest">Destination texture! Blit will overwrite destination pixels.</param>
        /// <param name="sourceRectUv">Source rectangle in source's UV space.</param>
        /// <param name="srcRotationDeg">How many degrees do you want the source to be rotated by?</param>
        /// <param name="srcRotationPivotUv">What is the center of rotation when you rotate the source?</param>
        /// <param name="blitMaterial">Material used for the blit. Leave this null to use Blitter's standard material.</param>
        public static void Blit(Texture2D src, RenderTexture dest, Rect sourceRectUv, float srcRotationDeg, Vector2 srcRotationPivotUv, Material blitMaterial = null)
        {
            AdjustRectForBlit(ref sourceRectUv);

            if (blitMaterial == null)
            {
                blitMaterial = StandardBlitMaterial;
            }
            // Draws straight into dest, so its old contents are replaced with transparent before
            // the transformed src is drawn.
            Graphics.Blit(ClearTexture, dest);

            Matrix4x4 sourceRectSpaceMat = Matrix4x4.TRS(
                new Vector3(-1.0f * sourceRectUv.xMin * sourceRectUv.size.x, -1.0f * sourceRectUv.yMin * sourceRectUv.size.y),
                Quaternion.identity,
                new Vector2(sourceRectUv.size.x, sourceRectUv.size.y));

            Matrix4x4 srcRotPivotMat = Matrix4x4.TRS(
                srcRotationPivotUv, Quaternion.identity, Vector3.one) *
                Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0.0f, 0.0f, srcRotationDeg), Vector3.one) *
                Matrix4x4.TRS(srcRotationPivotUv * -1.0f, Quaternion.identity, Vector3.one);
            Matrix4x4 intendedBehavior = sourceRectSpaceMat * srcRotPivotMat;

            blitMaterial.SetMatrix("_MainTexMatrix", intendedBehavior);
            Graphics.Blit(src, dest, blitMaterial);
        }

        public static void Blur(
            Texture2D texture,
            int downsample = 0,
            float blurSize = 3.0f,
            int blurIterations = 1,
            BlurType blurType = BlurType.StandardGauss)
        {
            Material material = BlurMaterial;

            // 1/2^downsample. With downsample 2 the offset is blurSize/4, which keeps the blur
            // radius steady relative to the smaller texture.
            float widthMod = 1.0f / (1.0f * (1 << downsample));
            material.SetVector("_Parameter", new Vector4(blurSize * widthMod, -blurSize * widthMod, 0.0f, 0.0f));
            // Changes the caller's texture filter mode permanently.
            texture.filterMode = FilterMode.Bilinear;

            // A shift divides by 2^downsample, e.g. 512 >> 2 = 128; large downsample values reach
            // 0.
            int rtW = texture.width >> downsample;
            int rtH = texture.height >> downsample;

            // downsample
            RenderTexture rt = RenderTexture.GetTemporary(rtW, rtH, 0, RenderTextureFormat.ARGB32);
            rt.filterMode = FilterMode.Bilinear;
            // Pass 0 downsamples into rt; passes 1 and 2, or 3 and 4 for SgxGauss, are the
            // separable blur passes.
            Graphics.Blit(texture, rt, material, 0);

            var passOffs = blurType == BlurType.StandardGauss ? 0 : 2;
            for (int i = 0; i < blurIterations; i++)
            {
                // Each iteration widens the sample offset by one more texel unit, so the blur
                // spreads further per pass.
                float iterationOffs = (i * 1.0f);
                material.SetVector("_Parameter", new Vector4(blurSize * widthMod + iterationOffs, -blurSize * widthMod - iterationOffs, 0.0f, 0.0f));

                // vertical blur
                RenderTexture rtBlur = RenderTexture.GetTemporary(rtW, rtH, 0, RenderTextureFormat.ARGB32);
                rtBlur.filterMode = FilterMode.Bilinear;
                Graphics.Blit(rt, rtBlur, material, 1 + passOffs);
                // Each step releases the previous temporary as soon as it is consumed, keeping at
                // most two alive.
                RenderTexture.ReleaseTemporary(rt);
                rt = rtBlur;

                // horizontal blur
                rtBlur = RenderTexture.GetTemporary(rtW, rtH, 0, RenderTextureFormat.ARGB32);
                rtBlur.filterMode = FilterMode.Bilinear;
                Graphics.Blit(rt, rtBlur, material, 2 + passOffs);
                RenderTexture.ReleaseTemporary(rt);
                rt = rtBlur;
            }

            // Upscales back to full size so ReadPixels can fill the whole texture.
            RenderTexture helperTexture = RenderTexture.GetTemporary(texture.width, texture.height, 0, RenderTextureFormat.ARGB32);
            Graphics.Blit(rt, helperTexture);
            RenderTexture.ReleaseTemporary(rt);

            RenderTexture.active = helperTexture;
            // texture.Apply uploads the read pixels so the GPU copy of the texture is updated.
            texture.ReadPixels(new Rect(0, 0, texture.width, texture.height), 0, 0);
            texture.Apply();
            RenderTexture.active = null;
            RenderTexture.ReleaseTemporary(helperTexture);
        }

        public static void Blur(
            RenderTexture texture,
            int downsample = 0,
            float blurSize = 3.0f,
            int blurIterations = 1,
            BlurType blurType = BlurType.StandardGauss)
        {
            Material material = BlurMaterial;

            // Tells Unity the texture is meant to be read back without a clear, because it is both
            // the source and the destination.
            texture.MarkRestoreExpected();

            float widthMod = 1.0f / (1.0f * (1 << downsample));
            material.SetVector("_Parameter", new Vector4(blurSize * widthMod, -blurSize * widthMod, 0.0f, 0.0f));
            texture.filterMode = FilterMode.Bilinear;

            int rtW = texture.width >> downsample;
            int rtH = texture.height >> downsample;

            // downsample
            RenderTexture rt = RenderTexture.GetTemporary(rtW, rtH, 0, texture.format);
            rt.filterMode = FilterMode.Bilinear;
            Graphics.Blit(texture, rt, material, 0);

            var passOffs = blurType == BlurType.StandardGauss ? 0 : 2;
            for (int i = 0; i < blurIterations; i++)
            {
                float iterationOffs = (i * 1.0f);
                material.SetVector("_Parameter", new Vector4(blurSize * widthMod + iterationOffs, -blurSize * widthMod - iterationOffs, 0.0f, 0.0f));

                // vertical blur
                RenderTexture rtBlur = RenderTexture.GetTemporary(rtW, rtH, 0, texture.format);
                rtBlur.filterMode = FilterMode.Bilinear;
                Graphics.Blit(rt, rtBlur, material, 1 + passOffs);
                RenderTexture.ReleaseTemporary(rt);
                rt = rtBlur;

                // horizontal blur
                rtBlur = RenderTexture.GetTemporary(rtW, rtH, 0, texture.format);
                rtBlur.filterMode = FilterMode.Bilinear;
                Graphics.Blit(rt, rtBlur, material, 2 + passOffs);
                RenderTexture.ReleaseTemporary(rt);
                rt = rtBlur;
            }
            
            // Upscales the blurred result back into the caller's texture, overwriting its
            // contents.
            Graphics.Blit(rt, texture);
            RenderTexture.ReleaseTemporary(rt);
        }
    }
}

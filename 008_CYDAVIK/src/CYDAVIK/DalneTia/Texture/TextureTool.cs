/*
 * Prepares textures for packing. It trims transparent borders, scales, and pads images into square
 * power-of-two textures, recording metadata so the original placement can be rebuilt. TextureTool
 * does the pixel work and returns TextureData, which pairs the new texture with a TextureConfig of
 * offset, sprite rect, scale and original size. Optimize chains Trim, an optional ResizeByScale
 * and PoT, then destroys the intermediate textures. TextureToolProcess is a batch driver. It
 * builds a TextureToolProcessData from command-line style arguments or a JSON file, loads each
 * listed image, runs one operation and writes "<id>.png" and "<id>.json" into the destination
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace CYDAVIK.DalneTia.Texture {
    public class TextureTool {
        static TextureTool m_instance = null;

        public TextureTool() {

        }

        /// <summary>
        /// The shared instance is created on first access and reused afterwards; Optimize routes
        /// Trim and PoT through it.
        /// </summary>
        public static TextureTool instance {
            get {
                if (m_instance == null) {
                    m_instance = new TextureTool();
                }
                return m_instance;
            }
        }

        //optimize

        public TextureData Optimize(Texture2D texture, float alphaThreshold = 0f, float scale = 1.0f) {
            // The input texture is never destroyed here; only the trimmed and resized
            // intermediates are cleaned up, and the returned TextureData owns a fresh padded
            // texture.
            TextureData trimTextureData = instance.Trim(texture, alphaThreshold);

            int scaleWidth = Mathf.RoundToInt(scale * trimTextureData.texture.width);
            int scaleHeight = Mathf.RoundToInt(scale * trimTextureData.texture.height);

            // Each size pair is squared to its larger power of two, as PoT will do, so the test
            // below asks whether scaling would shrink the final square.
            int scaleWidthPot = Mathf.NextPowerOfTwo(scaleWidth);
            int scaleHeightPot = Mathf.NextPowerOfTwo(scaleHeight);
            if (scaleWidthPot > scaleHeightPot) {
                scaleHeightPot = scaleWidthPot;
            } else {
                scaleWidthPot = scaleHeightPot;
            }

            int originWidthPot = Mathf.NextPowerOfTwo(trimTextureData.texture.width);
            int originHeightPot = Mathf.NextPowerOfTwo(trimTextureData.texture.height);
            if (originWidthPot > originHeightPot) {
                originHeightPot = originWidthPot;
            } else {
                originWidthPot = originHeightPot;
            }

            TextureData resizeTextureData;
            // Example: trimmed to 300x200 at scale 0.5 gives 150x100, a 256 square, against an
            // unscaled 512 square, so it resizes. At scale 0.9 it gives 270x180, still a 512
            // square, so the resize is skipped and scale becomes 1.
            if (scaleWidthPot < originWidthPot && scaleHeightPot < originHeightPot) {
                resizeTextureData = ResizeByScale(trimTextureData.texture, scale);
            } else {
                resizeTextureData = trimTextureData;//PoT will re-create texture, prevent destroy original texture.
                scale = 1.0f;
            }

            TextureData potTextureData = instance.PoT(resizeTextureData.texture);

            // The original size is the untrimmed input's, not the trimmed texture's.
            potTextureData.config.originalWidth = texture.width;
            potTextureData.config.originalHeight = texture.height;
            potTextureData.config.scale = resizeTextureData.config.scale;
            // The offset uses the requested scale, or 1 when no resize occurred. config.scale holds the per-axis ratio after
            // rounding, which can differ slightly.
            potTextureData.config.trimOffset.x = trimTextureData.config.trimOffset.x * scale;
            potTextureData.config.trimOffset.y = trimTextureData.config.trimOffset.y * scale;

            // A new rect is built so the result shares no rect object with the intermediates
            // cleaned up below; its size is the resized or trimmed image inside the padded square.
            TextureConfigRect newSpriteRect = new TextureConfigRect();
            newSpriteRect.x = resizeTextureData.config.spriteRect.x;
            newSpriteRect.y = resizeTextureData.config.spriteRect.y;
            newSpriteRect.width = resizeTextureData.config.spriteRect.width;
            newSpriteRect.height = resizeTextureData.config.spriteRect.height;
            potTextureData.config.spriteRect = newSpriteRect;

            //Clean Up.
            trimTextureData.CleanUp();
            // Without a resize this is the same object as trimTextureData; CleanUp nulls texture
            // and config on its first call, so this second call does nothing.
            resizeTextureData.CleanUp();

            return potTextureData;
        }

        //Resize

        public TextureData ResizeByScale(Texture2D texture, float newScale) {
            // The scale stored in config is the size actually reached after rounding, per axis,
            // not the requested factor.
            Debug.Log("ResizeByScale " + texture.width + " " + texture.height + " " + newScale);
            
            // Example: a 301-pixel width at 0.3 gives 90.3, rounded to 90, so scale.x becomes
            // 90/301, about 0.299.
            int newWidth = Mathf.RoundToInt(texture.width * newScale);
            int newHeight = Mathf.RoundToInt(texture.height * newScale);

            Debug.Log("newWidth "+newWidth);
            Debug.Log("newHeight "+newHeight);

            TextureConfigScale scale = new TextureConfigScale();
            scale.x = (float)newWidth / texture.width;
            scale.y = (float)newHeight / texture.height;

            Debug.Log("scale.x "+scale.x);
            Debug.Log("scale.y "+scale.y);

            TextureData textureData = new TextureData();
            // The raw bytes go into a new texture of the same size and format, so the source is
            // left as it was; Bilinear then works on the copy, and the sprite rect reads the
            // copy's size afterwards.
            textureData.texture = new Texture2D(texture.width, texture.height, texture.format, false);
            byte[] bytes = texture.GetRawTextureData();
            Debug.Log("bytes.length "+bytes.Length);
            textureData.texture.LoadRawTextureData(bytes);
            textureData.config.scale = scale;

            CYDAVIK.Core.V1.Doodle.TextureScale.Bilinear(textureData.texture, newWidth, newHeight);
            textureData.config.spriteRect.x = 0;
            textureData.config.spriteRect.y = 0;
            textureData.config.spriteRect.width = textureData.texture.width;
            textureData.config.spriteRect.height = textureData.texture.height;

            return textureData;
        }

        /// <summary>
        /// The smaller ratio wins so both sides fit. Example: 800x400 into 256x256 gives ratios
        /// 0.32 and 0.64, so 0.32 and a 256x128 result. A ratio above 1 enlarges the texture.
        /// </summary>
        public TextureData ResizeByMaxWH(Texture2D texture, int maxWidth, int maxHeight) {
            Debug.Log("ResizeByMaxWH " + texture.width + " " + texture.height + " " + maxWidth + " " + maxHeight);

            float ratioWidth = (float)maxWidth / texture.width;
            float ratioHeight = (float)maxHeight / texture.height;

            Debug.Log("ratioWidth " + ratioWidth);
            Debug.Log("ratioHeight " + ratioHeight);

            float ratioResize = ratioHeight;
            if (ratioWidth < ratioHeight) {
                ratioResize = ratioWidth;
            }

            Debug.Log("ratioResize " + ratioResize);

            TextureData textureData = ResizeByScale(texture, ratioResize);
            return textureData;
        }

        //Trim

        public TextureData Trim(Texture2D texture, float alphaThreshold = 0f) {
            // The 0..1 threshold is clamped and mapped to a byte alpha; for example, 0.2 becomes
            // 51.
            alphaThreshold = Mathf.Clamp01(alphaThreshold);
            return Trim(texture, Mathf.RoundToInt(alphaThreshold * 255));
        }

        /// <summary>
        /// Finds the bounding box of pixels whose alpha reaches the threshold, then copies that box
        /// into a new texture. The offset records where the box sat in the source.
        /// </summary>
        public TextureData Trim(Texture2D texture, int alphaThreshold = 0) {

            // GetPixels32 gives rows from the bottom row upward, so index = x + y * width, and y =
            // 0 is the bottom edge.
            Color32[] pixels32 = texture.GetPixels32();
            int oldWidth = texture.width;
            int oldHeight = texture.height;

            Debug.Log("oldWidth " + oldWidth);
            Debug.Log("oldHeight " + oldHeight);

            // The bounds start at the full image, so if no pixel reaches the threshold the whole
            // texture is copied unchanged.
            int minX = 0;
            int maxX = oldWidth-1;
            int minY = 0;
            int maxY = oldHeight-1;

            bool alphaPixel = false;
            // Rows are scanned from the bottom; the first row with any qualifying pixel sets minY.
            for (int loopY = 0; loopY <= oldHeight-1; loopY++) {
                for (int loopX = 0; loopX < oldWidth; loopX++) {
                    int index = loopX + loopY * oldWidth;
                    if (pixels32[index].a >= alphaThreshold) {
                        alphaPixel = true;
                        minY = loopY;
                        break;
                    }
                }

                if (alphaPixel) {
                    break;
                }
            }

            Debug.Log("minY "+minY);

            alphaPixel = false;
            // Rows are scanned from the top down, stopping at minY, for maxY.
            for (int loopY=oldHeight-1; loopY >= minY; loopY--) {
                for (int loopX = 0; loopX < oldWidth; loopX++) {
                    int index = loopX + loopY * oldWidth;
                    if (pixels32[index].a >= alphaThreshold) {
                        alphaPixel = true;
                        maxY = loopY;
                        break;
                    }
                }

                if (alphaPixel) {
                    break;
                }
            }

            Debug.Log("maxY "+maxY);

            alphaPixel = false;
            // Column scans look only inside rows minY..maxY, since pixels outside that band are
            // already known to fall below the threshold.
            for (int loopX = 0; loopX < oldWidth; loopX++) {
                for (int loopY = minY; loopY <= maxY; loopY++) {
                    int index = loopX + loopY * oldWidth;
                    if (index>=pixels32.Length) {
                        Debug.Log("index of out range");
                        Debug.Log("loopX = " + loopX);
                        Debug.Log("loopY = " + loopY);
                        Debug.Log("loopIndex = " + index);
                    }
                    if (pixels32[index].a >= alphaThreshold) {
                        alphaPixel = true;
                        minX = loopX;
                        break;
                    }
                }

                if (alphaPixel) {
                    break;
                }
            }

            alphaPixel = false;
            // This scan counts a pixel only when its alpha is strictly greater than the threshold;
            // the other three scans use greater-or-equal.
            for (int loopX = oldWidth-1; loopX >= minX; loopX--) {
                for (int loopY = minY; loopY <= maxY; loopY++) {
                    int index = loopX + loopY * oldWidth;
                    if (pixels32[index].a > alphaThreshold) {
                        alphaPixel = true;
                        maxX = loopX;
                        break;
                    }
                }

                if (alphaPixel) {
                    break;
                }
            }

            //Copy pixel to new texture.
            int newWidth = maxX - minX + 1;
            int newHeight = maxY - minY + 1;

            TextureData textureData = new TextureData();

            textureData.config.originalWidth = oldWidth;
            textureData.config.originalHeight = oldHeight;
            // The offset is measured from the left and bottom edges of the source image.
            textureData.config.trimOffset.x = minX;
            textureData.config.trimOffset.y = minY;

            textureData.config.spriteRect.x = 0;
            textureData.config.spriteRect.y = 0;
            textureData.config.spriteRect.width = newWidth;
            textureData.config.spriteRect.height = newHeight;

            textureData.texture = new Texture2D(newWidth, newHeight);
            Color32[] newPixels32 = new Color32[newWidth * newHeight];

            int newIndex = 0;
            int oldIndex = 0;
            for (int loopY = 0; loopY < newHeight; loopY++) {
                int y = loopY + minY;
                for (int loopX = 0; loopX < newWidth; loopX++) {
                    int x = loopX + minX;

                    newIndex = loopX + loopY * newWidth;
                    oldIndex = x + y * oldWidth;

                    newPixels32[newIndex] = pixels32[oldIndex];
                }
            }

            textureData.texture.SetPixels32(newPixels32);
            textureData.texture.Apply();

            newPixels32 = null;

            return textureData;
        }

        //PoT

        public TextureData PoT(Texture2D texture) {
            // The source is placed at the bottom-left of a transparent square, and spriteRect
            // keeps its original size.
            Color32[] pixels32 = texture.GetPixels32();
            int oldWidth = texture.width;
            int oldHeight = texture.height;

            // ClosestPowerOfTwo can round down; a smaller result is replaced by the next power of
            // two. Example: 300 gives 256, which is too small, so 512; 200 gives 256.
            int newWidth = Mathf.ClosestPowerOfTwo(texture.width);
            int newHeight = Mathf.ClosestPowerOfTwo(texture.height);
            if (newWidth < oldWidth) {
                newWidth = Mathf.NextPowerOfTwo(oldWidth);
            }
            if (newHeight < oldHeight) {
                newHeight = Mathf.NextPowerOfTwo(oldHeight);
            }

            // The texture is squared to the larger side, so 300x200 ends up as 512x512.
            if (newWidth > newHeight) {
                newHeight = newWidth;
            } else {
                newWidth = newHeight;
            }

            TextureData textureData = new TextureData();

            //Save origin rect of the texture.
            textureData.config.spriteRect.x = 0;
            textureData.config.spriteRect.y = 0;
            textureData.config.spriteRect.width = oldWidth;
            textureData.config.spriteRect.height = oldHeight;

            textureData.texture = new Texture2D(newWidth, newHeight);
            Color32[] newPixels32 = new Color32[newWidth * newHeight];

            int newIndex = 0;
            int oldIndex = 0;
            // Each target pixel is cleared first; only pixels within the source width and height
            // are then copied over.
            for (int loopY = 0; loopY < newHeight; loopY++) {
                int y = loopY;
                for (int loopX = 0; loopX < newWidth; loopX++) {
                    int x = loopX;

                    newIndex = loopX + loopY * newWidth;
                    newPixels32[newIndex] = Color.clear;

                    if (x < oldWidth && y < oldHeight) {
                        oldIndex = x + y * oldWidth;

                        newPixels32[newIndex] = pixels32[oldIndex];
                    }
                }
            }

            textureData.texture.SetPixels32(newPixels32);
            textureData.texture.Apply();

            pixels32 = null;

            return textureData;
        }
    }

    /// <summary>
    /// Pairs a texture with its placement metadata; whoever holds it must call CleanUp to release
    /// the texture.
    /// </summary>
    public class TextureData {
        public Texture2D texture;
        public TextureConfig config;

        public TextureData() {
            config = new TextureConfig();
        }

        /// <summary>
        /// DestroyImmediate frees the texture at once. Both fields are then nulled, so repeated
        /// calls are harmless, but the object cannot be used afterwards.
        /// </summary>
        public void CleanUp() {
            if (texture != null) {
                GameObject.DestroyImmediate(texture);
                texture = null;
            }
            if (config != null) {
                config.CleanUp();
                config = null;
            }
        }
    }

    /// <summary>
    /// Serialized by Newtonsoft.Json into the "&lt;id&gt;.json" file written beside each PNG.
    /// </summary>
    public class TextureConfig {
        public TextureConfigOffset trimOffset;
        public TextureConfigRect spriteRect;
        /// <summary>
        /// The scale starts at 1,1, which Trim and PoT keep, since only ResizeByScale sets it.
        /// </summary>
        public TextureConfigScale scale;
        public int originalWidth;
        public int originalHeight;


        public TextureConfig() {
            trimOffset = new TextureConfigOffset();
            spriteRect = new TextureConfigRect();
            scale = new TextureConfigScale();
            originalWidth = 0;
            originalHeight = 0;
        }

        public void CleanUp() {
            trimOffset = null;
            spriteRect = null;
            scale = null;
        }
    }

    public class TextureConfigRect {
        public int x;
        public int y;
        public int width;
        public int height;

        public TextureConfigRect() {
            x = 0;
            y = 0;
            width = 0;
            height = 0;
        }
    }

    public class TextureConfigScale {
        public float x;
        public float y;

        public TextureConfigScale() {
            x = 1.0f;
            y = 1.0f;
        }
    }

    /// <summary>
    /// The offset is a float because Optimize multiplies the trim offset by the scale.
    /// </summary>
    public class TextureConfigOffset {
        public float x;
        public float y;

        public TextureConfigOffset() {
            x = 0.0f;
            y = 0.0f;
        }
    }

    /// <summary>
    /// Static batch entry points: Test* methods build a single argument string, CLI* methods read
    /// the process command line, and Process* methods run one operation over every listed texture.
    /// </summary>
    public class TextureToolProcess {
        public TextureToolProcess() {

        }

        /// <summary>
        /// The whole set of options sits in one array element; the parser splits on '#', so one
        /// string holds several key-value pairs.
        /// </summary>
        public static void TestCLIPoT() {
            string argsString = string.Empty;
            argsString += "#textures /Users/alex.sample/Documents/_source/textures.txt ";
            argsString += "#destinationPath /Users/alex.sample/Documents/_destination/ ";
            string[] argsSet = new string[]{argsString};
            ProcessCLIPoT(argsSet);
        }

        public static void TestCLIResize() {
            string argsString = string.Empty;
            argsString += "#textures /Users/alex.sample/Documents/_source/textures.txt ";
            argsString += "#destinationPath /Users/alex.sample/Documents/_destination/ ";
            argsString += "#scale 0.9 ";
            string[] argsSet = new string[]{argsString};
            ProcessCLIResize(argsSet);
        }

        public static void TestCLITrim() {
            string argsString = string.Empty;
            argsString += "#textures /Users/alex.sample/Documents/_source/textures.txt ";
            argsString += "#destinationPath /Users/alex.sample/Documents/_destination/ ";
            argsString += "#alphaThreshold 0.1 ";
            string[] argsSet = new string[]{argsString};
            ProcessCLITrim(argsSet);
        }

        public static void TestCLIOptimize() {
            string argsString = string.Empty;
            argsString += "#textures /Users/alex.sample/Documents/_source/textures.txt ";
            argsString += "#destinationPath /Users/alex.sample/Documents/_destination/ ";
            argsString += "#alphaThreshold 0.1 ";
            argsString += "#scale 0.9 ";
            string[] argsSet = new string[]{argsString};
            ProcessCLIOptimize(argsSet);
        }

        /// <summary>
        /// Command-line arguments go to the same parser; each one gets a '#' prefix, so a key and
        /// its value must share one argument, separated by a space.
        /// </summary>
        public static void CLIPot() {
            string[] argsSet = Environment.GetCommandLineArgs();
            ProcessCLIPoT(argsSet);
        }

        public static void CLIResize() {
            string[] argsSet = Environment.GetCommandLineArgs();
            ProcessCLIResize(argsSet);
        }

        public static void CLITrim() {
            string[] argsSet = Environment.GetCommandLineArgs();
            ProcessCLITrim(argsSet);
        }

        public static void CLIOptimize() {
            string[] argsSet = Environment.GetCommandLineArgs();
            ProcessCLIOptimize(argsSet);
        }

        public static void ProcessCLIPoT(string[] argsSet) {
            TextureToolProcessData data = new TextureToolProcessData(argsSet);
            ProcessPoT(data);
        }

        public static void ProcessCLIResize(string[] argsSet) {
            TextureToolProcessData data = new TextureToolProcessData(argsSet);
            ProcessResize(data);
        }

        public static void ProcessCLITrim(string[] argsSet) {
            TextureToolProcessData data = new TextureToolProcessData(argsSet);
            ProcessTrim(data);
        }

        public static void ProcessCLIOptimize(string[] argsSet) {
            TextureToolProcessData data = new TextureToolProcessData(argsSet);
            ProcessOptimize(data);
        }

        /// <summary>
        /// Returns a new empty TextureToolProcessData; argsSet is not read.
        /// </summary>
        static TextureToolProcessData InputArguments(string[] argsSet) {
            TextureToolProcessData processData = new TextureToolProcessData();

            return processData;
        }

        //Optimize

        public static void ProcessOptimize(string jsonPath) {
            // The JSON must deserialize into TextureToolProcessData; JsonLoad returns null for a
            // missing file.
            TextureToolProcessData data = JsonLoad(jsonPath);
            ProcessOptimize(data);
        }

        /// <summary>
        /// One entry is processed at a time: load, optimize, save. The returned list holds the PNG
        /// and JSON paths in the same order as data.textures.
        /// </summary>
        public static List<FilePathData> ProcessOptimize(TextureToolProcessData data) {
            Texture2D texture;

            List<FilePathData> savePaths = new List<FilePathData>();
            int loopLength = data.textures.Length;
            for (int loop=0; loop<loopLength; loop++) {
                TextureToolProcessTexture textureData = data.textures[loop];
                string filePath = textureData.m_sourcePath;
                //load texture
                texture = TextureLoad(filePath);
                TextureData textureResult = TextureTool.instance.Optimize(texture, data.alphaThreshold, data.scale);

                //Save TextureData to drive
                FilePathData savePath = TextureDataSave(textureResult, filePath, data.destinationPath, textureData.m_uniqueId);
                savePaths.Add(savePath);
            }
            return savePaths;
        }

        //Trim

        public static void ProcessTrim(string jsonPath) {
            TextureToolProcessData data = JsonLoad(jsonPath);
            ProcessTrim(data);
        }

        /// <summary>
        /// This is like ProcessOptimize but only trims; the float threshold selects the Trim
        /// overload that clamps and converts to 0..255.
        /// </summary>
        public static void ProcessTrim(TextureToolProcessData data) {
            Texture2D texture;
            {
                int loopLength = data.textures.Length;
                for (int loop=0; loop<loopLength; loop++) {
                    TextureToolProcessTexture textureData = data.textures[loop];
                    string filePath = textureData.m_sourcePath;
                    //load texture
                    texture = TextureLoad(filePath);
                    TextureData textureResult = TextureTool.instance.Trim(texture, data.alphaThreshold);
                    
                    //Save TextureData to drive
                    TextureDataSave(textureResult, filePath, data.destinationPath, textureData.m_uniqueId);
                }
            }
        }

        //Resize

        public static void ProcessResize(string jsonPath) {
            TextureToolProcessData data = JsonLoad(jsonPath);
            ProcessResize(data);
        }

        /// <summary>
        /// This resizes by data.scale with no trim or padding; the saved config holds the per-axis
        /// scale after rounding.
        /// </summary>
        public static void ProcessResize(TextureToolProcessData data) {
            Texture2D texture;
            {
                int loopLength = data.textures.Length;
                for (int loop=0; loop<loopLength; loop++) {
                    TextureToolProcessTexture textureData = data.textures[loop];
                    string filePath = textureData.m_sourcePath;
                    //load texture
                    texture = TextureLoad(filePath);
                    TextureData textureResult = TextureTool.instance.ResizeByScale(texture, data.scale);

                    //Save TextureData to drive
                    TextureDataSave(textureResult, filePath, data.destinationPath, textureData.m_uniqueId);
                }
            }
        }

        //PoT

        public static void ProcessPoT(string jsonPath) {
            TextureToolProcessData data = JsonLoad(jsonPath);
            ProcessPoT(data);
        }

        /// <summary>
        /// This pads each texture to a square power of two; the saved config holds only the sprite
        /// rect of the source image.
        /// </summary>
        public static void ProcessPoT(TextureToolProcessData data) {
            Texture2D texture;
            int loopLength = data.textures.Length;
            {
                for (int loop=0; loop<loopLength; loop++) {
                    TextureToolProcessTexture textureData = data.textures[loop];
                    string filePath = textureData.m_sourcePath;
                    //load texture
                    texture = TextureLoad(filePath);
                    TextureData textureResult = TextureTool.instance.PoT(texture);

                    //Save TextureData to drive
                    TextureDataSave(textureResult, filePath, data.destinationPath, textureData.m_uniqueId);
                }
            }
        }


        //Save TextureData to drive

        public static FilePathData TextureDataSave(TextureData textureData, string sourcePath, string destinationPath, string uniqueId) {
            // The files are named after the unique id alone, so two entries sharing an id
            // overwrite each other's PNG and JSON.
            FilePathData savePaths = new FilePathData();

            //save the texture
            string destinationTexture = string.Format("{0}/{1}.png", destinationPath, uniqueId);
            TextureSave(textureData.texture, destinationTexture);
            savePaths.m_texturePath = destinationTexture;

            //save config
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(textureData.config);
            string destinationJson = string.Format("{0}/{1}.json", destinationPath, uniqueId);
            JsonSave(json, destinationJson);
            savePaths.m_jsonPath = destinationJson;

            return savePaths;
        }

        //Load and Save functions

        public static Texture2D TextureLoad(string filePath) {
            // A 2x2 texture is only a placeholder; LoadImage replaces its size and format with the
            // decoded image. A missing file gives null.
            Texture2D texture = null;
            if (File.Exists(filePath)) {
                byte[] bytes = File.ReadAllBytes(filePath);
                texture = new Texture2D(2, 2);
                texture.LoadImage(bytes);
            }
            return texture;
        }

        public static void TextureSave(Texture2D texture, string fileName) {
            Debug.Log("TextureSave = " + fileName);
            File.WriteAllBytes(fileName, texture.EncodeToPNG());
        }

        public static void JsonSave(string json, string fileName) {
            Debug.Log("JsonSave = " + fileName);
            File.WriteAllText(fileName, json);
        }

        /// <summary>
        /// A missing file is logged and returns null rather than throwing.
        /// </summary>
        public static TextureToolProcessData JsonLoad(string fileName) {
            if (!File.Exists(fileName)) {
                Debug.Log(fileName + " does not exists.");
                return null;
            }

            string json = File.ReadAllText(fileName);
            TextureToolProcessData data = Newtonsoft.Json.JsonConvert.DeserializeObject<TextureToolProcessData>(json);
            return data;
        }
    }

    /// <summary>
    /// Batch settings filled either by JSON deserialization or by the argument parser below;
    /// options not given keep their defaults, so scale and alphaThreshold stay 0.
    /// </summary>
    public class TextureToolProcessData {
        public TextureToolProcessTexture[] textures;
        public string destinationPath;
        public float alphaThreshold;
        public float scale;

        public TextureToolProcessData() {

        }

        /// <summary>
        /// Every element is prefixed with '#', and the joined line is split on '#'. In each piece,
        /// the first space-separated word is the key and the second is the value. Example: "#scale
        /// 0.9 " yields key "scale" and value "0.9".
        /// </summary>
        public TextureToolProcessData(string[] argsSet) {
            string argsLine = string.Empty;
            for (int loop=0; loop<argsSet.Length; loop++) {
                argsLine += "#" + argsSet[loop];
            }
            char[] splitToken = new char[]{'#'};
            char[] spaceToken = new char[]{' '};

            string[] argsList = argsLine.Split(splitToken);
            for (int loop=0; loop<argsList.Length; loop++) {
                string argsString = argsList[loop].Trim();
                // Splitting on single spaces means a value containing a space is cut at that
                // space, and a doubled space leaves an empty value.
                string[] keyAndValue = argsString.Split(spaceToken);
                string key = null;
                string value = null;
                if (keyAndValue.Length>=1) {
                    key = keyAndValue[0];
                }
                if (keyAndValue.Length>=2) {
                    value = keyAndValue[1];
                }

                Debug.Log("key="+key+"= "+value);

                // Keys are matched without regard to case; empty pieces and unknown keys, such as
                // other command-line flags, fall to default.
                switch (key.ToLower()) {
                    case "scale":
                    scale = Convert.ToSingle(value);
                    Debug.Log("scale = " + scale);
                    break;
                    case "alphathreshold":
                    alphaThreshold = Convert.ToSingle(value);
                    Debug.Log("alphaThreshold = " + alphaThreshold);
                    break;
                    case "destinationpath":
                    destinationPath = value;
                    Debug.Log("destinationPath = " + destinationPath);
                    break;
                    case "textures":
                    textures = LoadTexturePaths(value);
                    break;
                    default:
                    break;
                }
            }
        }

        /// <summary>
        /// Each line holds an id and a source path separated by one space. Blank lines, lines with
        /// one word, and lines whose id or path is empty are skipped. A missing list file yields an
        /// empty array.
        /// </summary>
        public TextureToolProcessTexture[] LoadTexturePaths(string filePath) {
            string text = string.Empty;
            if (File.Exists(filePath)) {
                text = File.ReadAllText(filePath);
            } else {
                Debug.Log(filePath + " does not exists.");
            }

            char[] splitToken = new char[]{'\n'};
            string[] lines = text.Split(splitToken);

            List<TextureToolProcessTexture> texturesList = new List<TextureToolProcessTexture>();

            for (int loop=0; loop<lines.Length; loop++) {
                // Trim also removes a trailing '\r', so files with Windows line endings parse the
                // same way.
                string line = lines[loop].Trim();
                char[] spaceToken = new char[]{' '};

                string[] words = line.Split(spaceToken);
                TextureToolProcessTexture processTexture = new TextureToolProcessTexture();
                // A path containing spaces keeps only its first word, since words[1] is taken as
                // the whole path.
                if (words.Length>1) {
                    processTexture.m_uniqueId = words[0].Trim();
                    processTexture.m_sourcePath = words[1].Trim();
                    if (processTexture.m_uniqueId.Length>0 && processTexture.m_sourcePath.Length>0) {
                        texturesList.Add(processTexture);
                    }
                }
            }

            return texturesList.ToArray();
        }
    }

    public class TextureToolProcessTexture {
        public string m_uniqueId;
        public string m_sourcePath;

        public TextureToolProcessTexture() {

        }
    }

    /// <summary>
    /// These are the two files written for one texture, as returned by TextureDataSave.
    /// </summary>
    public class FilePathData {
        public string m_texturePath;
        public string m_jsonPath;

        public FilePathData() {

        }
    }
}

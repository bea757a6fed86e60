/*
 * Static helpers shared across the offline screens. They cover hierarchy and rectangle queries,
 * random and easing math, size and name formatting, camera-to-texture capture, solid-color
 * textures, sound playback through UnityAudioPlayerController, and binary file saving and loading.
 * Delayed sounds are the one piece of shared state. PlaySoundDelayed records each config in
 * m_delayedSounds, and the queued coroutine plays a config only if it is still listed. StopSound
 * removes a waiting config, so stopping before the delay ends cancels the sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.UnityAudio.V1;

namespace CYDAVIK.OfflineExperience
{
    public static class Utilities
    {
        /// <summary>
        /// Checks only ancestors, starting at the direct parent and never the transform itself.
        /// Returns the nearest ancestor that has T, or null once the root is passed.
        /// </summary>
        public static Transform FindFirstParentWithComponent<T>(Transform transform) where T : class
        {
            while (transform.parent != null)
            {
                T found = transform.parent.gameObject.GetComponent<T>();
                if (found != null)
                    return transform.parent;
                else
                    transform = transform.parent;
            }
            return null;
        }

        public static float RandomFloat(float minimum, float maximum)
        {
            return UnityEngine.Random.Range(minimum, maximum);
        }

        public static float RandomFloatAndSign(float minimum, float maximum)
        {
            return UnityEngine.Random.Range(minimum, maximum) * RandomSign();
        }

        public static bool RandomBool()
        {
            // Integer Range excludes its max, so this yields 0 or 1 with equal odds.
            return UnityEngine.Random.Range(0, 2) == 0;
        }

        public static float RandomSign()
        {
            return RandomBool() ? -1 : 1;
        }

        public static float EaseInOut(float value)
        {
            // Smooth start and end: 0 maps to 0, 0.5 to 0.5 and 1 to 1.
            return (1.0f - Mathf.Cos(value * Mathf.PI)) * 0.5f;
        }

        public static float EaseIn(float value)
        {
            // 0 maps to 0 and 1 to 1, with the slope growing toward the end.
            return 1.0f - Mathf.Cos(value * Mathf.PI * 0.5f);
        }

        public static float EaseOut(float value)
        {
            // Equal to sin(value·π/2): 0 maps to 0 and 1 to 1, with the fastest change at the
            // start.
            return -Mathf.Cos(0.5f * Mathf.PI + value * Mathf.PI * 0.5f);
        }

        public static string FormatStorageSize(long size)
        {
            return FormatStorageSize(size, string.Empty, string.Empty);
        }

        public static string FormatStorageSize(long size, string decorationPrefix)
        {
            return FormatStorageSize(size, decorationPrefix, string.Empty);
        }

        public static string FormatStorageSize(long size, string decorationPrefix, string decorationPostfix)
        {
            return FormatStorageSize(size, decorationPrefix, decorationPostfix, false);
        }

        /// <summary>
        /// KB divides by 1024, while MB and GB divide by powers of ten. The prefix goes between the
        /// number and the unit, and the postfix goes after. Example: 1,500,000 bytes gives "1.5MB",
        /// or "2MB" when rounded; Math.Round sends halves to the even integer, so 2.5 becomes 2.
        /// Sizes under 1,000,000 are shown in KB, so 512 gives "0.5KB".
        /// </summary>
        public static string FormatStorageSize(long size, string decorationPrefix, string decorationPostfix, bool round)
        {
            double kiloBytes = 1024.0;
            double megaBytes = 1000000.0;
            double gigaBytes = 1000000000.0;
            double roundedSize = 0.0;
            string sizeType = null;
            if (size >= gigaBytes)
            {
                roundedSize = size / gigaBytes;
                sizeType = "GB";
            }
            else if (size >= megaBytes)
            {
                roundedSize = size / megaBytes;
                sizeType = "MB";
            }
            else
            {
                roundedSize = size / kiloBytes;
                sizeType = "KB";
            }

            return round
                ? (Math.Round(roundedSize).ToString("N0") + decorationPrefix + sizeType + decorationPostfix)
                : (roundedSize.ToString("N1") + decorationPrefix + sizeType + decorationPostfix);
        }

        public static Rect calculateWorldRect(RectTransform transform)
        {
            Vector3[] corners = new Vector3[4];
            transform.GetWorldCorners(corners);

            // Taking the min and max over all four world corners gives an axis-aligned box even
            // when the rect is rotated.
            float xMin = Mathf.Min(Mathf.Min(Mathf.Min(corners[0].x, corners[1].x), corners[2].x), corners[3].x);
            float xMax = Mathf.Max(Mathf.Max(Mathf.Max(corners[0].x, corners[1].x), corners[2].x), corners[3].x);

            float yMin = Mathf.Min(Mathf.Min(Mathf.Min(corners[0].y, corners[1].y), corners[2].y), corners[3].y);
            float yMax = Mathf.Max(Mathf.Max(Mathf.Max(corners[0].y, corners[1].y), corners[2].y), corners[3].y);

            return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
        }

        public static bool testOverlap(RectTransform a, RectTransform b)
        {
            Rect aXform = calculateWorldRect(a);
            Rect bXform = calculateWorldRect(b);
            // Compares the world-space bounding boxes, so rotated rects may overlap here even
            // where their shapes do not.
            return aXform.Overlaps(bXform);
        }

        public static RenderTexture CreateFullScreenRenderTexture(Camera camera)
        {
            int screenWidth = camera.pixelWidth;
            int screenHeight = camera.pixelHeight;
            // Uses a 24-bit depth buffer and 16-bit RGB565 color with no alpha channel.
            RenderTexture renderTexture = new RenderTexture(screenWidth, screenHeight, 24, RenderTextureFormat.RGB565);
            renderTexture.Create();
            return renderTexture;
        }

        /// <summary>
        /// Renders to a render texture of the size of the current screen
        /// </summary>
        public static RenderTexture RenderCameraToTexture(Camera camera)
        {
            RenderTexture renderTexture = null;
            RenderCameraToTexture(camera, ref renderTexture);
            return renderTexture;
        }

        public static void RenderCameraToTexture(Camera camera, ref RenderTexture renderTexture)
        {
            // A null texture gets created. An existing texture is reused unless its size differs
            // from the camera's pixel size, in which case it is released and replaced through the
            // ref parameter.
            if (renderTexture == null)
            {
                renderTexture = CreateFullScreenRenderTexture(camera);
            }
            else
            {
                int screenWidth = camera.pixelWidth;
                int screenHeight = camera.pixelHeight;

                if (renderTexture.width != screenWidth || renderTexture.height != screenHeight)
                {
                    renderTexture.DiscardContents();
                    renderTexture.Release();
                    renderTexture = CreateFullScreenRenderTexture(camera);
                }
            }

            // Ok, now let's tell the camera to render to the texture we've just created.
            var currentTarget = camera.targetTexture;
            // The camera's previous target is restored after the manual render, so its usual
            // output is unaffected.
            camera.targetTexture = renderTexture;
            // Manually render the camera now.
            camera.Render();

            camera.targetTexture = currentTarget;
        }

        public static Texture2D CreateBlankAvatarTexture()
        {
            return CreateTexture(new Color(1f, 1f, 1f, 0f), 1, 1);
        }

        public static Texture2D CreateTransparentTexture(int width, int height)
        {
            return CreateTexture(new Color(1f, 1f, 1f, 0f), width, height);
        }

        public static Texture2D CreateTexture(Color color, int width, int height)
        {
            Color[] colors = new Color[width * height];
            for (int i = 0; i < width * height; i++)
                colors[i] = color;

            Texture2D texture;
            // A fully opaque color gets RGB24, which has no alpha; any other alpha needs ARGB32.
            if (color.a == 1f)
                texture = new Texture2D(width, height, TextureFormat.RGB24, false);
            else
                texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
            texture.SetPixels(colors);
            // Apply uploads the pixels set on the CPU to the GPU texture.
            texture.Apply();
            return texture;
        }

        public static SoundConfigParamObject PlaySound(string path)
        {
            return PlaySound(path, AudioGroupType.EFFECT_AUDIO);
        }

        public static SoundConfigParamObject PlaySound(string path, AudioGroupType audioGroupType)
        {
            // A null or empty path returns null and nothing plays. With no player instance, the
            // config is still returned but never handed to a player.
            if (!string.IsNullOrEmpty(path))
            {
                SoundConfigParamObject config = new SoundConfigParamObject(path);
                config.m_destroyAfterPlaying = true;
                config.m_isPlayOnLoad = true;
                config.m_playOneShot = true;
                config.m_isPlayedThroughSceneLoad = true;
                config.m_groupType = audioGroupType;
                config.m_isKeepAlive = true;

                if (UnityAudioPlayerController.instance != null)
                    UnityAudioPlayerController.instance.PreloadSound(config);
                return config;
            }
            return null;
        }

        /// <summary>
        /// Configs still waiting out their delay. This static list is shared by all callers and is
        /// emptied by queueSound and StopSound.
        /// </summary>
        private static List<SoundConfigParamObject> m_delayedSounds = new List<SoundConfigParamObject>();
        public static SoundConfigParamObject PlaySoundDelayed(string path, float delay, MonoBehaviour context)
        {
            return PlaySoundDelayed(path, delay, context, AudioGroupType.EFFECT_AUDIO);
        }

        public static SoundConfigParamObject PlaySoundDelayed(string path, float delay, MonoBehaviour context, AudioGroupType audioGroupType)
        {
            if (!string.IsNullOrEmpty(path))
            {
                SoundConfigParamObject config = new SoundConfigParamObject(path);
                config.m_destroyAfterPlaying = true;
                config.m_isPlayOnLoad = true;
                config.m_playOneShot = true;
                config.m_isPlayedThroughSceneLoad = true;
                config.m_groupType = audioGroupType;
                config.m_isKeepAlive = true;

                m_delayedSounds.Add(config);
                // The coroutine runs on context. If that object is destroyed or deactivated first,
                // the config stays in the list and never plays.
                context.StartCoroutine(queueSound(config, delay));
                return config;
            }
            return null;
        }

        private static System.Collections.IEnumerator queueSound(SoundConfigParamObject config, float delay)
        {
            yield return new WaitForSeconds(delay);
            // This check is how a StopSound call during the wait cancels the sound.
            if(m_delayedSounds.Contains(config))
            {
                m_delayedSounds.Remove(config);
                UnityAudioPlayerController.instance.PreloadSound(config);
            }
        }

        public static void StopSound(SoundConfigParamObject config)
        {
            if (config != null)
            {
                // Remove returns true for a sound that is still waiting, which cancels it without
                // reaching the player. Otherwise the sound is stopped on the player, and any
                // exception is logged rather than thrown.
                if (!m_delayedSounds.Remove(config))
                {
                    try
                    {
                        UnityAudioPlayerController.instance.StopSound(config, false);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.ToString());
                    }
                }
            }
        }

        public static string FormatNumber(int number)
        {
            // "n0" adds group separators and no decimals, so 1234567 becomes "1,234,567" under an
            // English culture.
            return string.Format("{0:n0}", number);
        }

        public static string FormatFirstName(string name)
        {
            // handle first names that are emptied out until display name is properly loaded
            if (string.IsNullOrEmpty(name))
                return "Me";

            // Only the first character is uppercased, so "abc" becomes "Abc". A one-character name
            // is returned unchanged.
            return (name.Length > 1) ? (char.ToUpper(name[0]) + name.Substring(1)) : name;
        }

        public static bool SerializeToFile<T>(string filename, T data)
        {
            try
            {
                // The data is serialized to a random temporary file first, so a failed serialize
                // leaves the existing target untouched.
                string tempFilePath = System.IO.Path.Combine(Application.persistentDataPath, System.IO.Path.GetRandomFileName());
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                using (System.IO.FileStream fileStream = System.IO.File.Create(tempFilePath))
                {
                    binaryFormatter.Serialize(fileStream, data);
                    fileStream.Close();
                }

                // File.Delete does not throw when the target is missing, so a first save still
                // succeeds. Any exception is logged and false is returned.
                System.IO.File.Delete(filename);
                System.IO.File.Move(tempFilePath, filename);
                return true;
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
            return false;
        }

        public static bool DeserializeFromFile<T>(string filename, ref T data)
        {
            try
            {
                // A missing file or a failed read returns false and leaves data as it was; data is
                // assigned only after a successful cast.
                if (System.IO.File.Exists(filename))
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    using (System.IO.FileStream fileStream = System.IO.File.Open(filename, System.IO.FileMode.Open))
                    {
                        data = (T)binaryFormatter.Deserialize(fileStream);
                        fileStream.Close();
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
            return false;
        }

        public static System.Collections.IEnumerator executeFromCoroutine(Action action)
        {
            // Waits one frame before running the action.
            yield return null;
            action();
        }
    }
}

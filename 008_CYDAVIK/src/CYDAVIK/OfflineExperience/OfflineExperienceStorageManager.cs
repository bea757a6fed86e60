using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.Utils.V2;

namespace CYDAVIK.OfflineExperience
{
    /// <summary>
    /// Handles storage of offline resources. 
    /// All textures are being stored on the instructor's device.
    /// </summary>
    public class OfflineExperienceStorageManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake. The last instance to wake wins.
        /// </summary>
        public static OfflineExperienceStorageManager instance { get; private set; }

        // Texture extension that will be used for saving image to device
        private readonly string IMAGE_EXTENSION = ".png";

        private void Awake()
        {
            instance = this;
        }

        // 
        // SAVE / LOAD
        //
        #region Save / Load
        /// <summary>
        /// Saves image to device so it can be loaded when the experience is started in an 
        /// offline scenario.
        /// </summary>
        /// <param name="texture">Texture to save.</param>
        /// <param name="p_activityId">Activtiy's id.</param>
        public void SaveTexture(Texture2DReadable texture, string p_activityId)
        {
            // Uses the readable wrapper's texture, since EncodeToPNG needs pixel data available on
            // the CPU.
            SaveTextureToFile(texture.texture, p_activityId);
        }

        /// <summary>
        /// Loads image stored on the device and applies it on target image.
        /// </summary>
        /// <param name="p_activityId">Activity id of of activity that needs loading.</param>
        /// <param name="p_onLoadComplete">Called when image is loaded to apply it to the image.</param>
        public void LoadSprite(string p_activityId, Action<Sprite> p_onLoadComplete)
        {
            // Loads asynchronously. The callback runs in a later frame on this component's
            // coroutine.
            StartCoroutine(LoadSpriteFromFile(p_activityId, p_onLoadComplete));
        }

        /// <summary>
        /// Checks if sprite exists in persistent data.
        /// </summary>
        /// <param name="p_activityId">Activity ud.</param>
        /// <returns>True if sprite with specified activity id exists. False if otherwise.</returns>
        public bool SpriteExists(string p_activityId)
        {
            return FileExists(p_activityId);
        }

        // SAVE
        private void SaveTextureToFile(Texture2D p_texture, string p_fileName)
        {
            byte[] bytes = p_texture.EncodeToPNG();
            // FileMode.Create overwrites any earlier image for the same activity id. The path is
            // <persistentDataPath>/<id>.png.
            FileStream file = File.Open(Application.persistentDataPath + "/" + p_fileName + IMAGE_EXTENSION, FileMode.Create);
            BinaryWriter binary = new BinaryWriter(file);
            binary.Write(bytes);
            // Only the stream is closed, and it is not closed if Write throws.
            file.Close();
        }

        // LOAD
        private IEnumerator LoadSpriteFromFile(string p_fileName, Action<Sprite> p_onLoadComplete)
        {
            WWW www = new WWW("file://" + Application.persistentDataPath + "/" + p_fileName + IMAGE_EXTENSION);
            yield return www;
            // A missing file is not checked for here. Call SpriteExists first.
            Texture2D tex = www.CreateTexture(false, TextureFormat.ARGB32);
            // The pivot is the bottom-left corner, with one pixel per unit, so the sprite size
            // matches the image in pixels.
            p_onLoadComplete(Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero, 1f));
        }

        // FILE EXISTS
        private bool FileExists(string p_fileName)
        {
            return File.Exists(Application.persistentDataPath + "/" + p_fileName + IMAGE_EXTENSION);
        }
        #endregion
    }
}

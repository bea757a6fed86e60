/*
 * Payload is a JSON-mapped base whose optional error object carries an integer code, and
 * subclasses may expose a richer error through GetErrorObject. The other classes derive from
 * UnityEngine.Object only to hold a loaded string, byte array, texture or sprite behind a
 * read-only property. This lets such results travel where a UnityEngine.Object is expected.
 */
using System;
using CYDAVIK.Core.V1;
using CYDAVIK.Core.Utils.V2;
using Newtonsoft.Json;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.Serialization;
using UnityEngine.Networking;

namespace CYDAVIK.WebServices.V1
{
    [System.Serializable]
    public class Payload
    {
        /// <summary>
        /// Json.NET fills this from the "error" key; it stays null when the response has no such
        /// key.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("error")]
        public ErrorCode m_error;

        /// <summary>
        /// The base returns null, so callers get an error object only from subclasses that override
        /// this.
        /// </summary>
        public virtual IEndpointError GetErrorObject()
        {
            return null;
        }
    }

    public class ErrorCode
    {
        [Newtonsoft.Json.JsonProperty("code")]
        public int m_code;
    }

    public class RuntimeTextAsset : UnityEngine.Object
    {
        private string m_text;

        public RuntimeTextAsset()
        {
        }

        public RuntimeTextAsset(string text)
        {
            m_text = text;
        }

        public string text
        {
            get { return m_text; }
        }
    }

    public class RuntimeBytesAsset : UnityEngine.Object
    {
        private byte[] m_bytes;

        public RuntimeBytesAsset()
        {
        }

        public RuntimeBytesAsset(byte[] bytes)
        {
            m_bytes = bytes;
        }

        public byte[] bytes
        {
            get { return m_bytes; }
        }
    }

    public class Texture2DReadable : UnityEngine.Object
    {
        private Texture2D m_texture;

        public Texture2DReadable(UnityEngine.WWW www)
        {
            m_texture = www.CreateTexture(false, TextureFormat.ARGB32, false);
        }

        public Texture2D texture
        {
            get { return m_texture; }
        }
    }

    public class SpriteReadable : UnityEngine.Object
    {
        private Sprite m_sprite;

        public SpriteReadable(WWW www, Vector2 pivot)
        {
            m_sprite = www.CreateSprite(false, pivot);
        }

        public Sprite sprite
        {
            get { return m_sprite; }
        }
    }
}

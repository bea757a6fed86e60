/*
 * Describes one asset load: a URL, a sprite pivot and a callback receiving a flag, the asset and
 * this request, plus optional parameters stored by key.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using UnityEngine;

namespace CYDAVIK.WebServices.V1
{
    public class LoadWebAssetRequest<T> where T : UnityEngine.Object
    {
        public string m_url;
        public Action<bool, T, LoadWebAssetRequest<T>> m_callback;
        public Vector2 m_pivot;
        Dictionary<string, object[]> m_callbackParams;

        /// <summary>
        /// Ignores a null or empty key or null parameters, creates the map on first use, and keeps
        /// the first array stored for a key, dropping later ones.
        /// </summary>
        public void AddCallbackParams(string key, object[] parameters)
        {
            if (string.IsNullOrEmpty(key) || parameters == null)
            {
                return;
            }

            if(m_callbackParams == null)
            {
                m_callbackParams = new Dictionary<string, object[]>();
            }

            if(!m_callbackParams.ContainsKey(key))
            {
                m_callbackParams.Add(key, parameters);
            }
        }

        /// <summary>
        /// Returns null for an empty key, before any parameters were added, or for an unknown key.
        /// </summary>
        public object[] GetParams(string key)
        {
            if(string.IsNullOrEmpty(key) || m_callbackParams == null || !m_callbackParams.ContainsKey(key))
                return null;
            return m_callbackParams[key];
        }
    }
}

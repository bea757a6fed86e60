/*
 * Base for data-driven UI elements. LoadPrefab records the parent and style, then asks
 * BundleStorage to instantiate the prefab at m_prefabPath, passing OnPrefabLoaded as the callback
 * and this element as sender. On success, Init reparents the instance and sets
 * m_localPathTransform, which subclasses read after calling base.Init. On failure, only an error
 * is logged.
 */
using CYDAVIK.Assets.V2;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.DDPS
{
    [System.Serializable]
    public abstract class DDPSElement : ScriptableObject
    {
        public int m_sortID;
        public string m_prefabPath;
        public string m_localPath;
        public string m_analyticsString;
        public DDPSColor m_color;
        public List<string> m_scripts;

        protected Transform m_localPathTransform;

        [SerializeField]
        protected DDPSStyleDef m_styleDef;

        private Transform m_parentTransform;

        public virtual void OverrideAtPath()
        {
        }

        public virtual void SendAnalytics()
        {
        }

        public void LoadPrefab(Transform p_parent = null, DDPSStyleDef p_styleDef = null)
        {   
            // Kept in fields because Init, reached through the load callback, receives only the
            // instance transform.
            m_parentTransform = p_parent;
            m_styleDef = p_styleDef;

            CYDAVIK.Assets.V2.BundleStorage.instance.GetInstantiatedGameObject(
                m_prefabPath, OnPrefabLoaded, null, this,
                false, false, CYDAVIK.Assets.V2.AssetSourceType.REGULAR, false);
        }

        public virtual void OnPrefabLoaded(bool isSuccess, UnityEngine.GameObject go, CYDAVIK.Assets.V2.AssetBundleRequest request)
        {
            if (isSuccess)
            {
                Init(go.transform);
            }
            else
            {
                // The try keeps a failure while building the message, such as a null request, from
                // escaping the callback; it is logged instead.
                try
                {
                    Debug.LogError("Error loading prefab: " + request.assetName);
                }
                catch(Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }

        public virtual void Init(Transform p_prefab)
        {
            // Assigning Transform.parent keeps the instance's world position.
            p_prefab.parent = m_parentTransform;

            if (!string.IsNullOrEmpty(m_localPath))
            {
                // Find returns null when the path does not exist, leaving m_localPathTransform
                // null for subclasses.
                m_localPathTransform = p_prefab.Find(m_localPath);
            }
            else
            {
                m_localPathTransform = p_prefab;
            }
        }
    }
}

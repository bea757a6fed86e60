/*
 * Abstract MonoBehaviour that stores named Unity objects in a list, along with package metadata.
 * Concrete package types only inherit this behaviour. Lookups scan the list linearly by m_name and
 * use the first match. Initialize replaces both fields with fresh empty ones, so content added
 * earlier is dropped.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace CYDAVIK.Core.V1.Bundles
{
    [Serializable]
    public abstract class BundlePackage : MonoBehaviour
    {
        /// <summary>
        /// Pairs a lookup name with the object it returns.
        /// </summary>
        [Serializable]
        public class BundleObject
        {
            public string m_name;
            public UnityEngine.Object m_object;

            public BundleObject(string name, UnityEngine.Object obj)
            {
                m_name = name;
                m_object = obj;
            }
        }

        [SerializeField]
        protected List<BundleObject> m_bundle;

        [SerializeField]
        protected BundlePackageMetadata m_metadata;

        public List<BundleObject> bundle
        {
            get
            {
                return m_bundle;
            }
        }

        public BundlePackageMetadata metadata
        {
            get
            {
                return m_metadata;
            }
        }

        /// <summary>
        /// Throws if m_bundle was never assigned.
        /// </summary>
        public int fileCount
        {
            get
            {
                return m_bundle.Count;
            }
        }

        public virtual void Initialize()
        {
            m_bundle = new List<BundleObject>();
            m_metadata = new BundlePackageMetadata();
        }

        /// <summary>
        /// Searches twice by name. A missing name is logged and yields null.
        /// </summary>
        public virtual UnityEngine.Object GetAsset(string assetKey)
        {
            if(bundle.Find(x=>x.m_name == assetKey)!=null)
            {
                UnityEngine.Object obj = bundle.Find(x => x.m_name == assetKey).m_object;
                return obj;
            }

            Debug.LogError("Bundle package does not contain asset with name " + assetKey);
            return null;
        }

        /// <summary>
        /// Assigning false to aSync first sends every call down the synchronous branch.
        /// </summary>
        public virtual void GetAsset<T>(string assetName, Action<T> success, Action<string> fail, bool aSync = false) where T : class
        {
            aSync = false;

            if (aSync)
            {
                StartCoroutine(GetAssetAsync<T>(assetName, success, fail));
            }
            else
            {
                // The as cast yields null for a type mismatch, and success still receives it; e.g.
                // asking for a Texture2D when an AudioClip is stored passes null.
                if (bundle.Find(x => x.m_name == assetName) != null)
                {
                    T obj = bundle.Find(x => x.m_name == assetName).m_object as T;
                    if (success != null)
                    {
                        success(obj);
                    }
                }
                else
                {
                    if (fail != null)
                    {
                        fail("Asset not found");
                    }
                }
            }
        }

        /// <summary>
        /// Runs both callbacks before its first yield, so as a coroutine it finishes within the
        /// StartCoroutine call.
        /// </summary>
        protected virtual IEnumerator GetAssetAsync<T>(string assetName, Action<T> success, Action<string> fail) where T : class
        {
            if (bundle.Find(x => x.m_name == assetName) != null)
            {
                T obj = bundle.Find(x => x.m_name == assetName).m_object as T;
                if (success != null)
                {
                    success(obj);
                }
            }
            else
            {
                if (fail != null)
                {
                    fail("Asset not found");
                }
            }

            yield break;
        }

        /// <summary>
        /// Duplicates are detected by object reference, not by name. Two different objects named
        /// "icon" are both added, and lookups then return the first.
        /// </summary>
        public void AddFile(UnityEngine.Object file)
        {
            if(bundle.Find(x=>x.m_object == file)==null)
            {
                bundle.Add(new BundleObject(file.name, file));
            }
            else
            {
                Debug.LogError("Package already contains asset with key:" + file.name);
            }
        }
    }
}

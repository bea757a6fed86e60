/*
 * Root container for a page. On a successful load it runs the base Init flow, which loads its
 * children, then adds components named in m_scripts to the page instance. Unlike the base
 * container, it hands its style definition to every child, so buttons, images and text pick up
 * page styling. A failed load is dropped without logging, because the base handler is not called.
 */
using UnityEngine;
using Newtonsoft.Json;
using System;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Assets.V2;

namespace CYDAVIK.DDPS
{
    [System.Serializable]
    public class DDPSPage : DDPSContentLayoutContainer
    {
        public string m_pageID;

        public override void OnPrefabLoaded(bool isSuccess, UnityEngine.GameObject go, CYDAVIK.Assets.V2.AssetBundleRequest request)
        {
            if (isSuccess)
            {
                base.OnPrefabLoaded(isSuccess, go, request);
                // sender is the element passed to LoadPrefab, which is this page.
                DDPSPage page = (DDPSPage)request.sender;
                AddScripts(page, go);
            }
        }

        protected override void LoadElements(Transform p_prefab)
        {
            if (m_elements != null)
            {
                Transform localP = p_prefab;

                if (!string.IsNullOrEmpty(m_localPath))
                {
                    localP = localP.Find(m_localPath);
                }

                localP = localP ?? p_prefab.transform;

                for (int i = 0; i < m_elements.Count; i++)
                {
                    // Passing m_styleDef is the only difference from the base LoadElements.
                    m_elements[i].LoadPrefab(localP, m_styleDef);
                }
            }
        }

        private void AddScripts(DDPSPage p_page, GameObject go)
        {
            // m_scripts.Count is read, so m_scripts must not be null.
            if (go != null && p_page.m_scripts.Count > 0)
            {
                foreach (string scriptType in p_page.m_scripts)
                {
                    GameObject localGO = go;

                    if (!string.IsNullOrEmpty(p_page.m_localPath))
                    {
                        // A missing path keeps the page root as the target.
                        Transform localT = go.transform.Find(p_page.m_localPath);
                        if (localT != null && localT.gameObject != null)
                        {
                            localGO = localT.gameObject;
                        }
                    }

                    // Type.GetType needs an assembly-qualified name unless the type lives in the
                    // calling assembly or mscorlib.
                    localGO.AddComponent((Type.GetType(scriptType)));
                }
            }
        }
    }
}

/*
 * Container element that loads each child element's prefab once its own prefab is placed. Children
 * go under the transform at m_localPath, or under its own prefab root when that path is empty or
 * not found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace CYDAVIK.DDPS
{
    [System.Serializable]
    public class DDPSContentLayoutContainer : DDPSElement
    {
        public int m_elementSortIndex;
        public List<DDPSElement> m_elements;
        
        public override void Init(Transform p_prefab)
        {
            base.Init(p_prefab);
            LoadElements(p_prefab);   
        }

        protected virtual void LoadElements(Transform p_prefab)
        {
            if (m_elements != null)
            {
                Transform localP = p_prefab;

                if (!string.IsNullOrEmpty(m_localPath))
                {
                    localP = localP.Find(m_localPath);
                }

                // Find returns null for a missing path, so children fall back to the prefab root.
                localP = localP ?? p_prefab.transform;

                for (int i = 0; i < m_elements.Count; i++)
                {
                    // No style definition is passed here, so children loaded by this container get
                    // a null m_styleDef.
                    m_elements[i].LoadPrefab(localP);
                }
            }
        }
    }
}

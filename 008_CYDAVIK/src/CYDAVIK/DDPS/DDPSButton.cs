/*
 * Builds a clickable element on top of the base prefab setup. After base Init finds the local-path
 * transform, AddListeners gets or adds a Unity Button there and subscribes each click action's
 * OnClick. AssignColorBlock then picks the button colors: the element's own color block wins.
 * Otherwise the style definition's global block is used, swapped for the back-button block when
 * any action is exactly a DDPSNativeBack. OnDestroy clears the button's listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using CYDAVIK.Assets.V2;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DDPS
{
    [System.Serializable]
    public class DDPSButton : DDPSElement
    {
        public List<DDPSClickAction> m_clickActions;
        public DDPSColorBlock m_colorBlock;
        public DDPSImage m_image;
        public DDPSText m_text;

        private Button m_button;

        public override void Init(Transform p_prefab)
        {
            base.Init(p_prefab);
            // AddListeners sets m_button, so it has to run before AssignColorBlock, which returns
            // early when m_button is null.
            AddListeners(p_prefab);
            AssignColorBlock();
        }

        private void AssignColorBlock()
        {
            if(m_button != null)
            {
                if(m_colorBlock != null)
                {
                    // Uses DDPSColorBlock's implicit conversion to UnityEngine.UI.ColorBlock.
                    m_button.colors = m_colorBlock;
                }
                else if(m_styleDef != null)
                {
                    //Apply Default Color Blocks
                    m_button.colors = m_styleDef.m_globalButtonColorBlock;
                    

                    //Check for back button, since it needs to use a different colorblock.
                    foreach (DDPSClickAction action in m_clickActions)
                    {
                        // Exact type comparison, so a subclass of DDPSNativeBack keeps the global
                        // color block.
                        if (action.GetType() == typeof(DDPSNativeBack))
                        {
                            m_button.colors = m_styleDef.m_backBtnColorBlock;
                            break;
                        }
                    }
                }
            }
        }

        private void AddListeners(Transform p_prefab)
        {
            m_button = m_localPathTransform.GetComponent<Button>();
            if (m_button == null)
            {
                m_button = m_localPathTransform.gameObject.AddComponent<Button>();
            }
            if (m_button != null && m_clickActions != null && m_clickActions.Count > 0)
            {
                for (int i = 0; i < m_clickActions.Count; i++)
                {
                    // One listener per list entry, so an action listed twice runs twice per click.
                    m_button.onClick.AddListener(m_clickActions[i].OnClick);
                }
            }
        }

        private void RemoveListeners()
        {
            if(m_button != null)
            {
                // Removes every onClick listener on this Button, including any added by other
                // code.
                m_button.onClick.RemoveAllListeners();
            }
        }

        public void OnDestroy()
        {
            RemoveListeners();
        }
    }
}

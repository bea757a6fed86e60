/*
 * Instantiates the read-again button prefab from the shared prefab set and forwards its click to
 * one stored callback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.BookPlayerUI.V1.UI
{
    /// <summary>
    /// Component for UI for reading the book again.
    /// </summary>
    public class UIReadAgainButtonManager : MonoBehaviour
    {
        public delegate void OnReadAgainClicked();

        public const string PREFAB_NAME = "repeatbutton_prefab_bookplayerUI";
        public const string INSTANCE_NAME = "UIRepeatButton";

        public OnReadAgainClicked m_callback;

        /// <summary>
        /// Needs UIMainManager.m_uiPrefabs loaded; SetParent with false keeps the prefab's local
        /// position and scale under p_parent.
        /// </summary>
        public static UIReadAgainButtonManager Create(Transform p_parent)
        {
            GameObject ret = Instantiate(UIMainManager.m_uiPrefabs.m_uiRepeatButtonManager) as GameObject;
            ret.transform.SetParent(p_parent, false);
            ret.name = INSTANCE_NAME;

            return ret.GetComponent<UIReadAgainButtonManager>();
        }

        public void SetReadAgainClickCallback(OnReadAgainClicked callback)
        {
            m_callback = callback;
        }

        public void ReadAgain()
        {
            // Does nothing until a callback is set; a later SetReadAgainClickCallback replaces the
            // earlier one.
            if (m_callback != null)
            {
                m_callback();
            }
        }
    }
}

/*
 * Builds the back button from a loaded prefab and links its button to Back, which passes each
 * press on to the single callback last set; a press does nothing while no callback is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.BookPlayerUI.V1.UI
{
    /// <summary>
    /// Component for the book player's back button.
    /// </summary>
    public class UIBackButtonManager : MonoBehaviour
    {
        public delegate void OnBackClicked();

        public const string PREFAB_NAME = "backbutton_prefab_bookplayerUI";
        public const string INSTANCE_NAME = "UIBackButton";

        public OnBackClicked m_callback;

        /// <summary>
        /// Needs m_uiBackButtonManager to be loaded in UIMainManager.m_uiPrefabs first. A Button on
        /// the prefab calls Back when pressed.
        /// </summary>
        public static UIBackButtonManager Create(Transform p_parent)
        {
            GameObject ret = Instantiate(UIMainManager.m_uiPrefabs.m_uiBackButtonManager) as GameObject;
            // With worldPositionStays false the prefab keeps its local layout under the new parent
            // instead of its world position.
            ret.transform.SetParent(p_parent, false);
            ret.name = INSTANCE_NAME;

            UIBackButtonManager manager = ret.GetComponent<UIBackButtonManager>();
            // The component is added when the prefab does not carry it.
            if (manager == null)
            {
                manager = ret.AddComponent<UIBackButtonManager>();
            }
            // Only the first active Button on the object or its children is linked.
            Button button = ret.GetComponentInChildren<Button>();
            if (button != null)
            {
                button.onClick.AddListener(manager.Back);
            }
            return manager;
        }

        /// <summary>
        /// Replaces any earlier callback, since only one is held.
        /// </summary>
        public void SetBackClickedCallback(OnBackClicked callback)
        {
            m_callback = callback;
        }

        public void Back()
        {
            if (m_callback != null)
            {
                m_callback();
            }
        }
    }
}

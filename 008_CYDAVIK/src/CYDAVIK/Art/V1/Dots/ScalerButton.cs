using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1.Dots
{
    /// <summary>
    /// The zoom button of the dot-to-dot board: it can be pressed only while the board is not
    /// zoomed in.
    /// </summary>
    public class ScalerButton : MonoBehaviour
    {
        private static ScalerButton m_instance;

        [SerializeField] private Button m_button;

        public static ScalerButton instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = FindObjectOfType<ScalerButton>();
                    if (m_instance == null)
                    {
                        m_instance = new GameObject("ScalerButton").AddComponent<ScalerButton>();
                    }
                }
                return m_instance;
            }
        }

        /// <summary>
        /// Whether the board is zoomed in now.
        /// </summary>
        public bool isScaled { get; private set; }

        private void Awake()
        {
            m_instance = this;
        }

        public void OnScaleComplete(bool scaled)
        {
            isScaled = scaled;
            if (m_button != null)
            {
                m_button.interactable = !scaled;
            }
        }
    }
}

/*
 * Pagination dot. Awake colors it from the Inspector isSelected flag and subscribes to
 * IntroPageChangedSC. Each command selects the dot whose m_circleNumber equals the page number and
 * deselects the rest.
 */
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ScrollableCircle : MonoBehaviour
    {
        private Image m_image;
        /// <summary>
        /// RGBA components in the 0-1 range.
        /// </summary>
        private Color m_selectedColor = new Color(0.12f, 0.61f, 0.913f, 1f);
        private Color m_unselectedColor = new Color(0.8f, 0.8f, 0.8f, 1f);

        public bool isSelected;
        public int m_circleNumber;

        private void Awake()
        {
            m_image = GetComponent<Image>();
            if (isSelected)
            {
                m_image.color = m_selectedColor;
                isSelected = true;
            }
            else
            {
                m_image.color = m_unselectedColor;
                isSelected = false;
            }

            Transmitter.instance.AddListener<IntroPageChangedSC>(HandleSC);
        }

        protected virtual void OnDestroy()
        {
            Transmitter.instance.RemoveListener<IntroPageChangedSC>(HandleSC);
        }

        public void HandleSC(IntroPageChangedSC command)
        {
            // With unique circle numbers, one dot at most is selected per page change.
            if(command.pageNumber == m_circleNumber)
            {
                m_image.color = m_selectedColor;
                isSelected = true;
            }
            else
            {
                m_image.color = m_unselectedColor;
                isSelected = false;
            }
        }
    }
}

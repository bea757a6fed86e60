/*
 * Shows a sequence of tour slides from the serialized m_content list, with one bullet per slide
 * and the active slide's bullet recolored. Every move goes through the currentPosition setter,
 * which ignores out-of-range values. Otherwise it shows the slide, reports it through
 * AnalyticsSender, disables Prev on the first slide and swaps Next for the got-it button on the
 * last. Close raises Closed before the base modal closes.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Core.V1.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
    /// <summary>
    /// Class for showing the tour slides
    /// </summary>
    public class TourPopup : Modal
    {
        public event Action Closed;

        [SerializeField]
        private Image m_image;

        [SerializeField]
        private Button m_gotItButton;

        [SerializeField]
        private Color m_activeBulletColor;

        [SerializeField]
        private Color m_defaultBulletColor;

        [SerializeField]
        private Transform m_bulletContainer;

        [SerializeField]
        private Image m_bulletPrefab;

        [SerializeField]
        private List<TourContent> m_content;

        [SerializeField]
        private Button m_nextButton;

        [SerializeField]
        private Button m_prevButton;

        private int _currentPosition;

        private int currentPosition
        {
            get
            {
                return _currentPosition;
            }
            set
            {
                // At the last of 3 slides, Next tries 3, which is ignored, so the position stays 2
                // and the click is still reported with 2.
                if (value >= 0 && value < m_content.Count)
                {
                    _currentPosition = value;
                    SetActivePanel(_currentPosition);

                    m_prevButton.interactable = currentPosition != 0;

                    m_nextButton.gameObject.SetActive(currentPosition != m_content.Count-1);
                    m_gotItButton.gameObject.SetActive(currentPosition == m_content.Count-1);
                }
            }
        }

        public static readonly string PREFAB_NAME = "TourPopup";
        public static TourPopup Create(UILayer uiLayer, object parameters)
        {
            GameObject popup_object = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
            TourPopup popup = popup_object.GetComponent<TourPopup>();
            popup_object.transform.SetParent(uiLayer.modalCanvas.transform, false);

            // The prefab's own bullet color becomes the inactive color, replacing any serialized
            // m_defaultBulletColor.
            popup.m_defaultBulletColor = popup.m_bulletPrefab.color;
            for (var i = 0; i < popup.m_content.Count; i++)
            {
                var bullet = Instantiate(popup.m_bulletPrefab);
                bullet.transform.SetParent(popup.m_bulletContainer, false);
            }
            // Setting position 0 paints the bullets and fills the first slide, so one slide-view
            // analytics call is sent at creation.
            popup.currentPosition = 0;

            popup.Hide();
            return popup;
        }

        private void SetActivePanel(int panelIndex)
        {
            AnalyticsSender.Tour_ViewedSlide(panelIndex);

            for (int i = 0; i < m_content.Count; i++)
            {
                // Bullets are found by child index, so child i of the container is taken as the
                // bullet for slide i.
                m_bulletContainer.GetChild(i).gameObject.GetComponent<Image>().color = (i == panelIndex) ? m_activeBulletColor : m_defaultBulletColor;
            }

            m_title.text = m_content[panelIndex].header;
            m_image.sprite = m_content[panelIndex].image;
            m_message.text = m_content[panelIndex].body;
        }

        public void Next()
        {
            currentPosition++;
            AnalyticsSender.Tour_ClickedRightArrowButton(currentPosition);
        }

        public void Prev()
        {
            currentPosition--;
            AnalyticsSender.Tour_ClickedLeftArrow(currentPosition);
        }

        public void OnSkipAndClose()
        {
            AnalyticsSender.Tour_ClickedClose(currentPosition);
            Close();
        }

        public void OnGotIt()
        {
            AnalyticsSender.Tour_ClickedGotIt(currentPosition);
            Close();
        }

        /// <summary>
        /// Listeners to Closed run while the modal is still open, before base.Close.
        /// </summary>
        public override void Close()
        {
            if (Closed != null)
            {
                Closed.Invoke();
            }
            base.Close();
        }
    }

    /// <summary>
    /// Serializable so slide headers, bodies and images can be set on the prefab's list.
    /// </summary>
    [Serializable]
    public class TourContent
    {
        public string header;
        public string body;
        public Sprite image;
    }
}

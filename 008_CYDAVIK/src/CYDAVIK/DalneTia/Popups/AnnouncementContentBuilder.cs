/*
 * Switches the announcement popup's content between two layouts and attaches hold callbacks to its
 * footer buttons. Awake looks up the message, footer layout and both buttons by fixed paths, so
 * those paths must exist in the prefab. SetUpPrize shows the message and left button and centers
 * the footer. SetUpAnnouncement hides both and right-aligns the remaining button with 15 units of
 * right padding. Hold callbacks go through a PointerEventHandler kept per button and created on
 * first use.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.Popups
{
    public class AnnouncementContentBuilder : MonoBehaviour
    {
        private const string UI_PANEL = "UIPanel";

        private const string HEADER_MESSAGE = "UIPanel/PopupContent/Header/Image";

        private const string GIFT_ITEM = "UIPanel/PopupContent/Item/GiftItem";
        private const string ITEM_MESSAGE = "UIPanel/PopupContent/Message";
        private const string GIFTBOXANIMATOR = "UIPanel/PopupContent/Item/GiftBoxFlashAnimator";
        private const string GIFTBOXANIMATION = "UIPanel/PopupContent/Item/GiftBoxFlashAnimator";

        private const string FOOTER = "UIPanel/Footer";
        private const string LEFT_BUTTON = "UIPanel/Footer/CTAButtonLeft";
        private const string Right_BUTTON = "UIPanel/Footer/GotoButton";

        /// <summary>
        /// The two setup methods change its padding and alignment in place.
        /// </summary>
        HorizontalLayoutGroup m_buttonLayout;

        RectTransform m_giftImageRect;
        GameObject m_giftmessage;

        GameObject m_leftButton;
        GameObject m_rightButton;

        PointerEventHandler rightPointerHandler;
        PointerEventHandler leftPointerHandler;

        private void Awake()
        {
            Init();
        }

        private void Init()
        {
            // transform.Find returns null for a path that does not resolve, so a changed hierarchy
            // makes Awake throw here.
            m_giftmessage = transform.Find(ITEM_MESSAGE).gameObject;
            m_buttonLayout = transform.Find(FOOTER).GetComponent<HorizontalLayoutGroup>();
            m_leftButton = transform.Find(LEFT_BUTTON).gameObject;
            m_rightButton = transform.Find(Right_BUTTON).gameObject;
        }
        public void SetUpPrize()
        {
            m_giftmessage.SetActive(true);
            // Both modes set padding and alignment, so either mode can follow the other and fully
            // replace its layout.
            m_buttonLayout.padding.right = 0;
            m_buttonLayout.childAlignment = TextAnchor.MiddleCenter;
            m_leftButton.SetActive(true);
        }

        public void SetUpAnnouncement()
        {
            m_giftmessage.SetActive(false);
            m_buttonLayout.padding.right = 15;
            m_buttonLayout.childAlignment = TextAnchor.MiddleRight;
            m_leftButton.SetActive(false);
        }

        public void ConfigureRightButtonHoldHandler(System.Action holdAction, bool shouldSet)
        {
            ConfigureButtonHoldHandler(m_rightButton, ref rightPointerHandler, holdAction, shouldSet);
        }

        public void ConfigureLeftButtonHoldHandler(System.Action holdAction, bool shouldSet)
        {
            ConfigureButtonHoldHandler(m_leftButton, ref leftPointerHandler, holdAction, shouldSet);
        }

        /// <summary>
        /// The handler is passed by ref, so the found or added component is stored back into the
        /// matching field and can be used for later removal.
        /// </summary>
        private void ConfigureButtonHoldHandler(GameObject buttonObject, ref PointerEventHandler handler, System.Action holdAction, bool shouldSet)
        {
            if (shouldSet)
            {
                if (handler == null)
                {
                    PointerEventHandler foundComponent = buttonObject.GetComponent<PointerEventHandler>();
                    if (foundComponent == null)
                    {
                        foundComponent = buttonObject.AddComponent<PointerEventHandler>();
                    }
                    handler = foundComponent;
                }

                // Adding the same action twice subscribes it twice. A call with shouldSet false
                // removes one subscription of that action.
                handler.OnHoldAction += holdAction;
            }
            else if (handler != null)
            {
                // If no handler was ever attached to this button, removal does nothing.
                handler.OnHoldAction -= holdAction;
            }
        }

    }

}

/*
 * A clickable control that toggles between right- and left-handed mode. Each click flips a bool,
 * then swaps the sprite, label text and label sibling position, and refreshes the label's
 * translation. It then broadcasts the new mode three ways: a SwapHandSC through the Transmitter, a
 * SwapHandIC through the Facade, and the HandednessChange event.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1.UI
{
    public class HandednessButton : MonoBehaviour, IPointerClickHandler
    {
        public delegate void OnHandednessChangeDelegate(Handedness hand);
        public enum Handedness { RIGHT, LEFT };

        [SerializeField] private Sprite m_leftHand;
        [SerializeField] private Sprite m_rightHand;
        [SerializeField] private Image m_handImage;
        [SerializeField] private TextMeshProUGUI m_handText;

        public static readonly string RIGHT_HAND_TEXT = "Right Handed";
        public static readonly string LEFT_HAND_TEXT = "Left Handed";

        public event OnHandednessChangeDelegate HandednessChange;

        /// <summary>
        /// Starts false, so the first click switches to left-handed.
        /// </summary>
        private bool m_isLeftHand;



        public void OnPointerClick(PointerEventData pointerEventData)
        {
            m_isLeftHand = !m_isLeftHand;

            if (m_isLeftHand)
            {
                m_handImage.sprite = m_rightHand;
                m_handText.text = LEFT_HAND_TEXT;
                m_handText.alignment = TextAlignmentOptions.BottomLeft;
                // Moving the label to first or last sibling changes its order relative to the
                // image under the same parent.
                m_handText.transform.SetAsFirstSibling();
                // The text is replaced in code, so the translation component is asked to refresh
                // its key and translate again.
                m_handText.GetComponent<global::Core.Localization.LinguaFranca.Runtime.TextToTranslate>().RefreshDumpKeyAndTranslate();
            }
            else
            {
                m_handImage.sprite = m_leftHand;
                m_handText.text = RIGHT_HAND_TEXT;
                m_handText.alignment = TextAlignmentOptions.BottomLeft;
                m_handText.transform.SetAsLastSibling();
                m_handText.GetComponent<global::Core.Localization.LinguaFranca.Runtime.TextToTranslate>().RefreshDumpKeyAndTranslate();
            }

            Transmitter.instance.Send(new SwapHandSC(m_isLeftHand));
            Facade.instance.Run(new SwapHandIC(m_isLeftHand));

            // The event is null when nobody has subscribed, and the check avoids invoking a null
            // delegate.
            if (HandednessChange != null)
            {
                HandednessChange((m_isLeftHand) ? Handedness.LEFT : Handedness.RIGHT);
            }

        }
    }
}

/*
 * Copies the look of an AnimalPageFooter onto this scene's own footer. Each of the ten buttons and
 * two images takes the sprite currently shown by the matching control of the given footer. The
 * controls are private serialized fields, so they are wired in the Inspector and have their
 * sprites changed only through UpdateFooterUI.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.AnimalPages.V1
{
    public class UIFooterManager : MonoBehaviour
    {
        [SerializeField]
        Button m_animationButton;
        [SerializeField]
        Button m_factsButton;
        [SerializeField]
        Button m_soundsButton;
        [SerializeField]
        Button m_bookButton;
        [SerializeField]
        Button m_gamesButton;
        [SerializeField]
        Button m_artActivitiesButton;
        [SerializeField]
        Button m_puzzlesButton;
        [SerializeField]
        Button m_musicButton;
        [SerializeField]
        Button m_backArrow;
        [SerializeField]
        Button m_forwardArrow;
        [SerializeField]
        Image m_animalSignBGImage;
        [SerializeField]
        Image m_footerBGImage;

        /// <summary>
        /// Only sprites are copied; listeners, colors and active state stay as they are. Every
        /// field on both sides must be assigned, because a missing reference throws partway through
        /// and leaves the footer half updated.
        /// </summary>
        public void UpdateFooterUI(AnimalPageFooter footer)
        {
            m_animationButton.image.sprite = footer.m_animationButton.image.sprite;
            m_factsButton.image.sprite = footer.m_factsButton.image.sprite;
            m_soundsButton.image.sprite = footer.m_soundsButton.image.sprite;
            m_bookButton.image.sprite = footer.m_bookButton.image.sprite;
            m_gamesButton.image.sprite = footer.m_gamesButton.image.sprite;
            m_artActivitiesButton.image.sprite = footer.m_artActivitiesButton.image.sprite;
            m_puzzlesButton.image.sprite = footer.m_puzzlesButton.image.sprite;
            m_musicButton.image.sprite = footer.m_musicButton.image.sprite;
            m_backArrow.image.sprite = footer.m_backArrow.image.sprite;
            m_forwardArrow.image.sprite = footer.m_forwardArrow.image.sprite;
            m_animalSignBGImage.sprite = footer.m_animalSignBGImage.sprite;
            m_footerBGImage.sprite = footer.m_footerBGImage.sprite;
        }
    }
}

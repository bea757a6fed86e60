/*
 * Creates the book player's root UI object and its footer, back and read-again children from
 * prefabs held in the static m_uiPrefabs. The UIPrefabs struct keeps one loaded object per UI
 * part, reports when all are present and can drop them all. Create instantiates the main prefab
 * under the scene container, and Initialize then builds the children in order.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.BookPlayer.V1.Audio;

namespace CYDAVIK.BookPlayerUI.V1.UI
{
    public struct UIPrefabs
    {
        public Object m_uiMainManager;
        public Object m_uiFooterManager;
        public Object m_uiAudioSlider;
        public Object m_uiSettingsPanelManager;
        public Object m_uiBackButtonManager;
        public Object m_uiRepeatButtonManager;
        public Object m_uiVersionNumber;
        public Object m_uiAnimationManager;
        public Object m_uiBookPlayer;
        public Object m_uiBookPlayerBackground;
        public Object m_uiPageFlipAnimator;
        public Object m_uiHighlightPlayer;
        public Object m_uiHighlight;

        /// <summary>
        /// Each field is tested with Unity's Object-to-bool conversion, so a null or destroyed
        /// object makes the result false; all 13 fields must pass.
        /// </summary>
        public bool IsEverythingLoaded()
        {
            if (m_uiMainManager
                && m_uiFooterManager
                && m_uiAudioSlider
                && m_uiSettingsPanelManager
                && m_uiBackButtonManager
                && m_uiVersionNumber
                && m_uiAnimationManager
                && m_uiBookPlayer
                && m_uiBookPlayerBackground
                && m_uiPageFlipAnimator
                && m_uiHighlightPlayer
                && m_uiHighlight
                && m_uiRepeatButtonManager
                )
            {
                return true;
            }
            return false;
        }

        public void ClearPrefabs()
        {
            m_uiMainManager = null;
            m_uiFooterManager = null;
            m_uiAudioSlider = null;
            m_uiSettingsPanelManager = null;
            m_uiBackButtonManager = null;
            m_uiVersionNumber = null;
            m_uiAnimationManager = null;
            m_uiBookPlayer = null;
            m_uiBookPlayerBackground = null;
            m_uiPageFlipAnimator = null;
            m_uiHighlightPlayer = null;
            m_uiHighlight = null;
            m_uiRepeatButtonManager = null;
        }
    }

    public class UIMainManager : MonoBehaviour
    {
        /// <summary>
        /// A static struct field: m_uiPrefabs.ClearPrefabs() changes the stored value in place,
        /// whereas calling it on a local copy would leave this field loaded.
        /// </summary>
        public static UIPrefabs m_uiPrefabs;

        public static Object m_uiLoadingSpinner;

        public const string PREFAB_NAME = "mainui_prefab_bookplayerUI";
        public const string CONTAINER_NAME = "RootContainer_Bookplayer";
        public const string INSTANCE_NAME = "UIMainManager";

        public BookplayerAudioPlayer m_audioPlayer;
        public UIFooterManager m_footer;
        public UIBackButtonManager m_backButton;
        public UIReadAgainButtonManager m_repeatButton;

        public static UIMainManager Create(BookplayerAudioPlayer p_audioPlayer)
        {
            GameObject ret = Instantiate(m_uiPrefabs.m_uiMainManager) as GameObject;
            // Needs a scene object named RootContainer_Bookplayer; without it GameObject.Find
            // returns null and this line throws.
            ret.transform.SetParent(GameObject.Find(CONTAINER_NAME).transform, false);
            ret.name = INSTANCE_NAME;

            // The audio player is set before Initialize because Initialize passes it to the footer
            // and its slider.
            ret.GetComponent<UIMainManager>().m_audioPlayer = p_audioPlayer;
            ret.GetComponent<UIMainManager>().Initialize();
            return ret.GetComponent<UIMainManager>();
        }

        public static void ClearUiPrefabs()
        {
            m_uiPrefabs.ClearPrefabs();
        }

        public void Initialize()
        {
            m_footer = UIFooterManager.Create(transform, m_audioPlayer);
            m_footer.m_audioSlider.SetAudioPlayer(m_audioPlayer);
            // Runs after Create and SetAudioPlayer, since it moves the toggles that Create found.
            m_footer.UpdateButtonsLayout();

            m_backButton = UIBackButtonManager.Create(transform);

            m_repeatButton = UIReadAgainButtonManager.Create(transform);
        }

        private void OnDestroy()
        {
            // Clears the static spinner reference when this manager is destroyed.
            m_uiLoadingSpinner = null;
        }
    }
}

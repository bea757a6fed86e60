/*
 * Builds and drives the book player's footer bar: Create instantiates the footer prefab, finds its
 * child toggles, creates the slider and settings panel, and stores the audio player. Button
 * handlers either call one externally set delegate per action or toggle the settings panel, the
 * glossary and the dimming unfocus layer. Play/pause state lives in m_audioPaused and the slider's
 * m_pausedByUI, and is kept in step both from UI clicks and from the On...FromAudioPlayer methods.
 * Showing or hiding slides the whole footer with DOTween, flips the arrow button and staggers the
 * button icons in or out while a click blocker is raised.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using CYDAVIK.BookPlayer.V1.Audio;
using CYDAVIK.BookPlayerUI.V1.Util;
using CYDAVIK.Glossary.V1.Core;

#pragma warning disable 162
#pragma warning disable 414

namespace CYDAVIK.BookPlayerUI.V1.UI
{
    public class UIFooterManager : MonoBehaviour
    {
        public delegate void PlayClickDelegate();

        public delegate void PauseClickDelegate();

        /// <summary>
        /// Receives the slower toggle's isOn state, read at the moment of the click.
        /// </summary>
        public delegate void SlowerClickDelegate(bool p_showUseSlowerAudio);

        /// <summary>
        /// Receives the pause-after-page toggle's isOn state, read at the moment of the click.
        /// </summary>
        public delegate void PauseAfterPageClickDelegate(bool p_shouldPauseAfterPage);

        public delegate void GlossaryClickDelegate();

        /// <summary>
        /// Receives true when the footer is being shown and false when it is being hidden, raised
        /// before the slide starts.
        /// </summary>
        public delegate void ShowHideFooterClickDelegate(bool p_visible);

        public const string PREFAB_NAME = "footer_prefab_bookplayerUI";
        public const string INSTANCE_NAME = "FooterInstance";

        /// <summary>
        /// Factor applied to the slider container's current sizeDelta.x; when that value is
        /// negative, as with stretched anchors, it moves toward zero and the rect widens, e.g. -400
        /// becomes -340, a gain of 60.
        /// </summary>
        private const float AUDIO_SLIDE_WIDTH_INCREASE = 0.85f;
        /// <summary>
        /// Absolute sizeDelta.x used when both the glossary and slower buttons are gone, replacing
        /// the width rather than scaling it.
        /// </summary>
        private const float AUDIO_SLIDE_RIGHT_WITHOUT_2_BUTTONS = -320f;

        [HideInInspector]
        public UISettingsPanelManager m_settingsPanel;

        [HideInInspector]
        public AudioSlider m_audioSlider;

        [HideInInspector]
        public GameObject m_glossaryButton;

        [HideInInspector]
        public Toggle m_settingsButton;

        public GlossaryManager m_glossary;
        public GameObject m_unfocusButton;

        public UIPlayPauseButton m_playPauseButton;
        /// <summary>
        /// Mirrors whether playback is paused; PausePlay reads it to pick the next action and then
        /// passes its new value to SwapSprite.
        /// </summary>
        public bool m_audioPaused = false;

        [SerializeField] private GameObject m_sliderContainer;

        /// <summary>
        /// Held true for 0.02 s after each Play by DisablePauseAfterManager.
        /// </summary>
        public bool m_disablePauseAfterPage = false;
        private PlayClickDelegate m_playClickedCallback;
        private PauseClickDelegate m_pauseClickedCallback;
        private SlowerClickDelegate m_slowerClickedCallback;
        private PauseAfterPageClickDelegate m_pauseAfterPageClickedCallback;
        private GlossaryClickDelegate m_GlossaryClickedCallback;
        private ShowHideFooterClickDelegate m_ShowHideFooterClickedCallback;
        private RectTransform m_showHideButtonTransform;

        /// <summary>
        /// Cleared only by TurnOffGlossaryButton and read by UpdateButtonsLayout.
        /// </summary>
        private bool m_hasGlossary = true;

        private Toggle m_pauseAfterPageToggle;
        private Toggle m_slowerToggle;

        /// <summary>
        /// Set at the end of Show and Hide, so coroutines started alongside them
        /// (FlipShowHideButton, ShowHideButtons) read the new state after their first wait.
        /// </summary>
        private bool m_footerHidden;

        public GameObject m_clickBlocker;

        /// <summary>
        /// Copied from the static BookplayerAudioPlayer.m_canUseSlower each time
        /// UpdateButtonsLayout runs.
        /// </summary>
        private bool m_hasSlower = false;

        private CYDAVIK.BookPlayer.V1.Audio.BookplayerAudioPlayer m_audioPlayer;

        /// <summary>
        /// Needs UIMainManager.m_uiPrefabs loaded first. Child lookups follow the fixed path
        /// Buttons/&lt;ButtonName&gt;/Button; if the prefab hierarchy is renamed, Find returns null
        /// and the chained call throws. SetParent with false keeps the prefab's local layout under
        /// p_parent, and the settings panel can only be created once the settings toggle has been
        /// found.
        /// </summary>
        public static UIFooterManager Create(Transform p_parent, CYDAVIK.BookPlayer.V1.Audio.BookplayerAudioPlayer p_audioplayer)
        {
            GameObject ret = Instantiate(UIMainManager.m_uiPrefabs.m_uiFooterManager) as GameObject;
            ret.transform.SetParent(p_parent, false);
            ret.name = INSTANCE_NAME;
            AudioSlider audioSlider = AudioSlider.Create(ret.GetComponent<UIFooterManager>());
            UIFooterManager footer = ret.GetComponent<UIFooterManager>();
            footer.m_audioSlider = audioSlider;
            footer.m_glossaryButton = ret.transform.Find("Buttons").Find("ButtonGlossary").Find("Button").gameObject;
            footer.m_showHideButtonTransform = ret.transform.Find("Buttons").Find("ButtonShowHide").gameObject.GetComponent<RectTransform>();
            footer.m_pauseAfterPageToggle = ret.transform.Find("Buttons").Find("ButtonPauseToRead").Find("Button").gameObject.GetComponent<Toggle>();
            footer.m_slowerToggle = ret.transform.Find("Buttons").Find("ButtonSlower").Find("Button").gameObject.GetComponent<Toggle>();
            footer.m_settingsButton = ret.transform.Find("Buttons").Find("ButtonSettings").Find("Button").gameObject.GetComponent<Toggle>();
            footer.m_settingsPanel = UISettingsPanelManager.Create(footer.m_settingsButton);
            ret.GetComponent<UIFooterManager>().m_audioPlayer = p_audioplayer;
            return ret.GetComponent<UIFooterManager>();
        }

        private void Awake()
        {
        }

        /// <summary>
        /// Must run after Create, since UpdateButtonsLayout moves the toggles found there.
        /// </summary>
        public void TurnOffGlossaryButton()
        {
            m_hasGlossary = false;
            UpdateButtonsLayout();
        }

        private void Start()
        {
            // On phones the footer starts collapsed: Hide(0.1f) sets m_footerHidden to true almost
            // at once, so the arrow flip, which reads the flag only after 0.4 s, rotates to -180.
            if (!GeneralUtils.IsTablet())
            {
                m_footerHidden = false;
                StartCoroutine(FlipShowHideButton());
                Hide(0.1f);
            }
        }

        private void Update()
        {
            // Play sets m_playFromSlider; this polls it once per frame to update the sprite and
            // paused flags, then clears it so the update happens once per play.
            if (m_audioSlider.m_playFromSlider)
            {
                OnAudioPlayedFromAudioPlayer();
                m_audioSlider.m_playFromSlider = false;
            }
        }

        /// <summary>
        /// Scales from the current sizeDelta, so each call multiplies the width again: two calls
        /// turn -400 into -289. With neither glossary nor slower, the second block overwrites the
        /// first block's width with the fixed -320.
        /// </summary>
        public void UpdateButtonsLayout()
        {
            //slider bar should be wider when there is no glossary button
            if (!m_hasGlossary)
            {
                Vector2 originalSize = m_sliderContainer.GetComponent<RectTransform>().sizeDelta;
                m_sliderContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(originalSize.x * AUDIO_SLIDE_WIDTH_INCREASE, originalSize.y);

                // Order matters: slower takes the pause-after-page spot before that spot is
                // overwritten with the glossary button's, shifting both one place toward the
                // glossary slot.
                m_slowerToggle.GetComponent<RectTransform>().position = m_pauseAfterPageToggle.GetComponent<RectTransform>().position;
                m_pauseAfterPageToggle.GetComponent<RectTransform>().position = m_glossaryButton.GetComponent<RectTransform>().position;

                m_glossaryButton.GetComponentInChildren<Image>().enabled = false;
                m_glossaryButton.gameObject.SetActive(false);
            }

            //slider bar should be wider when there is no slower button
            m_hasSlower = BookplayerAudioPlayer.m_canUseSlower;
            if (!m_hasSlower)
            {
                Vector2 originalSize = m_sliderContainer.GetComponent<RectTransform>().sizeDelta;
                RectTransform transform = m_sliderContainer.GetComponent<RectTransform>();
                if (m_hasGlossary)
                {
                    transform.sizeDelta = new Vector2(originalSize.x * AUDIO_SLIDE_WIDTH_INCREASE, originalSize.y);
                }
                else
                {
                    transform.sizeDelta = new Vector2(AUDIO_SLIDE_RIGHT_WITHOUT_2_BUTTONS, originalSize.y);
                }

                m_slowerToggle.GetComponentInChildren<Image>().enabled = false;
                m_slowerToggle.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Use to block buttons while transitioning and playing animations
        /// </summary>
        public void SetButtonsEnable(bool b_bool)
        {
            // The blocker is active while buttons are disabled, so false raises it and true lowers
            // it.
            m_clickBlocker.SetActive(!b_bool);
        }

        public void ShowSettingsPanel()
        {
            m_settingsPanel.gameObject.SetActive(true);

            // The unfocus layer is raised only when the glossary is missing or closed; an open
            // glossary leaves it as it is.
            if (m_glossary)
            {
                if (!m_glossary.gameObject.activeSelf)
                {
                    SetUnfocusButtonActive(true);
                }
            }
            else
            {
                SetUnfocusButtonActive(true);
            }

            m_settingsPanel.PlayShowAnimation();
        }

        public void HideSettingsPanel()
        {
            m_settingsPanel.PlayHideAnimation();
        }

        private void SetUnfocusButtonActive(bool state)
        {
            // Interactable state, image and active flag are set together, so the layer both shows
            // and catches clicks only while on.
            m_unfocusButton.GetComponent<Button>().interactable = state;
            m_unfocusButton.GetComponent<Image>().enabled = state;
            m_unfocusButton.gameObject.SetActive(state);
        }

        /// <summary>
        /// The choice comes from the settings toggle's isOn, not from p_enabled; while the toggle
        /// is on, an open glossary is closed first and the panel flips between shown and hidden.
        /// </summary>
        public void More(bool p_enabled)
        {
            if (m_settingsButton.isOn)
            {
                if (m_glossary && m_glossary.gameObject.activeSelf)
                {
                    m_glossary.OnCloseClicked();
                }

                if (m_settingsPanel.gameObject.activeSelf)
                {
                    HideSettingsPanel();
                }
                else
                {
                    ShowSettingsPanel();
                }
            }
        }

        public void Pause()
        {
            // Cleared so that a Play earlier in the same frame does not make Update mark the
            // footer as playing.
            m_audioSlider.m_playFromSlider = false;
            if (m_pauseClickedCallback != null)
            {
                m_pauseClickedCallback();
            }
        }

        public void Play()
        {
            // Update sees this on the next frame and calls OnAudioPlayedFromAudioPlayer.
            m_audioSlider.m_playFromSlider = true;
            StartCoroutine(DisablePauseAfterManager());
            if (m_playClickedCallback != null)
            {
                m_playClickedCallback();
            }
        }

        public void PausePlay()
        {
            // Each branch also pauses or resumes the audio player's animations, and the sprite is
            // swapped last using the new m_audioPaused, where true shows the play icon.
            if (m_audioPaused)
            {
                Play();
                m_audioPlayer.AnimationManager.ResumeAllAnimations();

                m_audioPaused = false;
                m_audioSlider.m_pausedByUI = false;
            }
            else
            {
                Pause();
                m_audioPlayer.AnimationManager.PauseAllAnimations();

                m_audioPaused = true;
                m_audioSlider.m_pausedByUI = true;
            }

            m_playPauseButton.SwapSprite(m_audioPaused);
        }

        public void SlowDown()
        {
            // The toggle is disabled for 0.5 s to absorb repeat clicks; Invoke finds ClearBlock by
            // its string name, so renaming that method stops the toggle from being re-enabled.
            m_slowerToggle.enabled = false;
            Invoke("ClearBlock", 0.5f);
            if (m_slowerClickedCallback != null)
            {
                m_slowerClickedCallback(m_slowerToggle.isOn);
            }
        }

        private void ClearBlock()
        {
            m_slowerToggle.enabled = true;
        }

        public void PauseAfterPage()
        {
            if (m_pauseAfterPageClickedCallback != null)
            {
                m_pauseAfterPageClickedCallback(m_pauseAfterPageToggle.isOn);
            }
        }

        IEnumerator DisablePauseAfterManager()
        {
            // Holds the flag for 0.02 s, about one or two frames at 60 fps.
            m_disablePauseAfterPage = true;
            yield return new WaitForSeconds(0.02f);
            m_disablePauseAfterPage = false;
        }

        public void OpenGlossary()
        {
            // Nothing happens without a glossary callback; the unfocus layer is raised only when
            // the glossary is not already open.
            if (m_GlossaryClickedCallback != null)
            {
                if (!m_glossary.gameObject.activeSelf)
                {
                    SetUnfocusButtonActive(true);
                }

                m_GlossaryClickedCallback();
            }
        }

        public void ShowHideAction()
        {
            // The flip waits 0.4 s, and by then Show or Hide below has already updated
            // m_footerHidden, so the arrow rotates to match the new state.
            StartCoroutine(FlipShowHideButton());
            if (m_footerHidden)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }

        private void Show()
        {
            if (m_ShowHideFooterClickedCallback != null)
            {
                m_ShowHideFooterClickedCallback(true);
            }

            m_settingsPanel.m_footerHidden = false;

            RectTransform rectTransform = gameObject.GetComponent<RectTransform>();

            Vector2 originalPos = rectTransform.anchoredPosition;
            // DOKill(false) stops any running slide without jumping to its end, so reversing
            // mid-slide starts from the current position.
            rectTransform.DOKill(false);
            // Slides back to x = 0 over 0.7 s, keeping y.
            rectTransform.DOAnchorPos(new Vector2(0f, originalPos.y), 0.7f);
            StartCoroutine(ShowHideButtons());
            m_footerHidden = false;
        }

        private void Hide()
        {
            if (m_ShowHideFooterClickedCallback != null)
            {
                m_ShowHideFooterClickedCallback(false);
            }

            m_settingsPanel.m_footerHidden = true;
            // Unlike Hide(float), this path flags the settings panel and plays its hide animation
            // instead of calling ClosePanels.
            HideSettingsPanel();

            if (m_glossary)
            {
                m_glossary.OnCloseClicked();
            }

            RectTransform rectTransform = gameObject.GetComponent<RectTransform>();

            Vector2 originalPos = rectTransform.anchoredPosition;
            rectTransform.DOKill(false);
            // Shifts left by the footer width minus the arrow button width: a 1000-wide footer
            // with a 120-wide button ends at x = -880, leaving a 120-wide strip in view if it
            // started at 0.
            rectTransform.DOAnchorPos(new Vector2(-rectTransform.rect.width + m_showHideButtonTransform.rect.width, originalPos.y), 1f);
            StartCoroutine(ShowHideButtons());
            m_footerHidden = true;
        }

        private void Hide(float p_time)
        {
            if (m_ShowHideFooterClickedCallback != null)
            {
                m_ShowHideFooterClickedCallback(false);
            }

            // ClosePanels also lowers the unfocus layer and hides an open settings panel.
            ClosePanels();

            if (m_glossary)
            {
                m_glossary.OnCloseClicked();
            }

            RectTransform rectTransform = gameObject.GetComponent<RectTransform>();

            Vector2 originalPos = rectTransform.anchoredPosition;
            rectTransform.DOKill(false);
            // Same target as Hide() but with the caller's duration; Start passes 0.1 s.
            rectTransform.DOAnchorPos(new Vector2(-rectTransform.rect.width + m_showHideButtonTransform.rect.width, originalPos.y), p_time);
            StartCoroutine(ShowHideButtons());
            m_footerHidden = true;
        }

        private IEnumerator FlipShowHideButton()
        {
            yield return new WaitForSeconds(0.4f);
            m_showHideButtonTransform.DOKill(false);
            if (m_footerHidden)
            {
                // With the footer hidden the arrow turns to -180 degrees over 0.4 s; with it shown
                // it returns to 0 over 0.2 s.
                m_showHideButtonTransform.DORotate(new Vector3(0, 0, -180f), 0.4f);
            }
            else
            {
                m_showHideButtonTransform.DORotate(new Vector3(0, 0, 0), 0.2f);
            }
        }

        private IEnumerator ShowHideButtons()
        {
            // Clicks stay blocked until the whole sequence below ends.
            SetButtonsEnable(false);

            yield return new WaitForSeconds(0.1f);

            if (!m_footerHidden)
            {
                // Counting i down from childCount - 1 to 2 and reading child i - 1 animates
                // children childCount - 2 down to 1, 0.05 s apart; with 6 children that is
                // children 4, 3, 2 and 1, and child 5 is not moved. Child 0 rises last, after the
                // slider.
                for (var i = transform.Find("Buttons").transform.childCount - 1; i > 1; i--)
                {
                    RectTransform trans = transform.Find("Buttons").transform.GetChild(i - 1).transform.Find("Button").GetComponent<Image>().GetComponent<RectTransform>();

                    yield return new WaitForSeconds(0.05f);
                    trans.DOKill(false);
                    // Icons slide to local y 0, undoing the 200 drop applied when hiding.
                    trans.DOLocalMoveY(0f, 0.5f);
                }
                yield return new WaitForSeconds(0.05f);
                m_audioSlider.AnimateProgressBarIn(0.4f, 200f);
                yield return new WaitForSeconds(0.15f);

                Image lastIcon = transform.Find("Buttons").transform.GetChild(0).transform.Find("Button").GetComponent<Image>();
                lastIcon.GetComponent<RectTransform>().DOKill(false);
                lastIcon.GetComponent<RectTransform>().DOLocalMoveY(0f, 0.5f);
            }
            else
            {
                // Together with the first 0.1 s wait, the drop lands 0.9 s in, near the end of
                // Hide()'s 1 s slide.
                yield return new WaitForSeconds(0.8f);
                foreach (Transform item in transform.Find("Buttons").transform)
                {
                    var buttonTemp = item.Find("Button").GetComponent<Image>();

                    // The ButtonShowHide entry is skipped so the arrow stays reachable. Each hide
                    // subtracts another 200 from the current y, relying on the show path to reset
                    // y to 0.
                    if (buttonTemp.transform.parent.name != m_showHideButtonTransform.gameObject.name)
                    {
                        buttonTemp.GetComponent<RectTransform>().localPosition = new Vector3(buttonTemp.GetComponent<RectTransform>().localPosition.x,
                            buttonTemp.GetComponent<RectTransform>().localPosition.y - 200f, 0f);
                    }
                }

                m_audioSlider.AnimateProgressBarOut(0.4f, 200f);
                yield return new WaitForSeconds(0.4f);

                // Also closes the glossary through its static instance, if one exists.
                if (GlossaryManager.m_instance != null)
                {
                    GlossaryManager.m_instance.GetComponent<GlossaryManager>().OnCloseClicked();
                }
            }
            SetButtonsEnable(true);
        }

        /// <summary>
        /// Syncs the footer's play state without invoking any callback, so a change reported by the
        /// player does not loop back to it.
        /// </summary>
        public void OnAudioPlayedFromAudioPlayer()
        {
            m_playPauseButton.SwapSprite(false);
            m_audioPaused = false;
            m_audioSlider.m_pausedByUI = false;
        }

        public void OnAudioPausedFromAudioPlayer()
        {
            m_playPauseButton.SwapSprite(true);
            m_audioPaused = true;
            m_audioSlider.m_pausedByUI = true;
        }

        /// <summary>
        /// The glossary callback is fired only while the glossary object is active.
        /// </summary>
        public void ClosePanels()
        {
            SetUnfocusButtonActive(false);
            if (m_settingsPanel.gameObject.activeSelf)
            {
                m_settingsPanel.Hide();
            }

            if (m_glossary && m_glossary.gameObject.activeSelf)
            {
                if (m_GlossaryClickedCallback != null)
                {
                    m_GlossaryClickedCallback();
                }
            }
        }

        /// <summary>
        /// Each setter holds one delegate and replaces any earlier one; passing null turns that
        /// action off, since every call site checks for null.
        /// </summary>
        public void SetPlayClickCallback(PlayClickDelegate p_callback)
        {
            m_playClickedCallback = p_callback;
        }

        public void SetPauseClickCallback(PauseClickDelegate p_callback)
        {
            m_pauseClickedCallback = p_callback;
        }

        public void SetSlowerClickCallback(SlowerClickDelegate p_callback)
        {
            m_slowerClickedCallback = p_callback;
        }

        public void SetEndPageClickCallback(PauseAfterPageClickDelegate p_callback)
        {
            m_pauseAfterPageClickedCallback = p_callback;
        }

        public void SetGlossaryClickCallback(GlossaryClickDelegate p_callback)
        {
            m_GlossaryClickedCallback = p_callback;
        }

        public void SetShowHideFooterCallback(ShowHideFooterClickDelegate p_callback)
        {
            m_ShowHideFooterClickedCallback = p_callback;
        }
    }
}

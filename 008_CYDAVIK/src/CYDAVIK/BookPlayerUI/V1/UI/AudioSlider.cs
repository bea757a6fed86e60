using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CYDAVIK.BookPlayer.V1.Audio;

namespace CYDAVIK.BookPlayerUI.V1.UI
{
    /// <summary>
    /// The narration scrubber in the footer. It follows the audio while playing; while the child
    /// drags it, each new value is handed to the position callback as a fraction of the track.
    /// </summary>
    public class AudioSlider : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public delegate void AudioPositionClickedDelegate(float p_value);

        public const string INSTANCE_NAME = "AudioSlider";

        public bool m_changingScrubber = false;
        public bool m_pausedByUI = false;
        public bool m_playFromSlider = false;

        private Slider m_slider;
        private BookplayerAudioPlayer m_audioPlayer;
        private AudioPositionClickedDelegate m_audioPositionClickedCallback;

        /// <summary>
        /// The slider follows the audio only while nobody holds it.
        /// </summary>
        public bool CanUpdateSlider
        {
            get { return !m_changingScrubber; }
        }

        public static AudioSlider Create(UIFooterManager p_footer)
        {
            GameObject ret = Instantiate(UIMainManager.m_uiPrefabs.m_uiAudioSlider) as GameObject;
            ret.transform.SetParent(p_footer.transform, false);
            ret.name = INSTANCE_NAME;
            AudioSlider audioSlider = ret.GetComponent<AudioSlider>();
            if (audioSlider == null)
            {
                audioSlider = ret.AddComponent<AudioSlider>();
            }
            return audioSlider;
        }

        private void Awake()
        {
            m_slider = GetComponent<Slider>();
            if (m_slider == null)
            {
                m_slider = gameObject.AddComponent<Slider>();
            }
            m_slider.minValue = 0f;
            m_slider.maxValue = 1f;
            m_slider.onValueChanged.AddListener(OnValueChanged);
        }

        public void SetAudioPlayer(BookplayerAudioPlayer p_audioPlayer)
        {
            m_audioPlayer = p_audioPlayer;
        }

        public void SetAudioPositionClickedCallback(AudioPositionClickedDelegate p_callback)
        {
            m_audioPositionClickedCallback = p_callback;
        }

        /// <summary>
        /// Shows a time of the original track, e.g. 30 s of a 120 s track puts the knob at 0.25.
        /// </summary>
        public void UpdateTime(float p_time)
        {
            if (m_audioPlayer != null && m_audioPlayer.m_originalAudioTotalTime > 0f)
            {
                m_slider.SetValueWithoutNotify(Mathf.Clamp01(p_time / m_audioPlayer.m_originalAudioTotalTime));
            }
        }

        public void AnimateProgressBarIn(float p_duration, float p_distance)
        {
            transform.DOKill(false);
            transform.DOLocalMoveY(transform.localPosition.y + p_distance, p_duration);
        }

        public void AnimateProgressBarOut(float p_duration, float p_distance)
        {
            transform.DOKill(false);
            transform.DOLocalMoveY(transform.localPosition.y - p_distance, p_duration);
        }

        public void OnPointerDown(PointerEventData p_eventData)
        {
            m_changingScrubber = true;
        }

        /// <summary>
        /// Letting go resumes the narration unless the child had paused it with the button.
        /// </summary>
        public void OnPointerUp(PointerEventData p_eventData)
        {
            m_changingScrubber = false;
            if (!m_pausedByUI && m_audioPlayer != null && !m_audioPlayer.isPlaying)
            {
                m_audioPlayer.Play();
                m_playFromSlider = true;
            }
        }

        private void OnValueChanged(float p_value)
        {
            if (m_audioPositionClickedCallback != null)
            {
                m_audioPositionClickedCallback(p_value);
            }
        }

        private void Update()
        {
            if (CanUpdateSlider && m_audioPlayer != null && m_audioPlayer.isPlaying && !m_audioPlayer.ChangingAudio)
            {
                m_slider.SetValueWithoutNotify(m_audioPlayer.GetRelativePosition());
            }
        }
    }
}

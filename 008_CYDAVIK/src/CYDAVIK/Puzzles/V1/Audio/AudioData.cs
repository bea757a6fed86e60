/*
 * Plays one clip through an AudioSource that Awake adds at volume 0.25, and tracks the playback
 * time itself in Update. It walks a list of timestamps in ascending order and invokes the event at
 * the same index as each time is reached. Events added through AddTimestampEvent also advance the
 * caption text. InitializeAudioData can replace the clip, caption, timestamps and events, but only
 * after Awake has created the source.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace CYDAVIK.Puzzles.V1.Audio
{
    public class AudioData : MonoBehaviour
    {
        [SerializeField] private AudioClip m_clip;
        [SerializeField] private CaptionText m_captionText;
        [SerializeField] private List<float> m_timestamps;
        [SerializeField] private List<UnityEvent> TimestampsEvent;

        private UnityAction[] actions;
        private AudioSource m_aSource;
        private float m_playTime;
        /// <summary>
        /// Index of the next timestamp to fire; it only moves forward.
        /// </summary>
        private int m_timestampsCounter;
        private bool m_timestampsAvailable;

        private const string EVENTS_TIMESTAMPS_NOT_SPECIFIED = "Timestamps time markers or events are not specified at all!";
        private const string NOT_EQUAL  = "The number of timestamps and events are not equal!";
        private const string CLIP_NOT_SPECIFIED = "Clip is not specified!";

        void Awake()
        {
            m_aSource = this.gameObject.AddComponent<AudioSource>();
            InitializeAudioSource();
            InitializeTimestamps(actions);
        }

        void Start()
        {
            PlayClip();

            // Firing is turned on only when both lists have entries. A count mismatch only logs a
            // warning.
            if (m_timestamps.Count > 0 && TimestampsEvent.Count > 0)
                m_timestampsAvailable = true;
            else
                Debug.LogWarning(EVENTS_TIMESTAMPS_NOT_SPECIFIED);

            if (m_timestamps.Count != TimestampsEvent.Count)
                Debug.LogWarning(NOT_EQUAL);
        }

        /// <summary>
        /// Returns at once for a null or empty array. Otherwise it appends one event per listener
        /// after any existing events.
        /// </summary>
        public void InitializeTimestamps(params UnityAction[] timestampEvents)
        {
            if (timestampEvents == null || timestampEvents.Length == 0)
                return;

            foreach (var action in timestampEvents)
            {
                AddTimestampEvent(action);
            }
        }

        void Update()
        {
            if (m_aSource.isActiveAndEnabled && m_aSource.isPlaying)
            {
                // Time is counted only while the source is playing, so pauses do not move the
                // timestamps forward.
                m_playTime += Time.deltaTime;
            }

            // Only the current timestamp is checked, so the list must be ascending, and at most
            // one event fires per frame. With [1.0, 2.5], event 0 fires at 1.0 s and event 1 at
            // 2.5 s; the counter then reaches 2 and firing stops.
            if (m_timestampsAvailable && m_playTime >= m_timestamps[m_timestampsCounter])
            {
                TriggerEventAtTimestamp();
            }
        }

        void TriggerEventAtTimestamp()
        {
            // When there are fewer events than timestamps, the extra timestamps only advance the
            // counter.
            if (m_timestampsCounter < TimestampsEvent.Count)
            {
                TimestampsEvent[m_timestampsCounter].Invoke();
            }

            m_timestampsCounter++;

            if (m_timestampsCounter == m_timestamps.Count)
                m_timestampsAvailable = false;
        }

        public void AddTimestampEvent(UnityAction listener)
        {
            TimestampsEvent.Add(new UnityEvent());
            TimestampsEvent[TimestampsEvent.Count - 1].AddListener(listener);
            // Each event added here also calls Next on the caption, so the captions step along
            // with the timestamps.
            TimestampsEvent[TimestampsEvent.Count - 1].AddListener(m_captionText.Next);
        }

        void PlayClip()
        {
            if (m_aSource != null && m_aSource.clip != null)
                m_aSource.Play();
            else
                Debug.LogWarning(CLIP_NOT_SPECIFIED);
        }

        void SetClip(AudioClip clip)
        {
            m_aSource.clip = clip;
        }

        void InitializeAudioSource()
        {
            // playOnAwake is off, so Start decides when playback begins.
            m_aSource.playOnAwake = false;
            m_aSource.clip = m_clip;
            m_aSource.volume = 0.25f;
        }

        public void InitializeAudioData(AudioClip clip, CaptionText text, List<float> timestamps, List<UnityEvent> timestampsEvents)
        {
            m_clip = clip;
            m_timestamps = timestamps;
            m_captionText = text;
            TimestampsEvent = new List<UnityEvent>();
            // The caller's list is kept as it is, so later changes to it affect which events fire.
            // Playback, the timestamps and the counter are not restarted here.
            TimestampsEvent = timestampsEvents;
            InitializeAudioSource();
        }
    }
}

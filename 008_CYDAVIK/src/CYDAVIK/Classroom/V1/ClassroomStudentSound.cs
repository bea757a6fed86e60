/*
 * Plays one randomly chosen sound from a list each time the touch notifier reports a press on this
 * object. It plays through the ClassroomControl it finds on first use, and it also exposes a fixed
 * click event type and an analytics id for tracking.
 */
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Analytics.V1;
using UnityEngine;

namespace CYDAVIK.Classroom.V1
{
    public class ClassroomStudentSound : MonoBehaviour, ITrackableItem
    {
        [SerializeField] private MouseEventNotifier m_notifier;
        [SerializeField] private string[] m_audioIds;
        private ClassroomControl m_classroomControl;

        [SerializeField] private string m_analyticsId;

        ///Input EVENTS
        private void OnEnable()
        {
            // Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled object from
            // reacting to presses.
            m_notifier.OnDownEvents += HandleDownEvent;
        }

        private void OnDisable()
        {
            m_notifier.OnDownEvents -= HandleDownEvent;
        }

        public void HandleDownEvent()
        {
            PlaySound();
            TrackAnalyticsEvent();
        }

        public AnalyticsEventTypeEnum eventType
        {
            get { return AnalyticsEventTypeEnum.CLICK; }
        }

        public string analyticsId
        {
            get
            {
                return m_analyticsId;
            }

            set
            {
                m_analyticsId = value;
            }
        }

        public void TrackAnalyticsEvent()
        {
        }

        private void PlaySound()
        {
            // A null or empty list plays nothing.
            if ( m_audioIds != null && m_audioIds.Length > 0)
            {
                // The integer Random.Range excludes the upper bound, so with three ids the index
                // is 0, 1 or 2.
                int index = Random.Range(0, m_audioIds.Length);
                if( m_classroomControl == null )
                {
                    m_classroomControl = ClassroomControl.Find();
                    if( m_classroomControl == null )
                    {
                        Debug.LogWarning(string.Format("Attempting to play audio key {0} before ClassroomControl is created. Play aborted.", m_audioIds[index]));
                        return;
                    }
                }
                // These sounds go to the MASTER group, while ClassroomItem rollovers use
                // ROLLOVER_AUDIO.
                m_classroomControl.PlaySound(m_audioIds[index], AudioGroupType.MASTER);
            }
        }

        public void Track()
        {
            //do nothing
        }
    }
}

/*
 * Stores an analytics event type and id for the ITrackableItem contract and calls
 * TrackAnalyticsEvent as soon as both are set in the constructor.
 */
using CYDAVIK.Analytics.V1;
using UnityEngine;

namespace CYDAVIK.BasicsSubpages.MonoMVC.V1 
{
    public class BasicsAnalyticsItem : ITrackableItem
    {
        private AnalyticsEventTypeEnum m_eventType;
        /// <summary>
        /// Explicit implementation: the event type is readable only through an ITrackableItem
        /// reference.
        /// </summary>
        AnalyticsEventTypeEnum ITrackableItem.eventType { get { return this.m_eventType; } }

        private string m_analyticsId;
        private string analyticsId { get { return this.m_analyticsId; } }

        public BasicsAnalyticsItem(AnalyticsEventTypeEnum p_eventType, string p_analyticsId)
        {
            m_eventType = p_eventType;
            m_analyticsId = p_analyticsId;

            TrackAnalyticsEvent();
        }

        public void TrackAnalyticsEvent()
        {
        }

        public void Track()
        {
        }
    }
}

/*
 * Holds an analytics event type and identifier as serialized fields, so both can be set in the
 * Unity inspector. The scrollable button view passes two of these objects, one for arrows and one
 * for swipes, to its scroll-snap component.
 */
namespace CYDAVIK.StudentHomepage.V1
{
    using UnityEngine;
    using System;
    using Analytics.V1;

    [Serializable]
    public class AnalyticsObject : ITrackableItem
    {
        [SerializeField]
        private AnalyticsEventTypeEnum m_eventType;
        public AnalyticsEventTypeEnum eventType
        {
            get
            {
                return this.m_eventType;
            }
            set
            {
                this.m_eventType = value;
            }
        }

        [SerializeField]
        private string m_analyticsId;
        public string analyticsId
        {
            get
            {
                return this.m_analyticsId;
            }
            set
            {
                this.m_analyticsId = value;
            }
        }

        public void Track()
        {
        }
    }
}

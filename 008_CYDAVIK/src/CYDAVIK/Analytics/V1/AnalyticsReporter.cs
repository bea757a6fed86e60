/*
 * Sends queued EventLogPayload batches to the event-log web service as a JSON form field, building
 * on BaseAnalyticsReporter's queue and callbacks, and also offers a direct passthrough to Unity
 * Analytics custom events.
 */
using CYDAVIK.Core.ConnectivityManager;
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Analytics.V1
{
    public class AnalyticsReporter : BaseAnalyticsReporter<AnalyticsReporter, EventLogPayload, AnalyticsResponse>
    {
        protected override void OnEventsSent(AnalyticsResponse response)
        {
            base.OnEventsSent(response);
        }

        public static void SendUnityCustomEvent(string key, System.Collections.Generic.Dictionary<string, object> parameters)
        {
            UnityEngine.Analytics.Analytics.CustomEvent(key, parameters);
        }

        protected override void SendEvents()
        {
            // Moves the next batch into the shared m_events list; nothing is sent when it comes
            // back empty, and m_isReporting is set only when a request goes out.
            m_analyticsQueue.GetNextBatchOfEvent(m_events);

            if (m_events.Count > 0)
            {
                m_isReporting = true;
                // Wrapping the batch in an outer list makes the JSON an array holding one array of
                // payloads.
                var arguments = new System.Collections.Generic.List<System.Collections.Generic.List<EventLogPayload>>()
                {
                    m_events
                };
                string postData = JsonConvert.SerializeObject(arguments, Formatting.Indented, jsonSSetting);

                // Turns every backslash-backslash-slash sequence in the JSON text into
                // backslash-slash.
                postData = postData.Replace(@"\\/", @"\/");

                var args = new System.Collections.Generic.Dictionary<string, string>
                {
                    {"arguments", postData}
                };
                // The same failure handler is passed for both failure callbacks.
                WebServicesWrapper.instance.ApiRequestWithEndpoint<AnalyticsResponse>(m_eventLog, args, OnEventsSent, OnEventsFailure,
                    OnEventsFailure, 2);
            }
        }
    }
}

/*
 * Sends queued activity analytics events to a web endpoint in batches. Awake sets the queue's
 * folder, file name pattern and index key, and Start passes them to the queue's Init, so Awake's
 * values must be in place first. Start also subscribes to resource enumeration, connection change
 * and session validation messages. Each of these messages can call SendEventsIfAny, which starts
 * the base class's connectivity-check coroutine. SendEvents then posts the next batch and routes
 * the result both to the base handlers and to this class's public events.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.ResourceEnumerate;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.OfflineExperience.V2.Analytics
{
    public class ActivityAnalyticsReporter : BaseAnalyticsReporter<ActivityAnalyticsReporter, ActivityEventLogPayload, ProcessEventsResponse>
    {
        protected override void Awake()
        {
            base.Awake();
            m_folderName = "ProcessEvent";
            m_fileNameFormat = "ProcessEvent_{0}.dat";
            m_startingFileIndexKey = "processeventstartingfileindexkey";
        }

        protected override void Start()
        {
            Transmitter.instance.AddListener<ResourceEnumerateSC>(HandleSC);
            Transmitter.instance.AddListener<ConnectionChangeStatusSC>(OnConnectionChangedSC);
            Transmitter.instance.AddListener<ValidatedSessionSC>(OnValidateSession);
            m_analyticsQueue.Init(m_folderName, m_fileNameFormat, m_startingFileIndexKey);
        }

        protected override void SendEvents()
        {
            // The queue fills m_events with the next batch. When the batch is empty, the else
            // branch still reports completion, using a null list and a null response.
            m_analyticsQueue.GetNextBatchOfEvent(m_events);
            if (m_events.Count > 0)
            {
                m_isReporting = true;
                // The batch is wrapped as a one-element JSON array holding an object with an
                // "events" key, e.g. [{"events":[{...},{...}]}]. That text is sent as the single
                // "arguments" value.
                var payload =
                    JsonConvert.SerializeObject(
                        new List<Dictionary<string, List<ActivityEventLogPayload>>>
                        {
                            new Dictionary<string, List<ActivityEventLogPayload>>
                            {
                                {"events", m_events}
                            }
                        }, Formatting.None, jsonSSetting);

                // Collapses each two-backslash-then-slash sequence in the serialized text to
                // backslash-slash. For example, a string value holding \/ serializes as \\/ and is
                // sent as \/.
                payload = payload.Replace(@"\\/", @"\/");
                var arguments = new Dictionary<string, string>
                {
                    {"arguments", payload}
                };
                // The copy is taken so that the success and failure callbacks, which run later,
                // report the batch that was actually sent even if m_events changes meanwhile.
                var tempEventList = new List<ActivityEventLogPayload>(m_events);
                if (OnEventSentToApi != null)
                {
                    OnEventSentToApi(m_events);
                }
                WebServicesWrapper.instance.ApiRequestWithEndpoint<ProcessEventsResponse>(m_eventLog,
                    arguments,
                    eventResponse => { OnEventsSent(tempEventList, eventResponse); },
                    () => { OnEventsFailure(tempEventList); },
                    () => { OnEventsFailure(tempEventList); },
                    2)
                    ;
            }
            else
            {
                // For an empty batch, the base success handler runs with a null response, and
                // OnEventsSentToApiSuccess subscribers receive null, null.
                OnEventsSent(null, null);
            }
        }

        #region Events

        public event Action<List<ActivityEventLogPayload>> OnEventSentToApi;
        public event Action<List<ActivityEventLogPayload>, ProcessEventsResponse> OnEventsSentToApiSuccess;
        public event Action<List<ActivityEventLogPayload>> OnEventSentToApiFailure;

        /// <summary>
        /// Runs the base success handler first, then raises OnEventsSentToApiSuccess with the
        /// copied batch and the response.
        /// </summary>
        private void OnEventsSent(List<ActivityEventLogPayload> tempEventList,
            ProcessEventsResponse eventResponse)
        {
            OnEventsSent(eventResponse);
            if (OnEventsSentToApiSuccess != null)
            {
                OnEventsSentToApiSuccess(tempEventList, eventResponse);
            }
        }

        /// <summary>
        /// Both error callbacks of the request end here. They run the base failure handler before
        /// OnEventSentToApiFailure, which receives the copied batch.
        /// </summary>
        private void OnEventsFailure(List<ActivityEventLogPayload> tempEventList)
        {
            OnEventsFailure();
            if (OnEventSentToApiFailure != null)
            {
                OnEventSentToApiFailure(tempEventList);
            }
        }

        #endregion
        #region Helper Functions

        public bool HasEvents
        {
            get { return m_analyticsQueue.HasEvents; }
        }

        #endregion
        #region Event Listeners

        public override void HandleSC(ResourceEnumerateSC command)
        {
            base.HandleSC(command);
            SendEventsIfAny();
        }

        private void OnValidateSession(ValidatedSessionSC obj)
        {
            SendEventsIfAny();
        }

        /// <summary>
        /// A change to disconnected does nothing. Only a change that reports a connection tries to
        /// flush the queue.
        /// </summary>
        private void OnConnectionChangedSC(ConnectionChangeStatusSC obj)
        {
            if (obj.HasConnection)
            {
                SendEventsIfAny();
            }
        }

        /// <summary>
        /// All three conditions must hold. The AppSessionManager null check comes before GetToken,
        /// so the token is only read when the manager exists.
        /// </summary>
        protected void SendEventsIfAny()
        {
            if (m_analyticsQueue.HasEvents
                && AppSessionManager.instance != null
                && !string.IsNullOrEmpty(AppSessionManager.instance.GetToken()))
            {
                Debug.LogError(@"ActivityAnalyticsReporter: Events exist. Force-sending events right away");
                StartCoroutine(CheckConnectivityAndSendReports());
            }
        }

        #endregion
    }
}

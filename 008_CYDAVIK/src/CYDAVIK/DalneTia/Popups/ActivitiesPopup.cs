using CYDAVIK.Analytics.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.DalneTia.AnimalPages;
using CYDAVIK.Classroom.V1;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.Popups
{
    /// <summary>
    /// Popup to show activities using this pages sound group (i.e. letter activities)
    /// </summary>
    public class ActivitiesPopup : Window
    {
        //Const
        private const string ACTIVITY_PREFAB_NAME = "PopUps/ActivityTemplate";
        /// <summary>
        /// This is the endpoint key passed to the web services wrapper, not a URL.
        /// </summary>
        private const string GET_PLAYS_KEY = "stats_activity_plays";
        

        //Private Members
        private Queue<int> m_queueActivityID = new Queue<int>();
        /// <summary>
        /// The keys are activity ids stored as strings; every key must parse as an int or
        /// Initialize throws.
        /// </summary>
        private Dictionary<string, ActivityGroupInfo> m_groupInfoPayload;
        private int[] m_activityIds;
        /// <summary>
        /// Set only when the plays request returns; button callbacks read it, so they rely on it
        /// being non-null by then.
        /// </summary>
        private GetPlaysCYDAVIKWebServicesResponse m_playsObject;

        //Serialized Fields
        [SerializeField] private Transform m_activityContainer = null;
        [SerializeField] private TextMeshProUGUI m_title = null;
        [SerializeField] private Button m_closeButton = null;

        /// <summary>
        /// Initalize
        /// </summary>
        /// <param name="activityPayload">Activity Group Payload</param>
        /// <param name="headerText">Is it letter, words, whatever they want to call it...</param>
        public void Initialize(Dictionary<string, ActivityGroupInfo> activityPayload, string headerText)
        {
            // The listener is added on each call, so calling Initialize twice fires the close
            // handler twice.
            m_closeButton.onClick.AddListener(OnCloseButtonClicked);
            
            m_groupInfoPayload = activityPayload;
            m_title.text = headerText;

            // The ids keep the dictionary's key order, and the buttons are created in that same
            // order.
            List<string> a = m_groupInfoPayload.Keys.ToList();
            m_activityIds = a.ConvertAll(x => Int32.Parse(x)).ToArray();

            // With an empty payload no request is sent and the popup shows no buttons.
            GetActivityPlayCount();
        }

        /// <summary>
        /// Close button event behaver
        /// </summary>
        private void OnCloseButtonClicked()
        {
            SendAnalyticsForAnimalPage();
            BackButtonPressed();
        }

        /// <summary>
        /// The Back button was pressed for this window
        /// </summary>
        /// <param name="buttonName">Name of the button</param>
        public override void OnWindowButtonPressed(string buttonName)
        {
            if (buttonName == "buttonBack")
            {
                BackButtonPressed();
            }
        }
    
        /// <summary>
        /// Back Button Pressed
        /// </summary>
        public void BackButtonPressed()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// We need to get the play count for each activity so we can display the stars
        /// </summary>
        private void GetActivityPlayCount()
        {
            if (m_activityIds.Length > 0)
            {
                // The ids are wrapped in an outer array, so ids 4 and 7 are serialized as [[4,7]].
                int[][] array = { m_activityIds };

                WebServicesWrapper.instance.ApiRequestWithEndpoint<GetPlaysCYDAVIKWebServicesResponse>(
                    GET_PLAYS_KEY,
                    new Dictionary<string, string>()
                    {
                        {"arguments", JsonConvert.SerializeObject(array)}
                    },
                    OnGetPlaysComplete
                );
            }
        }

        /// <summary>
        /// Callback for play counts
        /// </summary>
        /// <param name="payload">Plays count payload</param>
        private void OnGetPlaysComplete(GetPlaysCYDAVIKWebServicesResponse payload)
        {
            // Stored before any loads start, because every load callback reads play counts from
            // it.
            m_playsObject = payload;

            //Activity ids is a string because this is built off their json payload
            foreach (int id in m_activityIds)
            {
                // The id is queued before its load starts. The callback dequeues in request order,
                // so this assumes loads complete in the order they were requested.
                m_queueActivityID.Enqueue(id);
                BundleStorage.instance.GetInstantiatedGameObject(ACTIVITY_PREFAB_NAME, OnActivityButtonLoaded, null, this);
            }
        }

        /// <summary>
        /// Callback for template loaded
        /// </summary>
        /// <param name="isSuccess">Was the request successful?</param>
        /// <param name="assetLoaded">Root prefab of the asset loaded</param>
        /// <param name="request">Request for the asset</param>
        private void OnActivityButtonLoaded(bool isSuccess, GameObject assetLoaded, AssetBundleRequest request)
        {
            // The dequeue happens even on failure, which keeps later ids matched to their own
            // callbacks.
            int id = m_queueActivityID.Dequeue();
            if (isSuccess)
            {
                ActivityGroupInfo activity = m_groupInfoPayload[id.ToString()];
                // This throws KeyNotFoundException if the plays response has no entry for the id.
                activity.m_playCount = m_playsObject.m_payload[id.ToString()];
                
                // Passing false keeps the local layout instead of the world position, as UI
                // children need.
                assetLoaded.transform.SetParent(m_activityContainer, false);
                ActivityPopupButtonHandler buttonHandler = assetLoaded.GetComponentInChildren<ActivityPopupButtonHandler>();
                buttonHandler.Initialize(activity);            
            }
        }

        /// <summary>
        /// Send analytics that we've open the activiy popup
        /// </summary>
        /// <returns>True if no error</returns>
        private bool SendAnalyticsForAnimalPage()
        {
            // Returns false and logs nothing when no AnimalPage is in the scene.
            AnimalPages.AnimalPage animalPage = FindObjectOfType<AnimalPages.AnimalPage>();
            if (animalPage != null)
            {
                string payload = animalPage.CreateStringForActivityPopupButton("close");
                AnalyticsReceiver.instance.LogClickEvent(payload);

                return true;
            }

            return false;
        }
    }
}

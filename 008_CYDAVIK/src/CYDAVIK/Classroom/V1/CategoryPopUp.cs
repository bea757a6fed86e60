/*
 * A Window that lists a group of activities as buttons. Awake renames the object so the static
 * Find can locate it and subscribes to NavigationEventRequestedSC, which OnDestroy removes.
 * OnDataReady deserializes the response, or takes it directly, and starts the Initialize
 * coroutine. That coroutine requests play counts, builds one ActivityButton per activity id, sets
 * the header and, one frame later, hooks the ScrollRect. Play counts arrive asynchronously and
 * become star counts on buttons matched by id string. A tap opens the activity through
 * NavigationResolver unless the list moved in the last 0.3 s; tapping an activity, pressing back
 * or close, or any navigation event closes the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using CYDAVIK.BookPlayer.V1.Book;
using CYDAVIK.Classroom.SubjectPage;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Pages.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CYDAVIK.Classroom.V1
{
    public class CategoryPopUp : Window
    {
        public static readonly string CONTAINER_NAME = "CategoryPopUp";
        public static readonly string PREFAB_NAME = "CategoryPopUp";

        /// <summary>
        /// Endpoint and domain keys that WebServicesWrapper resolves.
        /// </summary>
        private const string GET_PLAYS_KEY = "stats_activity_plays";
        private const string CDN_ROOT_KEY = "real_cdn_root_url";

        [SerializeField] private Transform m_elementsContainer;
        [SerializeField] private TextMeshProUGUI m_headerText;
        string m_rootCdnUrl;
        ActivityGroupInfoPayload m_groupInfoPayload;

        /// <summary>
        /// Keyed by activity id as a string, so that the keys of the play-count response can be
        /// looked up directly.
        /// </summary>
        private Dictionary<string, ActivityButton> m_buttons;

        private ScrollRect m_scrollRect;
        /// <summary>
        /// Time.time of the last scroll event that had non-zero velocity; IsScrolling reads it.
        /// </summary>
        private float m_lastscrollTime;

        /// <summary>
        /// When non-empty, takes precedence over the payload's page name and is passed through
        /// PrepareTextLabel first.
        /// </summary>
        public string header { get; set; }

        protected override void Awake()
        {
            base.Awake();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(HandleSC);
            // Find locates the popup through GameObject.Find, so the object name must equal
            // CONTAINER_NAME.
            name = CONTAINER_NAME;
        }

        private void Start()
        {
            RectTransform rectTransform = GetComponent<RectTransform>();

            // With stretched anchors, this fills the parent except for a 114-unit inset on the
            // left.
            rectTransform.offsetMin = new Vector2(114, 0);
            rectTransform.offsetMax = new Vector2(0, 0);
        }

        /// <summary>
        /// The payload's m_pageName becomes the header fallback in both overloads.
        /// </summary>
        public void OnDataReady(string data)
        {
            ClassroomCYDAVIKWebServicesResponse<ActivityGroupInfoPayload> activityGroupInfoPayload =
                JsonConvert.DeserializeObject<ClassroomCYDAVIKWebServicesResponse<ActivityGroupInfoPayload>>(data);

            StartCoroutine(Initialize(activityGroupInfoPayload.m_payload, activityGroupInfoPayload.m_payload.m_pageName));
        }

        public void OnDataReady(ClassroomCYDAVIKWebServicesResponse<ActivityGroupInfoPayload> response)
        {
            StartCoroutine(Initialize(response.m_payload, response.m_payload.m_pageName));
        }

        /// <summary>
        /// The payload is stored before GetActivityPlayCount, because that method reads
        /// m_acitvityIds from it. The CDN root gets a trailing slash before it is handed to each
        /// button.
        /// </summary>
        public IEnumerator Initialize(ActivityGroupInfoPayload payload, string headerText)
        {
            m_groupInfoPayload = payload;
            GetActivityPlayCount();
            m_rootCdnUrl = WebServicesWrapper.instance.GetDomainWithKey(CDN_ROOT_KEY);
            m_rootCdnUrl = m_rootCdnUrl + "/";
            m_buttons = new Dictionary<string, ActivityButton>();

            foreach (int activityId in payload.m_acitvityIds)
            {
                ActivityGroupInfo activityInfo = payload.m_activityInfo[activityId.ToString()];

                ActivityButton categoryPopUpElement = ActivityButton.Create(m_elementsContainer);

                m_buttons.Add(activityId.ToString(), categoryPopUpElement);

                // A failed create ends the coroutine, so the header text and scroll setup below
                // never run.
                if (categoryPopUpElement == null)
                {
                    Debug.LogError("GroupActivityIcon create failed!");
                    yield break;
                }

                categoryPopUpElement.activityPressed += OnGroupActivityIconClick;
                categoryPopUpElement.activitySoundPlayed += PlayAudio;

                categoryPopUpElement.Initialize(activityInfo, m_rootCdnUrl);
                categoryPopUpElement.SetLabelSize(12);
                categoryPopUpElement.SetVisible(true, false);
            }

            // Uses the payload header only when header is null or empty.
            m_headerText.text = string.IsNullOrEmpty(header) ? headerText : PrepareTextLabel(header);

            // Refresh the translation as per the header text.
            if (m_headerText.gameObject.GetComponent<TextToTranslate_Classroom>() != null)
            {
                m_headerText.gameObject.GetComponent<TextToTranslate_Classroom>().RefreshDumpKeyAndTranslate();
            }

            // Resumes on the next frame, then scrolls to the top (verticalNormalizedPosition 1 is
            // the top). The ScrollRect is on the container's parent.
            yield return null;

            m_scrollRect = m_elementsContainer.transform.parent.GetComponent<ScrollRect>();
            m_scrollRect.verticalNormalizedPosition = 1f;
            // Every scroll value change calls ScrollRecord, which only counts events while the
            // list is moving.
            m_scrollRect.onValueChanged.AddListener(
                a =>
                {
                    ScrollRecord();
                });
        }

        #region Finding & Creation

        /// <summary>
        /// Returns null when no object has that name; if the object exists but has no component,
        /// the error is logged and null is still returned.
        /// </summary>
        public static CategoryPopUp Find()
        {
            GameObject go = GameObject.Find(CONTAINER_NAME);
            CategoryPopUp popUp = null;

            if (go != null)
            {
                popUp = go.GetComponent<CategoryPopUp>();

                if (popUp == null)
                {
                    Debug.LogError("CategoryPopUp object is corupted!");
                }
            }

            return popUp;
        }

        /// <summary>
        /// Loads the prefab from Resources. A null parent leaves the instance at the scene root.
        /// Every failure is logged and returns null.
        /// </summary>
        public static CategoryPopUp Create(Transform parent = null)
        {
            GameObject prefab = Resources.Load(PREFAB_NAME) as GameObject;
            if (prefab == null)
            {
                Debug.LogError("Original prefab load failed!");
                return null;
            }

            GameObject instance = Instantiate(prefab);

            if (instance == null)
            {
                Debug.LogError("Instantiate CategoryPopUp prefab failed!");
                return null;
            }

            instance.transform.SetParent(parent, false);

            CategoryPopUp popUp = instance.GetComponent<CategoryPopUp>();

            if (popUp == null)
            {
                Debug.LogError("Prefab is corrupted");
                return null;
            }

            return popUp;
        }
        #endregion


        /// <summary>
        /// Removes each {…}, (…) and […] group, matching non-greedily, and turns each run of three
        /// backslashes into a newline. For example, "Math (Grade 2) {id}" becomes "Math  ";
        /// surrounding spaces are not trimmed.
        /// </summary>
        private string PrepareTextLabel(string text)
        {
            string pattern = @"(\{.*?\}|\(.*?\)|\[.*?\])";
            string cleanText = text;
            cleanText = Regex.Replace(cleanText, pattern, string.Empty);

            cleanText = cleanText.Replace(@"\\\", "\n");

            return cleanText;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Transmitter.instance.RemoveListener<NavigationEventRequestedSC>(HandleSC);
        }

        /// <summary>
        /// Wraps the id array in an outer array, so the "arguments" value is JSON like [[1,2,3]].
        /// No request is made when the ids are null or empty. The reply goes to OnGetPlaysComplete
        /// at high priority.
        /// </summary>
        public void GetActivityPlayCount()
        {
            int [][] arguments = new int[1][];
            arguments[0] = m_groupInfoPayload.m_acitvityIds;

            if (arguments[0] != null && arguments[0].Length > 0)
            {
                string jsonData = JsonConvert.SerializeObject(arguments);
                
                Dictionary<string, string> postParameters = new Dictionary<string, string>();
                postParameters.Add("arguments", jsonData);
                WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<Dictionary<string, int>>>(GET_PLAYS_KEY, postParameters, OnGetPlaysComplete, null, null, (int)WebServicesWrapper.RequestPriority.HIGH);
            }
        }

        /// <summary>
        /// A null response or payload is logged and dropped, and the stars stay unchanged.
        /// </summary>
        private void OnGetPlaysComplete(CYDAVIKWebServicesResponse<Dictionary<string, int>> playsObject)
        {
            if (playsObject == null)
            {
                Debug.LogError("playsObject is null!");
                return;
            }

            if (playsObject.m_payload == null)
            {
                Debug.LogError("playsObject.m_payload is null!");
                return;
            }

            OnActivityPlaysComplete(playsObject.m_payload);
        }


        /// <summary>
        /// Ids with no matching button are ignored.
        /// </summary>
        public void OnActivityPlaysComplete(Dictionary<string, int> activities)
        {           
            foreach (var activity in activities)
            {
                if (m_buttons.ContainsKey(activity.Key))
                {
                    m_buttons[activity.Key].SetStarCount(activity.Value);
                }
            }
        }

        public void OnGroupActivityIconClick(ActivityButtonInfo<ActivityGroupInfo> m_data)
        {
            Debug.Log("GroupActivityIconClick ==> " + m_data.m_info.m_url);

            // A tap that ends a drag would otherwise open an activity, so taps are ignored until
            // 0.3 s after the last movement.
            if (IsScrolling())
            {
                return;
            }

            NavigationResolver.RequestActivity(m_data.m_info);

            // The popup is destroyed right after the request, so it closes on every activity tap
            // that is not ignored.
            Destroy(gameObject);
        }

        public void OnCategoryPopUpCloseButtonClick()
        {
            Destroy(gameObject);
        }

        public override void OnWindowButtonPressed(string buttonName)
        {
            base.OnWindowButtonPressed(buttonName);

            if (buttonName == "buttonBack")
            {
                OnBackButtonPress();
            }
        }

        private void OnBackButtonPress()
        {
            Destroy(gameObject);
        }


        /// <summary>
        /// Any navigation event closes the popup immediately; the event's contents are not used.
        /// </summary>
        public void HandleSC(NavigationEventRequestedSC parameters)
        {
            CloseWindowImediately();
        }


        /// <summary>
        /// onValueChanged can fire while velocity is zero, so only events with real movement update
        /// the timestamp.
        /// </summary>
        private void ScrollRecord()
        {
            if (m_scrollRect != null)
            {
                if (m_scrollRect.velocity.magnitude > 0)
                {
                    m_lastscrollTime = Time.time;
                }
            }
            else
            {
                m_lastscrollTime = Time.time;
            }
        }

        /// <summary>
        /// Example: with the last movement at 10.0 s, a tap at 10.2 s counts as scrolling and one
        /// at 10.35 s does not. Without a ScrollRect, the result is always false.
        /// </summary>
        private bool IsScrolling()
        {
            float scollCheckTime = 0.3f;
            bool result = false;

            if (m_scrollRect != null)
            {
                if (m_lastscrollTime + scollCheckTime > Time.time)
                {
                    result = true;
                }
            }
            else
            {
                m_lastscrollTime = Time.time;
            }

            return result;
        }

        public void PlayAudio(string sound)
        {            
            if (string.IsNullOrEmpty(sound) || sound.Trim().Length == 0)
            {
                Debug.LogError("Cannot play sound with empty name");
                return;
            }

            string cdnRootUrl = WebServicesWrapper.instance.GetDomainWithKey(CDN_ROOT_KEY);
            // The root from the web service is joined to "/artwork" and then to sound, so sound
            // should begin with "/": "/a.mp3" gives root/artwork/a.mp3.
            string audioSource = cdnRootUrl + "/artwork" + sound;

            PlayAudioAtController(audioSource);
        }

        /// <summary>
        /// The path serves as both clip path and unique id. The clip plays in the rollover group,
        /// does not play on awake and is destroyed after playing.
        /// </summary>
        private void PlayAudioAtController(string audioPath)
        {
            if (string.IsNullOrEmpty(audioPath))
            {
                Debug.LogError("Cannot play sound for empty audio path.");
                return;
            }

            SoundConfigParamObject paramo = new SoundConfigParamObject();
            paramo.m_isPlayOnAwake = false;
            paramo.m_groupType = AudioGroupType.ROLLOVER_AUDIO;
            paramo.m_pathToClip = audioPath;
            paramo.m_uniqueId = audioPath;
            paramo.m_destroyAfterPlaying = true;
            UnityAudioPlayerController.instance.PlaySound(paramo, null, null);
        }
    }
}

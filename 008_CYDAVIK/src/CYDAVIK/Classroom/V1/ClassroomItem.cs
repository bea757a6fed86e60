/*
 * Drives one tappable classroom item. Awake may hide it on non-tablets, rewrites its id and JSON
 * parameters for the international market, and hooks any Button on it. Pointer down starts a
 * press, and Update turns a press held for MAX_TAP_DURATION into a rollover that plays the item's
 * audio. A pointer up before that counts as a tap that raises OnItemClick, navigates and logs an
 * analytics click. Navigation either sends a request through Transmitter, after fitting id and
 * parameters to the classroom type and level, or fetches activity group info into a category
 * popup. OnDestroy releases the textures and materials of child GAF animations.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.V1;
using System.Collections.Generic;

namespace CYDAVIK.Classroom.V1
{
    public class ClassroomItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, ITrackableItem
    {
        /// <summary>
        /// Key under which the item id is passed in the dictionary sent with a subject page
        /// navigation request.
        /// </summary>
        private static readonly string SUBJECT_PAGE_KEY = "SUBJECT_PAGE_KEY"; ////This is a feme workaround to communicate with the Native Layer
        /// <summary>
        /// Key under which the item's JSON parameter array is passed next to SUBJECT_PAGE_KEY.
        /// </summary>
        private static readonly string SUBJECT_PAGE_JSON_PARAMS = "SUBJECT_PAGE_JSON_PARAMS"; ////This is a feme workaround to communicate with the Native Layer
        /// <summary>
        /// Matched with Contains, so any id holding these letters anywhere is treated as such an
        /// item.
        /// </summary>
        private static readonly string SUBJECT_PAGES_POINTING_ITEM_ID = "tk"; ////This Id is set in Inspector and signals that it's a Subject Pages pointing item
        private static readonly string UNIQUE_PARAM = "Unique"; ////For JSON serialization for international Web API
        private static readonly string LIBRARIES_PARAM = " Libraries"; ////For JSON serialization for international Web API
        /// <summary>
        /// The four pieces below are joined with the library part, the unique part and a language
        /// code into a four-element JSON string array; UpdateIDAndJsonParams shows a traced result.
        /// </summary>
        private static readonly string JSON_PARAMS_INTERNATIONAL_FIRSTPARAM = "[\"T-K Classroom"; ////For JSON serialization for international Web API
        private static readonly string JSON_PARAMS_INTERNATIONAL_SECONDPARAM = "\", \"\", \""; ////For JSON serialization for international Web API
        private static readonly string JSON_PARAMS_INTERNATIONAL_THIRDPARAM = "\", \"";////For JSON serialization for international Web API
        private static readonly string JSON_PARAMS_INTERNATIONAL_FOURTHPARAM = "\"]";////For JSON serialization for international Web API

        //This is an Event that will be fired off, when we initiate some link/button action in this classroom item
        public delegate void ItemClickDelegate(string _id);

        [SerializeField] private bool m_forceEnglishAudio = true;///do we want to use English audio no matter what Languages is set on the device?
        /// <summary>
        /// Base path for the alphabet navigation; the item's audio id is appended as the letter
        /// value.
        /// </summary>
        private string m_alphatbetURL = "html5/games/letter_lines/classroom_letterline/classroom_letter_line?letter=";
        /// <summary>
        /// Item id sent with subject page requests. UpdateIDAndJsonParams prefixes it with a
        /// language code, and UpdateNavigationParmeters replaces its text after the last hyphen
        /// with a grade prefix.
        /// </summary>
        [SerializeField] private string m_id;
        /// <summary>
        /// JSON array of strings: index 0 is compared to a classroom name and index 3 is replaced
        /// by a grade name. The whole text is also sent as the arguments of the activity group
        /// request.
        /// </summary>
        [SerializeField] private string m_jsonParams;
        /// <summary>
        /// Navigation target; when empty, a tap skips navigation. ProcessNavigation rewrites some
        /// values of it in place.
        /// </summary>
        [SerializeField] private string m_navigationId;
        [SerializeField, Tooltip("If the destination we are navigating to is in Unity (as opposed to on the native side")]
        private LinkType m_linkType = LinkType.NATIVE;
        [SerializeField, Tooltip("Audio paths are delivered via the classroomInfo payload. This ID us used to extract it from that dictionary")]
        private string m_audioId;
        [SerializeField] private string m_groupActivityName = null;
        private UnityEngine.UI.Image m_outline;
        [SerializeField] private GameObject m_unpressedGroup;
        [SerializeField] private GameObject m_pressedGroup;
        /// <summary>
        /// When true, Awake deactivates the item on any device not reported as a tablet.
        /// </summary>
        [SerializeField] private bool m_tabletOnly = false;

        /// <summary>
        /// Time.timeSinceLevelLoad at the last pointer down, used by Update to detect a long press.
        /// </summary>
        private float m_pressBegin = 0.0f;
        /// <summary>
        /// True from pointer down until pointer up or exit; only a release while still pressed can
        /// navigate.
        /// </summary>
        private bool m_pressed = false;
        /// <summary>
        /// Set once a press outlasts MAX_TAP_DURATION. It blocks navigation on release and keeps
        /// the audio from replaying during the same press.
        /// </summary>
        private bool m_rollOverState = false;
        /// <summary>
        /// Created on the first activity group navigation and reused; OnGroupInfoRequestComplete
        /// fills it with the response payload.
        /// </summary>
        private CategoryPopUp m_activityGroupPopup;
        /// <summary>
        /// Located lazily through ClassroomControl.Find by the first method that needs it.
        /// </summary>
        private ClassroomControl m_classroomControl;

        private const string GET_ACTIVITYGROUP_INFO = "activitygroup_getactivityinfo";
        /// <summary>
        /// Seconds a press must last to count as a rollover instead of a tap.
        /// </summary>
        private const float MAX_TAP_DURATION = 0.5f;

        [SerializeField] private string m_analyticsId;
        [SerializeField] private AnalyticsEventTypeEnum m_eventType = AnalyticsEventTypeEnum.CLICK;

        public string id
        {
            get
            {
                return m_id;
            }
            set
            {
                m_id = value;
            }
        }

        public event ItemClickDelegate OnItemClick;
        /// <summary>
        /// Subscribers receive the analytics id, not the item id.
        /// </summary>
        private void RaiseEvent_OnItemClick()
        {
            if (OnItemClick != null)
            {
                OnItemClick(this.analyticsId);
            }
        }


        public AnalyticsEventTypeEnum eventType
        {
            get { return m_eventType; }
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

        public void Track()
        {
        }
        void Awake()
        {
            // The early return skips the id conversion and the click listener, since the item is
            // hidden anyway.
            if (m_tabletOnly && Core.V1.Settings.QualityManager.GetDeviceType() != Core.V1.Settings.HandheldType.TABLET)
            {
                gameObject.SetActive(false);
                return;
            }

            // Runs once per Awake, so the language code is prefixed to the id only once per
            // instance.
            UpdateIDAndJsonParams();

            UnityEngine.UI.Button button = GetComponent<UnityEngine.UI.Button>();
            if (button != null)
            {
                button.onClick.AddListener(OnClick);
            }

            if (m_outline != null)
            {
                m_outline.GetComponent<Renderer>().enabled = false;
            }

            m_pressed = false;
            m_rollOverState = false;
        }

        //The single UI event will be written in the inspector
        public void OnClick()
        {
            
        }

        /// <summary>
        /// Runs only for international builds and only on subject page items, and rebuilds
        /// m_jsonParams from scratch. If the old params contain "Unique", the result is ["T-K
        /// Classroom", "", "&lt;code&gt;", "Unique"]. Otherwise it is ["T-K Classroom Libraries",
        /// "", "&lt;code&gt;", ""]. Here &lt;code&gt; is the localization language passed through
        /// LanguageConverter.ToCydavikCode, and the same code is then prefixed to m_id.
        /// </summary>
        private void UpdateIDAndJsonParams()
        {
            if (MarketAndLanguage.GetMarketLocation() == MarketLocation.INTERNATIONAL)
            {
                //Change only the Subject Pages pointing item
                if ( m_id.Contains(SUBJECT_PAGES_POINTING_ITEM_ID))
                {
                    string uniqueParam = string.Empty;
                    string librariesParam = string.Empty;

                    if (m_jsonParams.Contains(UNIQUE_PARAM))
                    {
                        uniqueParam = UNIQUE_PARAM;
                    }
                    else
                    {
                        librariesParam = LIBRARIES_PARAM;
                    }

                    m_jsonParams = JSON_PARAMS_INTERNATIONAL_FIRSTPARAM + librariesParam + JSON_PARAMS_INTERNATIONAL_SECONDPARAM +
                    LanguageConverter.ToCydavikCode(MarketAndLanguage.GetLocalizationLanguage()) + JSON_PARAMS_INTERNATIONAL_THIRDPARAM + uniqueParam + JSON_PARAMS_INTERNATIONAL_FOURTHPARAM;
                    m_id = LanguageConverter.ToCydavikCode(MarketAndLanguage.GetLocalizationLanguage()) + m_id;
                }
            }
        }

        ///INPUT EVENTS
        public void OnPointerExit(PointerEventData eventData)
        {
            // Leaving the item cancels the press, so a later pointer up neither navigates nor
            // logs.
            SetPressedVisuals(false);
            m_pressed = false;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            SetPressedVisuals(true);
            m_pressBegin = Time.timeSinceLevelLoad;
            m_pressed = true;
            // Clears any rollover left from an earlier press, so this press can become a tap or a
            // fresh rollover.
            m_rollOverState = false;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            SetPressedVisuals(false);
            // Only a press that began on this item and was not cancelled by an exit gets past this
            // check. A press that already became a rollover only restores the visuals.
            if (m_pressed)
            {
                m_pressed = false;
                if (!m_rollOverState)
                {
                    Debug.Log("On Process");
                    RaiseEvent_OnItemClick();
                    ProcessNavigation();

                    ///BI Logging
                    AnalyticsReceiver.instance.LogClickEvent(analyticsId);
                }
            }
        }

        public void Update()
        {
            // Example: pressed at 2.0 s since level load, the first Update at or after 2.5 s sets
            // the rollover and plays the audio once; releasing at 2.3 s instead counts as a tap.
            if (m_pressed && !m_rollOverState && (Time.timeSinceLevelLoad - m_pressBegin) >= MAX_TAP_DURATION)
            {
                m_rollOverState = true;
                PlayAudio();
            }
        }

        /// <summary>
        /// Picks the grade mapping by classroom type. Without a ClassroomControl, or for an
        /// unsupported type, it logs and leaves the id and parameters unchanged.
        /// </summary>
        private void UpdateNavigationByLevel()
        {
            if (m_classroomControl == null)
            {
                m_classroomControl = ClassroomControl.Find();
                if (m_classroomControl == null)
                {
                    Debug.LogWarning(string.Format(" Can't locate Classroom Control instance."));
                    return;
                }
            }

            switch ( m_classroomControl.ClassroomType)
            {
                case Classroom.Type.FIRST_AND_SECOND_GRADE:
                {
                    UpdateNavigationByLevelFirstSecondGrade();
                    break;
                }
                case Classroom.Type.PRE_K:
                {
                    UpdateNavigationByLevelPreK();
                    break;
                }
                default:
                    Debug.Log("[ClassroomItem]UpdateNavigationByLevel Type: " + m_classroomControl.ClassroomType + " is not supported!");
                    break;
            }
        }

        /// <summary>
        /// Each level maps to a grade name and an id suffix. A level outside the listed cases only
        /// logs, so the parameters keep whatever they held before.
        /// </summary>
        private void UpdateNavigationByLevelPreK()
        {
            switch (m_classroomControl.ClassroomLevel)
            {
                case "TT":
                case "01":
                case "02":
                {
                    UpdateNavigationParmeters("T-K Classroom", "pres", "Preschool");
                    break;
                }
                case "03":
                case "04":
                {
                    UpdateNavigationParmeters("T-K Classroom", "prek", "Pre-k");
                    break;
                }
                case "05":
                case "06":
                {
                    UpdateNavigationParmeters("T-K Classroom", "kind", "Kindergarten");
                    break;
                }
                default:
                    Debug.Log("[ClassroomItem]UpdateNavigationByLevelPreK Level: " + m_classroomControl.ClassroomLevel + " is not supported!");
                    break;
            }
        }

        /// <summary>
        /// Same scheme for the first and second grade classroom: levels 07–08 and 09–10 each pick a
        /// grade, and other levels leave the parameters untouched.
        /// </summary>
        private void UpdateNavigationByLevelFirstSecondGrade()
        {
            switch (m_classroomControl.ClassroomLevel)
            {
                case "07":
                case "08":
                    {
                        UpdateNavigationParmeters("1st & 2nd Grade Classroom", "firs", "1st Grade");
                        break;
                    }
                case "09":
                case "10":
                    {
                        UpdateNavigationParmeters("1st & 2nd Grade Classroom", "seco", "2nd Grade");
                        break;
                    }
                default:
                    Debug.Log("[ClassroomItem]UpdateNavigationByLevelFirstSecondGrade Level: " + m_classroomControl.ClassroomLevel + " is not supported!");
                    break;
            }
        }

        /// <summary>
        /// Parses m_jsonParams as a string array. Only when its first element equals classroom_id
        /// does it write the grade into the fourth element, reserialize the array and replace the
        /// id's text after its last hyphen with id_prefix; e.g. "x-pres" with prefix "kind" becomes
        /// "x-kind". Because the suffix is replaced rather than appended, running this on every tap
        /// gives the same result for the same level.
        /// </summary>
        private void UpdateNavigationParmeters(string classroom_id, string id_prefix, string grade)
        {
            string [] paramList = null;
            paramList = Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(m_jsonParams);
            if (paramList != null)
            {
                if (paramList[0] == classroom_id)
                {
                    paramList[3] = grade;
                    m_jsonParams = Newtonsoft.Json.JsonConvert.SerializeObject(paramList);
                    id = id.Remove(id.LastIndexOf("-"));
                    id = id + "-" + id_prefix;
                }
            }
            else
            {
                Debug.Log("[ClassroomItem]UpdateNavigationParmeters error - no jsonParams ");
            }
        }

        private void ProcessNavigation()
        {
            // With an empty or null navigation id, a tap does nothing beyond raising the event and
            // logging.
            if (!string.IsNullOrEmpty(m_navigationId))
            {
                switch (m_linkType)
                {
                    //This corrections are existing for some time now and also works for NATIVE navigation
                    case LinkType.NATIVE:
                    case LinkType.UNITY:
                        // The level adjustment runs before the dictionary is filled, so the
                        // subject page request carries the adjusted id and parameters.
                        UpdateNavigationByLevel();

                        //We create a dictionary to pass the two SP related strings to native side:
                        Dictionary<string, string> subjectPageDict = new Dictionary<string, string>();

                        ///Subject Pages flow:
                        if (m_navigationId == "SubjectPageMain" || m_navigationId == "html5/abc/subject_pages")
                        {
                            //Set the parameter for SubjectPages
                            m_navigationId = "SubjectPageMain";
                            // The dictionary is only filled for the subject page target; every
                            // other target sends null.
                            subjectPageDict.Add(SUBJECT_PAGE_KEY, this.id);
                            subjectPageDict.Add(SUBJECT_PAGE_JSON_PARAMS, this.m_jsonParams);
                        }
                        else if (m_navigationId == "BasicsLandingMain" || m_navigationId == "/html5/abc/basics_homepage")
                        {
                            //Set the parameter for BasicsLanding on iOS:
                            m_navigationId = "BasicsLandingMain";
                        }

                        // m_navigationId is overwritten with the alphabet URL here, so later taps
                        // no longer match "Basic_Alphabet" and send that stored URL through the
                        // final branch.
                        if (m_navigationId == "Basic_Alphabet" )
                        {
                            m_navigationId = m_alphatbetURL + m_audioId;
                            Transmitter.instance.Send(new NavigationEventRequestedSC(m_navigationId, null, false));
                        }
                        else if (m_navigationId == "SubjectPageMain" || m_navigationId == "html5/abc/subject_pages") 
                        {
                            Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC(m_navigationId, subjectPageDict, false));
                        }
                        else
                        {
                            Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC(m_navigationId, null, false));
                        }
                        // Shown for every NATIVE or UNITY navigation; nothing in this class hides
                        // it again.
                        LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
                        break;


                    case LinkType.ACTIVITY_GROUP:
                        if( m_activityGroupPopup == null ) ////!!!has to be cached
                        {
                            // The popup is parented under the classroom instance's transform, and
                            // the same instance serves later requests.
                            m_activityGroupPopup = CategoryPopUp.Create(ClassroomControl.ClassroomInstance.transform);
                        }
                        if( m_navigationId == "SubjectPageMain")
                        {
                            // Stores the subject page id and parameters in the session before the
                            // request is sent.
                            SessionManager.SetSubjectPageIdAndParams(m_id, m_jsonParams);
                        }
                        // Sends m_jsonParams as the "arguments" entry. The response arrives in
                        // OnGroupInfoRequestComplete, which relies on the popup created above.
                        WebServicesWrapper.instance.ApiRequestWithEndpoint<ClassroomCYDAVIKWebServicesResponse<ActivityGroupInfoPayload>>(GET_ACTIVITYGROUP_INFO, new Dictionary<string, string> { { "arguments", m_jsonParams} }, OnGroupInfoRequestComplete, null, null, 2);
                        break;

                    default:
                        Debug.LogError("Link type is wrong!");
                        break;
                }
            }
        }

        /// <summary>
        /// Pressing shows the pressed group and hides the unpressed one, and releasing does the
        /// reverse; any group left unassigned is skipped.
        /// </summary>
        private void SetPressedVisuals(bool pressed)
        {
            if( m_outline != null )
            {
                m_outline.GetComponent<Renderer>().enabled = pressed;
            }

            if( m_pressedGroup != null)
            {
                m_pressedGroup.SetActive(pressed);
            }

            if( m_unpressedGroup != null)
            {
                m_unpressedGroup.SetActive(!pressed);
            }
        }

        /// <summary>
        /// Plays the rollover audio keyed by m_audioId through ClassroomControl, which is found on
        /// first use; without one it logs and plays nothing.
        /// </summary>
        private void PlayAudio()
        {
            if (m_classroomControl == null)
            {
                m_classroomControl = ClassroomControl.Find();
                if (m_classroomControl == null)
                {
                    Debug.LogWarning(string.Format("Attempting to play audio key {0} before ClassroomControl is created. Play aborted.", m_audioId));
                    return;
                }
            }

            m_classroomControl.PlaySound(m_audioId, AudioGroupType.ROLLOVER_AUDIO);
        }

        public void OnGroupInfoRequestComplete( ClassroomCYDAVIKWebServicesResponse<ActivityGroupInfoPayload> jsonPayload)
        {
            Debug.Log("OnGroupInfoRequestComplete ==> " + jsonPayload);

            // The popup setup runs as a coroutine owned by this item, so it stops if this item's
            // GameObject is deactivated or destroyed.
            StartCoroutine(m_activityGroupPopup.Initialize(jsonPayload.m_payload, m_groupActivityName));
        }

        private void OnAudioReady(string id)
        {
            AudioPlayerController.instance.PlayAudio(id);
        }

        /// <summary>
        /// For every GAF animation under this item, drops its loaded texture references, unloads
        /// each shared material through Resources.UnloadAsset and clears the material dictionary.
        /// </summary>
        private void OnDestroy()
        {
            var animations = transform.GetComponentsInChildren<GAF.Core.GAFMovieClip>();
            if (animations != null && animations.Length > 0)
            {
                for (int i = 0; i < animations.Length; i++)
                {
                    animations[i].asset.dropLoadedTexturesReferences();

                    var materialDictionary = animations[i].getSharedMaterials();
                    foreach (KeyValuePair<string, Material> kvp in materialDictionary)
                    {
                        Resources.UnloadAsset(kvp.Value);
                    }
                    materialDictionary.Clear();
                    materialDictionary = null;
                    animations[i] = null;
                }
            }

        }
    }
}

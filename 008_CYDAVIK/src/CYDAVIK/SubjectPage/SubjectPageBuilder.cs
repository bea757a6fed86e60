/*
 * Builds a subject page from a navigation payload and keeps it in step with the user's choices.
 * Awake creates the object pools, subscribes to the page controller's PageLoaded and
 * UpdateActivities events, and measures a detection rectangle around the activities scroll view.
 * OnSubjectPageLoaded spawns category and subcategory tiles from the node that matches the api
 * key, adds extra free draw and keyboard tiles for some keys, and sets up the grade selector.
 * OnUpdateActivities then selects the remembered or first category, and the ShowActivities
 * coroutines fill the grid with pooled activity buttons from the ActivityManager payloads.
 * Scrolling drives UpdateButtons, which shows only the buttons inside the detection rectangle.
 * Presses become navigation messages sent through the Transmitter, while session state and
 * analytics events are written along the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MovementEffects;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.V1.ObjectPooling;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Classroom.SubjectPage;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Pages.V1;

namespace CYDAVIK.SubjectPage
{
    /// <summary>
    /// Scene singleton through Instance, set in Awake and cleared in OnDestroy. Every tile, button
    /// and grade icon it creates has its events wired back to handlers in this class, so the class
    /// alone decides selection, navigation, session saving and analytics for the page.
    /// </summary>
    public class SubjectPageBuilder : MonoBehaviour, ITrackableItem
    {
        /// <summary>
        /// Starting sizes for the pools created in CreateObjectPools. Spawn can still be called
        /// once a pool is used up; these numbers only set how many instances exist up front.
        /// </summary>
        const int InitialSubjectCategoryPoolSize = 4;
        const int InitialSubjectSubcategoryPoolSize = 4;
        /// <summary>
        /// Four times fifty, so 200 activity buttons are created up front. That matches the four
        /// grid columns set in Awake.
        /// </summary>
        const int InitialSubjectActivityPoolSize = 4*50;
        /// <summary>
        /// Matches one whitespace character. Regex.Replace with a single space turns each tab or
        /// newline into a space but does not merge runs, so "Art\n&amp;\tColors" becomes "Art &amp;
        /// Colors" and two spaces stay two spaces.
        /// </summary>
        const string RemoveWhiteSpaceRegex = @"[\s]";

        /// <summary>
        /// Endpoint name passed to ApiRequestWithEndpoint when an aggregate activity is pressed.
        /// Its response fills the pending category popup.
        /// </summary>
        const string GET_ACTIVITYGROUP_INFO = "activitygroup_getactivityinfo";

        /// <summary>
        /// Type strings compared exactly against ActivityGroupInfo.m_type in OnActivityPressed to
        /// pick the navigation route. Any other type goes to NavigationResolver.
        /// </summary>
        const string READ_TO_ME_ACTIVITY_TYPE = "readtome";
        const string READ_TO_ME_SCENE_NAME = "ReadToMe";
        const string MUSIC_VIDEO_ACTIVITY_TYPE = "music_video";
        const string ANMATION_ACTIVITY_TYPE = "animation";
        /// <summary>
        /// Prefix of the webview cookie value. SetCookie appends the session manager's subject page
        /// key to it.
        /// </summary>
        const string CONTINUE_TO_STRING = "abc/subject_pages?state=home/kindergarten&nodeid=";  

        [SerializeField]
        SubjectPageController m_subjectPageController;

        [SerializeField]
        SubjectPageCategory m_subjectCategoryPrefab;

        [SerializeField]
        SubjectPageSubCategory m_subjectSubCategoryPrefab;

        [SerializeField]
        ActivityButton m_activityButtonPrefab;

        [SerializeField]
        Button m_gradeSelectButtonPrefab;

        [SerializeField]
        private CategoryPopUp m_categoryPopupPrefab;

        [SerializeField]
        Transform m_subjectCategoryParent;

        [SerializeField]
        Transform m_subjectSubcategoryParent;

        [SerializeField]
        Transform m_subjectSubcategoryContainer;

        [SerializeField]
        Transform m_activityParent;

        /// <summary>
        /// Grid on the activity parent. Awake sets it to four columns, and the speak english
        /// category switches it to three.
        /// </summary>
        private GridLayoutGroup m_grid;

        private ClassroomControl m_classroomControl;

        /// <summary>
        /// Keyboard instance created by CreateKeyboard. Once it is set, later keyboard clicks only
        /// call Show on it instead of creating another.
        /// </summary>
        GameObject m_keyboard;
        /// <summary>
        /// True between a keyboard click and the keyboard's creation. OnCategoryClicked clears it,
        /// so a CreateKeyboard coroutine that is still waiting creates nothing once another
        /// category has been chosen.
        /// </summary>
        bool m_waitingKeyboardToLoad = false;

        [SerializeField]
        [global::Core.Localization.LinguaFranca.Runtime.TranslationKeyIsValueInInspector]
        TMPro.TextMeshProUGUI m_categoryText;

        [SerializeField]
        Image m_subjectImage;

        [SerializeField]
        Image m_TopMenuImage;

        [SerializeField]
        Image m_TextSpeakEnglishImage;

        [SerializeField]
        ScrollRect m_activitiesScrollRect;

        /// <summary>
        /// The category the user last chose. HideAllNonCurrentCategory deselects every other
        /// selected category.
        /// </summary>
        SubjectPageCategory m_currentCategory;

        const int LAST_INDEX = 6;
        /// <summary>
        /// World-space rectangle around the scroll view, enlarged in Awake and again in
        /// SetScrollRectBounds. CheckActivityVisibility tests button positions against it.
        /// </summary>
        Rect m_dectectionRect;

        /// <summary>
        /// Time.time of the last frame in which the scroll rect was moving. IsScrolling compares
        /// against it to ignore presses made during or just after a drag.
        /// </summary>
        float m_lastscrollTime;

        /// <summary>
        /// Api key of the loaded page, set in OnSubjectPageLoaded. It is used as the PlayerPrefs
        /// key for the current category and as the base when a grade is switched.
        /// </summary>
        private string m_CurrentApiKey;

        /// <summary>
        /// Navigation node label with each whitespace character replaced by a space. It is set only
        /// when the controller has no category data for the page key, and the analytics strings are
        /// built from it.
        /// </summary>
        string subjectPageLabel;

        [SerializeField]
        GridElementsFitter m_gridFitter;

        [SerializeField]
        Button m_gradeSelectButton;

        [SerializeField]
        private GradeSelectorMenu m_gradeSelector;
        /// <summary>
        /// Width of one grade icon. For the two-grade classroom the selector is sized to 125.5 × 2
        /// = 251 wide.
        /// </summary>
        private float m_gradeSelectorIconWidth = 125.5f;

        [SerializeField]
        Sprite[] m_gradeIconSprites;

        [SerializeField]
        private Image m_caret;

        [SerializeField]
        private Sprite m_whiteArrow;

        [SerializeField]
        private Sprite m_blackArrow;

        /// <summary>
        /// Icon layout data handed to every activity button in its Initialize call.
        /// </summary>
        [SerializeField]
        private ActivityButton.ActivityIconTransformInfo[] m_activityIconInfos;

        /// <summary>
        /// The current api key with a fixed suffix, so api key "abc" gives "abc_scroll_rect_pos_".
        /// </summary>
        private string m_scrollRectPosKey
        {
            get { return m_CurrentApiKey + "_scroll_rect_pos_"; }
        }

        /// <summary>
        /// Buttons in the order they were spawned, which is the order of the payload's activity
        /// ids. UpdateButtons and the Parse methods rely on list index following grid order.
        /// </summary>
        readonly List<ActivityButton> m_spawnedButtons = new List<ActivityButton>();

        /// <summary>
        /// Unity coroutines started by OnCategoryClicked for the first subcategory's activities.
        /// The list is cleared whenever a category is selected.
        /// </summary>
        List<UnityEngine.Coroutine> m_showActivitiesCoroutines = new List<UnityEngine.Coroutine>();

        CYDAVIK.Classroom.V1.SessionManager m_sessionManager;

        /// <summary>
        /// Session data loaded in OnSubjectPageLoaded. Any category or subcategory click sets it
        /// back to null, so from then on ShowActivities scrolls to the top instead of the saved
        /// position.
        /// </summary>
        CYDAVIK.Classroom.V1.SessionData m_sessionData;

        /// <summary>
        /// Set when a keyboard tile is built, so OnSubjectPageLoaded ends by preloading the
        /// keyboard bundle.
        /// </summary>
        bool m_shouldPreloadKeyboard = false;

        /** Analytics **/
        public AnalyticsEventTypeEnum eventType { get; private set; }
        /// <summary>
        /// The event most recently built by GenerateAnalyticID or SetAnalyticsId. Track logs
        /// whatever is stored here, so each build must happen right before its Track call.
        /// </summary>
        public IAnalyticsEvent analyticsId { get; private set; }
        /// <summary>
        /// Market filled in by MarketAndLanguage.Initialize in Awake. INTERNATIONAL changes
        /// category names and analytics strings.
        /// </summary>
        protected MarketLocation m_SubjectPagesLocation;

        private Language m_language;

        public static SubjectPageBuilder Instance
        {
            get; private set;
        }

        /// <summary>
        /// Runs once when the component wakes. It prepares pools and listeners before the
        /// controller fires PageLoaded or UpdateActivities, since both handlers use the pools and
        /// references set up here.
        /// </summary>
        void Awake()
        {
            Instance = this;

            // Caps rendering at 60 frames per second while this page is alive.
            Application.targetFrameRate = 60;

            Core.Synapse.V1.Transmitter.instance.Send(new ChangeShellPanelSC(true));

            // CreateObjectPools may find the controller by type when the serialized field is
            // empty. It must therefore run before the event subscriptions below, which use
            // m_subjectPageController.
            CreateObjectPools();
            
            m_subjectPageController.UpdateActivities += OnUpdateActivities;
            m_subjectPageController.PageLoaded += OnSubjectPageLoaded;

            CYDAVIK.UI.V1.LoadingIndicatorHandler.instance.ShowProgressIndicator(true);

            if(m_activityParent != null)
            {
                m_grid = m_activityParent.gameObject.GetComponent<GridLayoutGroup>();

                if(m_grid != null)
                {
                    // Four activity buttons per row by default. OnSubjectPageLoaded lowers this to
                    // three for the speak english category.
                    m_grid.constraintCount = 4;
                }
                else
                {
                    Debug.LogError("no grid was found");
                }
            }
            else
            {
                Debug.LogError("Activity parent reference not set! GameObject: " + name);
            }

            if(m_subjectImage == null)
            {
                Debug.LogError("Header image reference not set! GameObject: " + name);
            }

            if(m_caret != null)
            {
                m_caret.color = Color.clear;
            }
            else
            {
                Debug.LogError("Caret image reference not set! GameObject: " + name);
            }

            if(m_activitiesScrollRect != null)
            {
                // Takes the min and max of the four world corners so the rectangle stays correct
                // whatever the transform's rotation or flips.
                RectTransform scrollRectTransform = m_activitiesScrollRect.transform as RectTransform;

                var worldCorners = new Vector3[4];
                scrollRectTransform.GetWorldCorners( worldCorners);
                m_dectectionRect = new Rect();
                m_dectectionRect.x = Mathf.Min(worldCorners[0].x, worldCorners[1].x, worldCorners[2].x, worldCorners[3].x);
                m_dectectionRect.y = Mathf.Min(worldCorners[0].y, worldCorners[1].y, worldCorners[2].y, worldCorners[3].y);
                m_dectectionRect.width   = Mathf.Max(worldCorners[0].x, worldCorners[1].x, worldCorners[2].x, worldCorners[3].x) - Mathf.Min(worldCorners[0].x, worldCorners[1].x, worldCorners[2].x, worldCorners[3].x);
                m_dectectionRect.height  = Mathf.Max(worldCorners[0].y, worldCorners[1].y, worldCorners[2].y, worldCorners[3].y) - Mathf.Min(worldCorners[0].y, worldCorners[1].y, worldCorners[2].y, worldCorners[3].y);
                // Grows the rectangle by a third in height and a quarter in width, then shifts it
                // to stay centred. For an 800 × 600 view at (0,0): width 1000 and x = −125; height
                // 798 and y = −131.67 + 1. Buttons just off screen therefore already count as
                // visible.
                m_dectectionRect.height += m_dectectionRect.height * 0.33f; 
                m_dectectionRect.width += m_dectectionRect.width * 0.25f;
                m_dectectionRect.x -= m_dectectionRect.width * 0.25f / 2f;
                m_dectectionRect.y -= m_dectectionRect.height * 0.33f / 2f;
                m_dectectionRect.y += 1f; // This hack is to account for the mixup with screen space y axis: top-bottom and unity rect world space y axis: bottom-top
            }
            else
            {
                Debug.LogError("Activities scroll rect reference not set! GameObject: " + name);
            }

            if (m_gradeSelectButton != null)
            {
                // Removing first attaches the handler exactly once, even if it was already on the
                // button. OnSubjectPageLoaded uses the same pair of calls.
                m_gradeSelectButton.onClick.RemoveListener(OnGradeSelectOpen);

                m_gradeSelectButton.onClick.AddListener(OnGradeSelectOpen);
            }

            // Every scroll callback both refreshes button visibility and records the scroll time
            // used by IsScrolling.
            m_activitiesScrollRect.GetComponent<ScrollCallbacks>().OnScrollCallback += UpdateButtons;
            m_activitiesScrollRect.GetComponent<ScrollCallbacks>().OnScrollCallback += ScrollRecord;

            // Fills market and language together. The controller is given the same language so
            // audio matches it.
            MarketAndLanguage.Initialize(out m_SubjectPagesLocation, out m_language);
            m_subjectPageController.m_language = m_language;

            if (m_gradeSelector == null)
            {
                Debug.LogError("Grade selector not assigned");
            }
            else if(m_language != Language.en_US && m_language != Language.es_US)
            {
                m_gradeSelector.gameObject.SetActive(false);
            }

            m_gradeSelector.CloseButton.onClick.AddListener(OnGradeSelectClose);

            m_sessionManager = FindObjectOfType<CYDAVIK.Classroom.V1.SessionManager>();

            if (m_sessionManager == null)
            {
                Debug.LogError("Session manager reference not found! GameObject: " + name);
            }

            // Language changes from the TranslationManager reach ToggleTranslation. OnDestroy
            // removes this subscription.
            TranslationManager.instance.m_observerDelegates += this.ToggleTranslation;
            m_showActivitiesCoroutines = new List<UnityEngine.Coroutine>();
        }

        /// <summary>
        /// Sets up pools on the prefabs themselves. Later Spawn, GetSpawned and RecycleAll calls on
        /// the same prefab reference work against these pools. A missing prefab is only logged, and
        /// any later pool call on it will fail.
        /// </summary>
        void CreateObjectPools()
        {
            if (m_subjectPageController == null)
            {
                m_subjectPageController = FindObjectOfType<SubjectPageController>();
                if (m_subjectPageController == null)
                {
                    // Without a controller the page cannot work, so the whole parent object is
                    // destroyed and no pools are created.
                    Destroy(transform.parent.gameObject);
                    return;
                }
            }

            if (m_subjectCategoryPrefab != null)
            {
                m_subjectCategoryPrefab.CreatePool(InitialSubjectCategoryPoolSize);
            }
            else
            {
                Debug.LogError("Subject Category Prefab reference not set! GameObject: " + name);
            }

            if (m_subjectSubCategoryPrefab != null)
            {
                m_subjectSubCategoryPrefab.CreatePool(InitialSubjectSubcategoryPoolSize);
            }
            else
            {
                Debug.LogError("Subject Subcategory prefab reference not set! GameObject: " + name);
            }

            // The activity button prefab always comes from Resources, replacing whatever was
            // assigned in the Inspector.
            m_activityButtonPrefab = Resources.Load<ActivityButton>("SubjectPageActivityButton");
            if (m_activityButtonPrefab != null)
            {
                m_activityButtonPrefab.CreatePool(InitialSubjectActivityPoolSize);
            }
            else
            {
                Debug.LogError("Activity Button reference not set! GameObject: " + name);
            }

            if (m_subjectCategoryParent == null)
            {
                Debug.LogError("Subject category reference not set! GameObject: " + name);
            }

            if (m_subjectSubcategoryParent == null)
            {
                Debug.LogError("Subject sub category reference not set! GameObject: " + name);
            }
        }

        /// <summary>
        /// Clears the singleton and detaches the scroll rect value listeners and the translation
        /// observer, so neither points at a destroyed object.
        /// </summary>
        void OnDestroy()
        {
            Instance = null;
           
            m_activitiesScrollRect.onValueChanged.RemoveAllListeners();
            TranslationManager.instance.m_observerDelegates -= this.ToggleTranslation;
        }

        /// <summary>
        /// Stores the new language and switches the controller's audio to it. The speak english
        /// header text sprite is swapped only while that image is active. Languages without a case
        /// leave the current sprite unchanged.
        /// </summary>
        void ToggleTranslation(Language language)
        {
            this.m_language = language;
            m_subjectPageController.LanguageToggleAudio(m_language);

            if (m_TextSpeakEnglishImage != null && m_TextSpeakEnglishImage.IsActive())
            {
                switch (m_language)
                {
                    case Language.zh_CN:
                        m_TextSpeakEnglishImage.sprite = SpriteStorage.Instance["speakenglish_header_subjectpage_text_cn"];
                        break;
                    case Language.zh_TW:
                        m_TextSpeakEnglishImage.sprite = SpriteStorage.Instance["speakenglish_header_subjectpage_text_tw"];
                        break;
                    case Language.en_US:
                    case Language.es_US:
                        m_TextSpeakEnglishImage.sprite = SpriteStorage.Instance["speakenglish_header_subjectpage_text_en"];
                        break;
                    case Language.ja_JP:
                        m_TextSpeakEnglishImage.sprite = SpriteStorage.Instance["speakenglish_header_subjectpage_text_jp"];
                        break;
                }
            }
        }

        /// <summary>
        /// Recomputes the detection rectangle after a category has been shown in
        /// OnUpdateActivities. Growth is the same as in Awake, but the offsets differ: for an 800 ×
        /// 600 view, width becomes 1000 with x moved left by 165, and height becomes 798 with y
        /// moved down by 39.9 and then up by 1.
        /// </summary>
        private void SetScrollRectBounds()
        {
            RectTransform scrollRectTransform = m_activitiesScrollRect.transform as RectTransform;

            var worldCorners = new Vector3[4];
            scrollRectTransform.GetWorldCorners(worldCorners);
            m_dectectionRect = new Rect();
            m_dectectionRect.x = Mathf.Min(worldCorners[0].x, worldCorners[1].x, worldCorners[2].x, worldCorners[3].x);
            m_dectectionRect.y = Mathf.Min(worldCorners[0].y, worldCorners[1].y, worldCorners[2].y, worldCorners[3].y);
            m_dectectionRect.width = Mathf.Max(worldCorners[0].x, worldCorners[1].x, worldCorners[2].x, worldCorners[3].x) - Mathf.Min(worldCorners[0].x, worldCorners[1].x, worldCorners[2].x, worldCorners[3].x);
            m_dectectionRect.height = Mathf.Max(worldCorners[0].y, worldCorners[1].y, worldCorners[2].y, worldCorners[3].y) - Mathf.Min(worldCorners[0].y, worldCorners[1].y, worldCorners[2].y, worldCorners[3].y);
            m_dectectionRect.height += m_dectectionRect.height * 0.33f;
            m_dectectionRect.width += m_dectectionRect.width * 0.25f;
            m_dectectionRect.x -= m_dectectionRect.width * 0.33f / 2f;
            m_dectectionRect.y -= m_dectectionRect.height * 0.1f / 2f;
            m_dectectionRect.y += 1f; // This hack is to account for the mixup with screen space y axis: top-bottom and unity rect world space y axis: bottom-top
        }

        /// <summary>
        /// Saves the session when the app is paused, so a later return can restore category,
        /// subcategory and scroll position.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                UpdateSession();
            }
        }

        /// <summary>
        /// Saves the selection under the controller's navigation id. It takes the first selected
        /// tile in each pool, and writes only when some category is selected. With no selected
        /// subcategory an empty key is stored. It records the scroll position, where 1 is the top,
        /// and the current UTC ticks.
        /// </summary>
        void UpdateSession()
        {
            if (m_sessionManager != null && m_activitiesScrollRect != null && m_subjectCategoryPrefab != null && m_subjectSubCategoryPrefab != null)
            {
                SubjectPageCategory category = null;
                SubjectPageSubCategory subcategory = null;

                List<SubjectPageCategory> spawnedCategories = m_subjectCategoryPrefab.GetSpawned<SubjectPageCategory>();
                List<SubjectPageSubCategory> spawnedSubcategories = m_subjectSubCategoryPrefab.GetSpawned<SubjectPageSubCategory>();

                if (spawnedCategories != null && spawnedCategories.Count > 0)
                {
                    for (int i = 0; i < spawnedCategories.Count; i++)
                    {
                        if (spawnedCategories[i] != null && spawnedCategories[i].selected == true)
                        {
                            category = spawnedCategories[i];
                            break;
                        }
                    }
                }

                if (spawnedSubcategories != null && spawnedSubcategories.Count > 0)
                {
                    for (int i = 0; i < spawnedSubcategories.Count; i++)
                    {
                        if (spawnedSubcategories[i] != null && spawnedSubcategories[i].Selected == true)
                        {
                            subcategory = spawnedSubcategories[i];
                            break;
                        }
                    }
                }

                if (category != null)
                {
                    string subcategoryApiKeyString = (subcategory != null) ? subcategory.APIKey : string.Empty;

                    CYDAVIK.Classroom.V1.SessionData data = new CYDAVIK.Classroom.V1.SessionData();
                    data.ActivityVerticalNormalizedPosition = m_activitiesScrollRect.verticalNormalizedPosition;
                    data.SelectedCategory = category.APIKey;
                    data.SelectedSubcategory = subcategoryApiKeyString;                    
                    data.CurrentTime = DateTime.UtcNow.Ticks;

                    m_sessionManager.UpdateSessionData(data, m_subjectPageController.navigationId);
                }
            }
            
        }

        /// <summary>
        /// Fills the grid with the buttons of the category's payload. Found payloads with no ids or
        /// no info change nothing, so buttons already shown stay. Each id missing from the info map
        /// is logged and skipped. The rest spawn in id order, so grid order and m_spawnedButtons
        /// index agree.
        /// </summary>
        IEnumerator<float> ShowActivities(SubjectPageCategory category, bool forceReload = false)
        {
            if (category != null && m_activityButtonPrefab != null)
            {
                int requestedCategoryIndex = FindPageID(category.PageID);
                if (requestedCategoryIndex != -1)
                {
                    // FindPageID returns an index into the same ActivityGroupPayloads list, so it
                    // addresses the matching payload here.
                    CYDAVIK.Classroom.V1.ActivityGroupInfoPayload payload = CYDAVIK.SubjectPage.ActivityGroup.ActivityManager.Instance.ActivityGroupPayloads[requestedCategoryIndex];
                    if (payload.m_acitvityIds != null && payload.m_acitvityIds.Length > 0 && payload.m_activityInfo != null && payload.m_activityInfo.Count > 0)
                    {
                        
                        // Recycles old buttons only after the payload is known to hold activities,
                        // so an empty payload leaves the previous grid in place.
                        RecycleActivities();
                        
                        for (int i = 0; i < payload.m_acitvityIds.Length; i++)
                        {
                            int activityID = payload.m_acitvityIds[i];

                            // The info map is keyed by the id's decimal text, so activity id 42 is
                            // looked up as "42".
                            if (payload.m_activityInfo.ContainsKey(activityID.ToString()))
                            {
                                CYDAVIK.Classroom.V1.ActivityGroupInfo info = payload.m_activityInfo[activityID.ToString()];
                                if (info != null)
                                {
                                    ActivityButton button = m_activityButtonPrefab.Spawn();
                                    m_spawnedButtons.Add(button);

                                    if (button != null)
                                    {
                                        Transform buttonTransform = button.transform;

                                        button.Initialize(info, m_activityIconInfos, CYDAVIK.SubjectPage.ActivityGroup.ActivityManager.Instance.IconURLPath);
                                        // The press and sound events of each spawned button are
                                        // handled by this builder.
                                        button.activityPressed += OnActivityPressed;
                                        button.activitySoundPlayed += OnActivitySoundPlayed;
                                        // SetParent keeps world position, so the local position,
                                        // scale and rotation are reset. This stops a reused pooled
                                        // button from carrying offsets from its last use.
                                        buttonTransform.SetParent(m_activityParent);
                                        buttonTransform.localPosition = Vector3.zero;
                                        buttonTransform.localScale = Vector3.one;
                                        buttonTransform.localRotation = Quaternion.identity;

                                        category.AddActivity(button);
                                    }
                                }
                                else
                                {
                                    Debug.LogError("ActivityGroupInfo reference is invalid! " + "ActivityID: " + activityID);
                                }
                            }
                            else
                            {
                                Debug.LogError("ActivityGroupInfoPayload doesn't contain key: " + "ActivityID: " + activityID);
                            }
                        }

                        if (m_activitiesScrollRect != null)
                        {
                            // Restores the saved scroll position only while session data is
                            // present and flagged for update. Otherwise the view goes to the top
                            // (1 is the top in a ScrollRect).
                            m_activitiesScrollRect.verticalNormalizedPosition = (m_sessionData != null && m_sessionData.UpdateSession == true) ? m_sessionData.ActivityVerticalNormalizedPosition : 1f;
                        }

                        // Waits half a second so the grid layout can position the new buttons
                        // before visibility is judged from their world positions.
                        yield return Timing.WaitForSeconds(0.5f);
                        UpdateButtons();
                    }
                }
                else
                {
                    Debug.LogError("Requested category index is -1");
                }                
            }
            else
            {
                Debug.LogError("Category was null");
            }

            yield return 0f;
        }

        /// <summary>
        /// Clears each spawned button's activity, then returns all buttons to the pool.
        /// Resources.UnloadUnusedAssets lets assets no longer referenced be freed. The center index
        /// is reset to 0 because the old list indices no longer exist.
        /// </summary>
        void RecycleActivities()
        {     
            List<ActivityButton> buttons = m_activityButtonPrefab.GetSpawned<ActivityButton>();
            for (int i = 0; i < buttons.Count; ++i)
            {  
                buttons[i].ClearActivity();
            }

            m_activityButtonPrefab.RecycleAll<ActivityButton>();
            Resources.UnloadUnusedAssets();

            m_spawnedButtons.Clear();
            m_centerVisibleActivityIndex = 0;
        }

        /// <summary>
        /// Index of the payload whose page id matches. If none matches, the result is -1.
        /// </summary>
        int FindPageID(string PageID)
        {
            for (int i = 0; i < CYDAVIK.SubjectPage.ActivityGroup.ActivityManager.Instance.ActivityGroupPayloads.Count; ++i)
            {
                // Ordinal string comparison. With duplicate page ids the first payload wins.
                if(PageID == CYDAVIK.SubjectPage.ActivityGroup.ActivityManager.Instance.ActivityGroupPayloads[i].m_pageId)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Same flow as the category overload, but for a subcategory's page id. Missing ids and
        /// null info entries are skipped without a log. It also recycles the current grid, so
        /// whichever ShowActivities call runs last decides what is shown.
        /// </summary>
        IEnumerator<float> ShowActivities(SubjectPageSubCategory subCategory, bool forceReload = false)
        {
            int index = FindPageID(subCategory.PageID);
            if (index >= 0)
            {
                CYDAVIK.Classroom.V1.ActivityGroupInfoPayload payload = CYDAVIK.SubjectPage.ActivityGroup.ActivityManager.Instance.ActivityGroupPayloads[index];
                if (payload != null)
                {
                    if (payload.m_pageId == subCategory.PageID && payload.m_acitvityIds != null && payload.m_acitvityIds.Length > 0 && payload.m_activityInfo != null && payload.m_activityInfo.Count > 0)
                    {
                        RecycleActivities();

                        for (int i = 0; i < payload.m_acitvityIds.Length; i++)
                        {
                            int activityID = payload.m_acitvityIds[i];

                            if (payload.m_activityInfo.ContainsKey(activityID.ToString()))
                            {
                                CYDAVIK.Classroom.V1.ActivityGroupInfo info = payload.m_activityInfo[activityID.ToString()];
                                if (info != null)
                                {
                                    ActivityButton button = m_activityButtonPrefab.Spawn();
                                    m_spawnedButtons.Add(button);

                                    if (button != null)
                                    {
                                        Transform buttonTransform = button.transform;

                                        button.Initialize(info, m_activityIconInfos, CYDAVIK.SubjectPage.ActivityGroup.ActivityManager.Instance.IconURLPath);
                                        button.activityPressed += OnActivityPressed;
                                        button.activitySoundPlayed += OnActivitySoundPlayed;
                                        buttonTransform.SetParent(m_activityParent);
                                        buttonTransform.localPosition = Vector3.zero;
                                        buttonTransform.localScale = Vector3.one;
                                        buttonTransform.localRotation = Quaternion.identity;

                                        subCategory.AddActivity(button);
                                    }
                                }
                            }
                        }

                        if (m_activitiesScrollRect != null)
                        {
                            m_activitiesScrollRect.verticalNormalizedPosition = (m_sessionData != null && m_sessionData.UpdateSession == true) ? m_sessionData.ActivityVerticalNormalizedPosition : 1f;
                        }

                        yield return Timing.WaitForSeconds(0.5f);
                        UpdateButtons();
                    }
                }
            }            

            yield return 0f;
        }

        /// <summary>
        /// Free draw tiles do not change the selection or the grid. They log a click event and ask
        /// for navigation to the painter route.
        /// </summary>
        void FreeDrawClicked(SubjectPageCategory category)
        {
            GenerateAnalyticID(AnalyticsEventTypeEnum.CLICK, category, null);
            Track();

            Core.Synapse.V1.Transmitter.instance.Send(new NavigationEventRequestedSC("/html5/color/painter"));
        }

        /// <summary>
        /// Moves the caret under a category by copying only the category's world x, so the caret
        /// keeps its own height. The speak english all category gets no caret move. The black arrow
        /// is used when a keyboard is created, the white one otherwise.
        /// </summary>
        void SetCaret(SubjectPageCategory category, bool blackArrow = false)
        {
            if (m_caret != null && category != null && category.APIKey != m_subjectPageController.GetInternationalGroupKey(InternationalSubject.SPEAK_ENGLISH_ALL))
            {
                Transform caretTransform = m_caret.transform;
                Transform categoryTransform = category.transform;
                Vector3 caretPosition = caretTransform.position;
                caretPosition.x = categoryTransform.position.x;
                caretTransform.position = caretPosition;

                if(blackArrow)
                {
                    m_caret.GetComponent<Image>().sprite = m_blackArrow;
                }
                else
                {
                    m_caret.GetComponent<Image>().sprite = m_whiteArrow;
                }
            }
           
        }

        /// <summary>
        /// Logs the stored analyticsId. Any exception is caught and logged, so a failing analytics
        /// call never breaks the click or load handler that called Track.
        /// </summary>
        public void Track()
        {        
            try
            {
                /** Analytics V1 **/
                AnalyticsReceiver.instance.LogEvent(analyticsId);
            }
            catch (Exception exc)
            {
                Debug.LogException(exc);
            }
        }

        /// <summary>
        /// Builds analyticsId from the given tiles. For CLICK, the link name comes from the
        /// subcategory when both tiles are given. VIEW builds a ViewAnalyticsEvent from page area
        /// and detail. Other event types, or a missing controller, set eventType but keep the
        /// previous analyticsId.
        /// </summary>
        void GenerateAnalyticID(AnalyticsEventTypeEnum type, SubjectPageCategory category, SubjectPageSubCategory subcategory = null)
        {
            eventType = type;
            if (m_subjectPageController != null)
            {
                if (eventType == AnalyticsEventTypeEnum.CLICK)
                {
                    string linkname = null;
                    if (category != null)
                    {
                        linkname = category.AnalyticsID;
                    }

                    if (subcategory != null)
                    {
                        linkname = subcategory.AnalyticsID;
                    }

                    string gradeLevel, pageArea, pageWall, pageCategory, pageSection, pageDetail, subjectString;             
                    GetDataForAnalytics(out gradeLevel, out pageArea, out pageWall, out pageCategory,
                        out pageSection, out pageDetail, out subjectString, category, subcategory);


                    Dictionary<string, string> optionalArguments = new Dictionary<string, string>();
                    optionalArguments.Add("linkName", linkname);

                    analyticsId = new BuiltInAnalyticsEvent(eventType, optionalArguments, subjectString, gradeLevel);
                }
                else if (eventType == AnalyticsEventTypeEnum.VIEW)
                {
                    string gradeLevel, pageArea, pageWall, pageCategory, pageSection, pageDetail, subjectString;
                    GetDataForAnalytics(out gradeLevel, out pageArea, out pageWall, out pageCategory, out pageSection, out pageDetail, out subjectString,
                        category, subcategory);

                    analyticsId = new ViewAnalyticsEvent(null, pageArea, pageDetail, false, gradeLevel, subjectString);
                }
            }
        }

        /// <summary>
        /// Derives every analytics string from the page label, the category and subcategory names,
        /// the grade and the market. The results are all lowercase. Ampersands become "and", and
        /// category and subcategory names have each whitespace character turned into a space.
        /// </summary>
        void GetDataForAnalytics(out string gradeLevel, out string pageArea, out string pageWall, out string pageCategory,
            out string pageSection, out string pageDetail, out string subjectString, SubjectPageCategory category, SubjectPageSubCategory subcategory = null)
        {
            StringBuilder pageDetailSB = new StringBuilder();

            pageDetailSB.Append("native member::native classroom::native ");

            string subjectPageNameStr = string.Empty;
            gradeLevel = GradeKeyForAnalytics(m_subjectPageController.gradeKey);

            if (!string.IsNullOrEmpty(subjectPageLabel))
            {
                // For example, label "Art & Colors" becomes "art and colors".
                subjectPageNameStr = subjectPageLabel.Replace("&", "and").ToLower();
            }

            // In the international market a navigation id containing "sp" always names the page
            // "speak english", and any name containing "music" becomes just "music".
            if(m_SubjectPagesLocation == MarketLocation.INTERNATIONAL)
            {
                if(m_subjectPageController.navigationId.Contains("sp"))
                {
                    subjectPageNameStr = "speak english";
                }

                if(subjectPageNameStr.Contains("music"))
                {
                    subjectPageNameStr = "music";
                }
            }

            if (IsFirstOrSecondGrade)
            {
                pageDetailSB.Append("first grade "); 
            }

            // Worked example, non-international, grade "Kindergarten", label "Art & Colors",
            // category "Music & Art Activities": detail becomes "native member::native
            // classroom::native art and colors::native music and art-kindergarten".
            pageDetailSB.Append(subjectPageNameStr);

            string categoryName = string.Empty;

            if (category != null)
            {
                // Whitespace is normalised before "&" is replaced, so "Music\n&\nArt" still
                // becomes "music and art".
                categoryName = Regex.Replace(category.CategoryName, RemoveWhiteSpaceRegex, " ").ToLower();
                categoryName = categoryName.Replace("&", "and").ToLower();

                if(m_SubjectPagesLocation == MarketLocation.INTERNATIONAL)
                {
                    categoryName = GetInternationalCategoryName(categoryName);
                    pageDetailSB.Append("::native " + categoryName);
                }
                else
                {
                    if (categoryName == "music and art activities")
                    {
                        pageDetailSB.Append("::native music and art");
                    }
                    else
                    {
                        pageDetailSB.Append("::native " + categoryName);
                    }
                }
            }

            string subcategoryName = string.Empty;
            if (subcategory != null)
            {
                // Hyphens become spaces and apostrophes are removed, so "Kids' Sing-Along" becomes
                // "kids sing along" before it is appended after a dash.
                subcategoryName = Regex.Replace(subcategory.SubcategoryName, RemoveWhiteSpaceRegex, " ").ToLower();
                subcategoryName = subcategoryName.Replace("&", "and").Replace("-", " ").Replace("'", string.Empty);
                pageDetailSB.Append("-" + subcategoryName);
            }

            pageArea = string.Empty;

            if (IsFirstOrSecondGrade)
            {
                pageArea = "native " + subjectPageNameStr;

                if (pageArea.Contains("Reading and Writing") || pageArea.Contains("Games and Puzzle") || pageArea.Contains("Science and Health"))
                {
                    pageArea = pageArea.Replace("and ", string.Empty);
                }
            }
            else
            {
                pageArea = "native " + subjectPageNameStr;

                if (m_SubjectPagesLocation == MarketLocation.INTERNATIONAL)
                {
                    // International pages put the member prefix into the page area instead of
                    // adding a grade suffix to the detail.
                    pageArea = "native member::native " + subjectPageNameStr;
                }
                else if (IsGradeBased)
                {
                    // Adds the grade with hyphens removed, for example "Pre-k" gives "Prek" from
                    // GradeKeyForAnalytics, then "-prek" is appended.
                    pageDetailSB.Append("-" + gradeLevel.ToLower().Replace("-", string.Empty));
                }
            }

            // First and second grade pages take the subject from the category for library and
            // videos, with "music videos" mapped to "art and music", and from the subcategory for
            // games and puzzles.
            if (IsFirstOrSecondGrade)
            {                  
                subjectString = subjectPageNameStr.ToLower();

                if (subjectString == "library")
                {
                    subjectString = categoryName;
                }
                else if (subjectString == "videos")
                {
                    subjectString = categoryName;
                    if (categoryName == "music videos")
                    {
                        subjectString = "art and music";
                    }
                }
                else if (subjectString == "games and puzzles")
                {
                    subjectString = subcategoryName;
                }

                // The format adds a space before the separator, so subject "art" gives "native
                // member::native classroom ::native art".
                pageSection = string.Format("{0}::native {1}", "native member::native classroom ", subjectString);

                pageArea = pageArea.ToLower();
                pageWall = "native member";
                pageCategory = "native member::native classroom";
                pageSection = pageSection.ToLower();
                pageDetail = pageDetailSB.ToString().ToLower();
                subjectString = subjectString.ToLower();
            }
            else
            {
               // Other grades shorten "art and colors" to "art" outside the international market
               // and "music and songs" to "music". Library pages use the category name, with "art
               // and colors" mapped to "art".
               subjectString = subjectPageNameStr.ToLower();

                if (subjectString == "art and colors")
                {
                    if(m_SubjectPagesLocation != MarketLocation.INTERNATIONAL)
                    {
                        subjectString = "art";
                    }
                }
                else if (subjectString == "music and songs")
                {
                    subjectString = "music";
                }
                else if (subjectString == "library")
                {
                    subjectString = categoryName;

                    if (categoryName == "art and colors")
                    {
                        subjectString = "art";
                    }
                }

                pageSection = string.Format("{0}::native {1}", "native member::native classroom ", subjectString);

                pageArea = pageArea.ToLower();
                pageWall = "native member";
                pageCategory = "native member::native classroom";
                pageSection = pageSection.ToLower();
                pageDetail = pageDetailSB.ToString().ToLower();
                subjectString = subjectString.ToLower();
            }
        }

        /// <summary>
        /// True for the "1st Grade" and "2nd Grade" grade keys, or for navigation ids that end in
        /// the "firs" or "seco" prefixes the grade buttons write into page keys.
        /// </summary>
        public bool IsFirstOrSecondGrade
        {
            get
            {
                return m_subjectPageController != null && (m_subjectPageController.gradeKey == "1st Grade" 
                    || m_subjectPageController.gradeKey == "2nd Grade"
                    || m_subjectPageController.navigationId.EndsWith("firs") || m_subjectPageController.navigationId.EndsWith("seco"));
            }
        }

        /// <summary>
        /// Any non-empty grade key on the controller makes the page grade based. A missing
        /// controller gives false.
        /// </summary>
        public bool IsGradeBased
        {
            get
            {
                bool isGradeBased = m_subjectPageController != null && !string.IsNullOrEmpty(m_subjectPageController.gradeKey);
                return isGradeBased;
            }
        }

        /// <summary>
        /// Maps a lowercased international category name to its analytics name. The checks run in
        /// order, so "world" wins over "letters". A "-unique" suffix is removed, so "art-unique"
        /// gives "art". A navigation id containing "sp" replaces everything with "speak english".
        /// </summary>
        public string GetInternationalCategoryName(string name)
        {
            if(name.Contains("world"))
            {
                name = "world around us";
            }
            else if( name.Contains("letters"))
            {
                name = "reading";
            }
            else if( name.Contains("numbers"))
            {
                name = "math";
            }

            if(name.Contains("-unique"))
            {
                name = name.Replace("-unique", string.Empty);
            }
            if(m_subjectPageController.navigationId.Contains("sp"))
            {
                name = "speak english";
            }
            return name;
        }

        /// <summary>
        /// Maps a grade key to the analytics form, for example "2nd Grade" → "second grade" and
        /// "Pre-k" → "Prek". Unknown keys give "preschool kindergarten" in the international
        /// market. An empty key on a page that is not grade based is resolved from navigation id
        /// prefixes. Anything else is returned unchanged.
        /// </summary>
        public string GradeKeyForAnalytics(string gradeLevel)
        {
            switch(gradeLevel)
            {
                case "1st Grade":
                    return "first grade";
                case "2nd Grade":
                    return "second grade";
                case "Preschool":
                case "Pre-k":
                case "Kindergarten":
                    return gradeLevel.Replace("-", string.Empty);
                default:
                    if(m_SubjectPagesLocation == MarketLocation.INTERNATIONAL)
                    {
                        return "preschool kindergarten";
                    }
                    else if(string.IsNullOrEmpty(gradeLevel) && !IsGradeBased)
                    {
                        string navID = m_subjectPageController != null ? m_subjectPageController.navigationId : string.Empty;
                        if(navID.Contains("pres") || navID.Contains("prek") || navID.Contains("kind"))
                        {
                            return "preschool prek kindergarten";
                        }
                        return "first second";
                    }
                    return gradeLevel;
            }
        }

        /// <summary>
        /// The error log does not stop the method, which builds the event anyway. Outside first and
        /// second grade only opening gets an id, so closing stores an empty link name.
        /// </summary>
        protected void GenerateGradeSelectTrayOpenCloseAnalyticsID(bool open)
        {
            if(!IsGradeBased )
            {
                Debug.LogError("Can't select grade in non-grade based pages.");
            }

            eventType = AnalyticsEventTypeEnum.CLICK;
            string gradeKey = GradeKeyForAnalytics(m_subjectPageController.gradeKey);

            string analyticsId = string.Empty;

            if (IsFirstOrSecondGrade)
            {
                // Example, label "Art & Colors" opening on "1st Grade": "native subject hub:native
                // first grade Art and Colors:native open level tray - first grade", lowercased by
                // SetAnalyticsId.
                analyticsId = string.Format("native subject hub:native first grade {0}:native {1} level tray - {2}", GetSubjectPageTitleForAnalytics(),
                                open ? "open" : "close", gradeKey);
            }
            else if (open)
            {
                analyticsId = "native subject hub:native " + GetSubjectPageTitleForAnalytics() + ":difficulty change-" + gradeKey;
            }

            SetAnalyticsId(analyticsId);
            
        }

        /// <summary>
        /// Builds the click event for choosing a grade. Example, label "Art &amp; Colors" and
        /// "Pre-k": "native subject hub:native Art and Colors:Prek", stored lowercased.
        /// </summary>
        protected void GenerateGradeSelectedAnalyticsID(string gradeKey)
        {
            if (!IsGradeBased)
            {
                Debug.LogError("Can't select grade in non-grade based pages.");
            }

            eventType = AnalyticsEventTypeEnum.CLICK;
            gradeKey = GradeKeyForAnalytics(gradeKey);
            string subjectName = GetSubjectPageTitleForAnalytics();
            string analyticsId = string.Empty;

            if (IsFirstOrSecondGrade)
            {
                analyticsId = string.Format("native subject hub:native first grade {0}:native change to {1}", subjectName,
                                gradeKey);
            }
            else
            {
                analyticsId = "native subject hub:native " + subjectName + ":" + gradeKey;
            }

            SetAnalyticsId(analyticsId);
        }

        /// <summary>
        /// Page label with "&amp;" replaced by "and", or empty if there is no label. Case is kept
        /// here.
        /// </summary>
        protected string GetSubjectPageTitleForAnalytics()
        {
            if (!string.IsNullOrEmpty(subjectPageLabel))
            {
               return subjectPageLabel.Replace("&", "and");
            }

            return string.Empty;
        }

        /// <summary>
        /// Every id set here becomes a CLICK event whose link name is the lowercased id.
        /// </summary>
        void SetAnalyticsId(string id)
        {
            Dictionary<string, string> optionalArguments = new Dictionary<string, string>();
            optionalArguments["linkName"] = id.ToLower();
            analyticsId = new BuiltInAnalyticsEvent(AnalyticsEventTypeEnum.CLICK, optionalArguments);
        }

        /// <summary>
        /// Only the most recently created popup is held. The first response to arrive fills it and
        /// clears the field, so any later response finds null and is dropped.
        /// </summary>
        private CategoryPopUp m_pendingPopup;

        private static void AdjustPopUpPosition(CategoryPopUp popUp)
        {
            // Refrain from touching x and y, since CategoryPopUp controls that
            Vector3 position = popUp.transform.localPosition;
            position.z = 0;
            popUp.transform.localPosition = position;
        }
        /// <summary>
        /// Passes the group info response to the waiting popup and resets the popup's z so it sits
        /// in its parent's plane.
        /// </summary>
        void OnActivityPopupDataReady(ClassroomCYDAVIKWebServicesResponse<ActivityGroupInfoPayload> data)
        {
            if (m_pendingPopup != null)
            {
                m_pendingPopup.OnDataReady(data);
                AdjustPopUpPosition(m_pendingPopup);
                m_pendingPopup = null;
            }
        }

        /// <summary>
        /// A press within 0.3 s of scroll motion is ignored, so releasing a drag does not launch an
        /// activity. Aggregate types open a popup and request their group info. All other types
        /// save the session and the cookie, then navigate according to their type.
        /// </summary>
        void OnActivityPressed(ActivityButtonInfo<ActivityGroupInfo> payload)
        {
            if (this.IsScrolling() == true)
            {
                return;
            }

            bool isAggregate = false;

            if (payload.m_info.m_type.StartsWith("aggregate"))
            {
                isAggregate = true;
            }
            
            if(isAggregate == true)
            {
                CategoryPopUp popup = CategoryPopUp.Create(transform.parent);

                popup.header = payload.m_labelText;

                m_pendingPopup = popup;

                // The arguments value is a JSON array holding the activity id, so id 17 is sent as
                // "[17]".
                WebServicesWrapper.instance.ApiRequestWithEndpoint<ClassroomCYDAVIKWebServicesResponse<ActivityGroupInfoPayload>>(GET_ACTIVITYGROUP_INFO,
                    new Dictionary<string, string> { { "arguments", @"[" + payload.m_info.m_id + "]" } }, OnActivityPopupDataReady, null, null, 2);
                UpdateSession();
                this.SetCookie();
            }
            else
            {
                UpdateSession();
                this.SetCookie();
                
                if(payload.m_info.m_type == READ_TO_ME_ACTIVITY_TYPE)
                {
                    // Read-to-me activities go to their own scene, with the activity id passed
                    // along as a serializable object.
                    Core.Synapse.V1.Transmitter.instance.Send(new NavigationEventRequestedSC(READ_TO_ME_SCENE_NAME, new SerializableObject(payload.m_info.m_id)));
                }
                else if(payload.m_info.m_type == MUSIC_VIDEO_ACTIVITY_TYPE)
                {
                     OnActivityPressedVideo(payload);
                }
                else if(payload.m_info.m_type == ANMATION_ACTIVITY_TYPE)
                {
                    OnActivityPressedVideo(payload);
                }
                else
                {
                    NavigationResolver.RequestActivity(payload.m_info);
                }
               
            }
        }

        /// <summary>
        /// Navigates to the activity's URL with its id and type as JSON arrays. Id 5 of type
        /// "music_video" gives cids ["5"], types ["music_video"] and videoCategory "music_video".
        /// </summary>
        void OnActivityPressedVideo(ActivityButtonInfo<ActivityGroupInfo> payload)
        {
            List<string> ids = new List<string> {payload.m_info.m_id.ToString() } ;
            List<string> types = new List<string>() { payload.m_info.m_type.ToString() };

            Dictionary<string, string> args = new Dictionary<string, string>();
            args.Add("cids",Newtonsoft.Json.JsonConvert.SerializeObject(ids));
            args.Add("videoCategory",payload.m_info.m_type);
            args.Add("types", Newtonsoft.Json.JsonConvert.SerializeObject(types));
            Core.Synapse.V1.Transmitter.instance.Send(new NavigationEventRequestedSC(payload.m_info.m_url, args));
        }

        void OnActivitySoundPlayed(string url)
        {
            m_subjectPageController.PlayAudio(url);
        }

        void OnSubCategoryPlaySound(SubjectPageSubCategory subCategory)
        {
            m_subjectPageController.PlaySubCategorySound(subCategory);
        }

        void OnCategorySoundPlayed(SubjectPageCategory category)
        {
            m_subjectPageController.PlayAudio(category);
        }

        /// <summary>
        /// Sends the cookie value built from the session manager's subject page key. If no
        /// SessionManager is found, an empty value is sent instead.
        /// </summary>
        void SetCookie()
        {
            SessionManager satehome = GameObject.FindObjectOfType<SessionManager>();

            string valueString = string.Empty;
            if(satehome)
            {
                valueString = CONTINUE_TO_STRING + satehome.GetSubjectPageKey();
            }
           
            Core.Synapse.V1.Transmitter.instance.Send(new SetWebviewCookieSC(valueString));
        }

        /// <summary>
        /// Shows the selector and logs the tray-open event, but only when the selector is assigned.
        /// </summary>
        void OnGradeSelectOpen()
        {
            if(m_gradeSelector != null)
            {
                m_gradeSelector.Show();
                if(m_subjectPageController != null)
                {
                   GenerateGradeSelectTrayOpenCloseAnalyticsID(true);
                    Track();
                }
            }
        }

        /// <summary>
        /// A close event is logged only for first and second grade pages. Other pages build no id
        /// for closing.
        /// </summary>
        void OnGradeSelectClose()
        {
            if(this.IsFirstOrSecondGrade)
            {
                GenerateGradeSelectTrayOpenCloseAnalyticsID(false);
                Track();
            }
        }

        /// <summary>
        /// Reloads the active scene with the chosen grade. The params array is serialized as JSON:
        /// classroom key, empty string, "en", grade key. The page key keeps everything before its
        /// last '-' and appends the grade prefix, so "en-tk-ar-kind" with "prek" becomes
        /// "en-tk-ar-prek". The current key must therefore contain a '-'.
        /// </summary>
        void OnGradeSelected(string gradeKey, string gradePrefix)
        {
            CYDAVIK.UI.V1.LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            m_gradeSelector.Hide();

            string[] subjectPageParams = new string[]
            {
                m_subjectPageController.classroomKey,
                string.Empty,
                "en",
                gradeKey
            };
            string subjectPageParamsString = Newtonsoft.Json.JsonConvert.SerializeObject(subjectPageParams);
            
            print(subjectPageParamsString);
            string subjectPageKey = m_CurrentApiKey;
            subjectPageKey = subjectPageKey.Remove(subjectPageKey.LastIndexOf("-"));
            subjectPageKey = subjectPageKey + "-" + gradePrefix;
            
            m_sessionManager.SetSubjectPageKey(subjectPageKey);
            m_sessionManager.SetSubjectPageParams(subjectPageParamsString);
            Core.Synapse.V1.Transmitter.instance.Send(new NavigationEventRequestedSC(SceneManager.GetActiveScene().name));

            GenerateGradeSelectedAnalyticsID(gradeKey);
            Track();
        }

        /// <summary>
        /// Dash-separated page key split into named parts.
        /// </summary>
        class ApiKey
        {
            public string Language;
            public string Grade;
            public string SubjectPage;
            public string Category;
            public string Subcategory;

            /// <summary>
            /// A null key gives null. A key with fewer than three parts gives an object with every
            /// field null. Extra parts after the fifth are dropped. "en-tk-free-draw-kind" splits
            /// into SubjectPage "free", Category "draw" and Subcategory "kind", because the split
            /// is on every '-'.
            /// </summary>
            public static ApiKey FromString(string key)
            {
                ApiKey result = null;
                if(key != null)
                {
                    result = new ApiKey();
                    string[] arr = key.Split('-');
                    if(arr.Length > 2)
                    {
                        result.Language = arr[0];
                        result.Grade = arr[1];
                        result.SubjectPage = arr[2];

                        if(arr.Length > 3)
                        {
                            result.Category = arr[3];

                            if(arr.Length > 4)
                            {
                                result.Subcategory = arr[4];
                            }
                        }
                    }
                }

                return result;
            }

            /// <summary>
            /// Joins the non-empty fields with '-'. Empty fields are skipped, so "a--c" parses to
            /// Grade "" and prints back as "a-c".
            /// </summary>
            public override string ToString()
            {
                List<string> arr = new List<string>();
                if(!string.IsNullOrEmpty(Language))
                {
                    arr.Add(Language);
                }
                if(!string.IsNullOrEmpty(Grade))
                {
                    arr.Add(Grade);
                }
                if(!string.IsNullOrEmpty(SubjectPage))
                {
                    arr.Add(SubjectPage);
                }
                if(!string.IsNullOrEmpty(Category))
                {
                    arr.Add(Category);
                }
                if(!string.IsNullOrEmpty(Subcategory))
                {
                    arr.Add(Subcategory);
                }
                return string.Join("-", arr.ToArray());
            }
        }

        /// <summary>
        /// Turns a page key into a header sprite key. SubjectPage "ar" is swapped to "am" for grade
        /// "fi" and to "ac" for grade "tk". For "vi" pages a 1-based image number is appended, so
        /// the key becomes for example "en-tk-vi_3".
        /// </summary>
        string TransformHeaderIconKey(string key)
        {
            ApiKey apiKey = ApiKey.FromString(key);
            if (apiKey.SubjectPage == "ar")
            {
                if (apiKey.Grade == "fi")
                {
                    apiKey.SubjectPage = "am";
                }
                else if (apiKey.Grade == "tk")
                {
                    apiKey.SubjectPage = "ac";
                }
            }

            // Special code for Viewer Choice. Get the ID of the "Viewer Choice" carousel in the classroom, and use that instead of random.
            string iconKey = apiKey.ToString();
            if (apiKey.SubjectPage == "vi")
            {
                bool success = false;
                ClassroomControl classroomControl = FindObjectOfType<ClassroomControl>();
                if (classroomControl != null)
                {
                    // Searches inactive children as well. The first classroom item whose id has
                    // the "vi" subject page supplies the random index already shown in the
                    // classroom, so the header matches that image.
                    RandomSelectSprite[] randomSprites = classroomControl.GetComponentsInChildren<RandomSelectSprite>(true);
                    foreach (RandomSelectSprite rss in randomSprites)
                    {
                        ClassroomItem ci = rss.GetComponent<ClassroomItem>();
                        if (ci != null)
                        {
                            ApiKey ciApiKey = ApiKey.FromString(ci.id);
                            if (ciApiKey.SubjectPage == "vi")
                            {
                                int index = rss.getRandomSelectedValue();
                                iconKey = string.Format("{0}_{1}", iconKey, index + 1); // Key's index are 1-based
                                success = true;
                                break;
                            }
                        }
                    }
                }

                if (!success)
                {
                    Debug.LogWarning("Couldn't find the Previous Image. Using Random");
                    // Range with int bounds excludes the maximum, so the fallback suffix is 1 to
                    // 12.
                    iconKey = string.Format("{0}_{1}", iconKey, UnityEngine.Random.Range(1, 13));
                }
            }

            return iconKey;
        }

        /// <summary>
        /// Ignores its key argument. It returns "cn" only for zh_CN and "en" for every other
        /// language.
        /// </summary>
        string GetLocationString(string key)
        {
            if (m_language == Language.zh_CN)
            {
                return "cn";
            }
            else
            {
                return "en";
            }
        }

        /// <summary>
        /// Builds the page once: the handler unsubscribes itself first, so later PageLoaded events
        /// do nothing. Only the navigation node equal to the api key is built. Its children become
        /// category tiles and their children become subcategory tiles. A VIEW event for the first
        /// category is then logged.
        /// </summary>
        void OnSubjectPageLoaded(CYDAVIK.Classroom.SubjectPage.SubjectPagesPayload payload, string apiKey)
        {
            SubjectPageSubCategory firstSubcategory = null;

            List<SubjectPageCategory> spawnedCategories = new List<SubjectPageCategory>();          
            m_subjectPageController.PageLoaded -= OnSubjectPageLoaded;

            m_CurrentApiKey = apiKey;

            if (payload != null && m_subjectPageController != null && m_subjectCategoryPrefab != null && m_subjectSubCategoryPrefab != null)
            {
                // Grade icons come from m_gradeIconSprites by fixed index 0 to 4, so that array
                // needs five entries. First and second grade set the sprite but do not activate
                // the button here.
                switch (m_subjectPageController.gradeKey)
                {
                    case "Preschool":

                        m_gradeSelectButton.gameObject.SetActive(true);
                        m_gradeSelectButton.image.sprite = m_gradeIconSprites[0];

                        break;
                    case "Pre-k":

                        m_gradeSelectButton.gameObject.SetActive(true);
                        m_gradeSelectButton.image.sprite = m_gradeIconSprites[1];

                        break;
                    case "Kindergarten":

                        m_gradeSelectButton.gameObject.SetActive(true);
                        m_gradeSelectButton.image.sprite = m_gradeIconSprites[2];

                        break;
                    case "1st Grade":

                        m_gradeSelectButton.image.sprite = m_gradeIconSprites[3];

                        break;
                    case "2nd Grade":

                        m_gradeSelectButton.image.sprite = m_gradeIconSprites[4];

                        break;
                    default:

                        m_gradeSelectButton.image.sprite = null;
                        m_gradeSelectButton.gameObject.SetActive(false);

                        break;
                }


                if (m_subjectPageController.gradeKey != string.Empty )
                {
                    if (m_subjectPageController.classroomKey == "T-K Classroom")
                    {
                        m_gradeSelectButton.onClick.RemoveListener(OnGradeSelectOpen);

                        m_gradeSelectButton.onClick.AddListener(OnGradeSelectOpen);

                        // Adds three grade buttons. Their prefixes "pres", "prek" and "kind" are
                        // what OnGradeSelected writes into the new page key.
                        Button button = Instantiate(m_gradeSelectButtonPrefab);

                        GradeSelectButton gradeButton = button.gameObject.AddComponent<GradeSelectButton>();
                        gradeButton.Initialize("Preschool", "pres");
                        gradeButton.gradeSelected += OnGradeSelected;
                        button.image.sprite = m_gradeIconSprites[0];

                        m_gradeSelector.AddItem(button.gameObject);

                        button = Instantiate(m_gradeSelectButtonPrefab);

                        gradeButton = button.gameObject.AddComponent<GradeSelectButton>();
                        gradeButton.Initialize("Pre-k", "prek");
                        gradeButton.gradeSelected += OnGradeSelected;
                        button.image.sprite = m_gradeIconSprites[1];

                        m_gradeSelector.AddItem(button.gameObject);

                        button = Instantiate(m_gradeSelectButtonPrefab);

                        gradeButton = button.gameObject.AddComponent<GradeSelectButton>();
                        gradeButton.Initialize("Kindergarten", "kind");
                        gradeButton.gradeSelected += OnGradeSelected;
                        button.image.sprite = m_gradeIconSprites[2];

                        m_gradeSelector.AddItem(button.gameObject);
                    }
                   else if (m_subjectPageController.classroomKey == "1st & 2nd Grade Classroom")
                   {
                        m_gradeSelectButton.onClick.RemoveListener(OnGradeSelectOpen);

                        m_gradeSelectButton.onClick.AddListener(OnGradeSelectOpen);
                        RectTransform rect = (RectTransform)m_gradeSelector.transform;
                        // Two icons wide (251) and 118 high for the first and second grade
                        // selector.
                        rect.sizeDelta = new Vector2(m_gradeSelectorIconWidth * 2, 118);

                        Button button = Instantiate(m_gradeSelectButtonPrefab);

                        GradeSelectButton gradeButton = button.gameObject.AddComponent<GradeSelectButton>();
                        gradeButton.Initialize("1st Grade", "firs");
                        gradeButton.gradeSelected += OnGradeSelected;
                        button.image.sprite = m_gradeIconSprites[3];

                        m_gradeSelector.AddItem(button.gameObject);

                        button = Instantiate(m_gradeSelectButtonPrefab);

                        gradeButton = button.gameObject.AddComponent<GradeSelectButton>();
                        gradeButton.Initialize("2nd Grade", "seco");
                        gradeButton.gradeSelected += OnGradeSelected;
                        button.image.sprite = m_gradeIconSprites[4];

                        m_gradeSelector.AddItem(button.gameObject);
                    }
                }

                if (payload.m_navigationNodes != null && payload.m_navigationNodes.Length > 0)
                {
                    if (m_sessionManager != null)
                    {
                        // Session data is loaded once per page build. ShowActivities and
                        // OnUpdateActivities read it for the scroll position and subcategory.
                        m_sessionData = m_sessionManager.LoadSessionData(m_subjectPageController.navigationId);
                    }

                    for (int i = 0; i < payload.m_navigationNodes.Length; i++)
                    {
                        CYDAVIK.Classroom.SubjectPage.NavigationNode navigationNode = payload.m_navigationNodes[i];
                        if (navigationNode != null)
                        {
                            if (navigationNode.m_key == apiKey)
                            {
                                Debug.Log("Loading apikey: " + apiKey);

                                SubjectPageCategoryData categoryData = m_subjectPageController.GetCategoryData(navigationNode.m_key);
                                // Header text and image come from the node only when the
                                // controller has no category data for this key.
                                if (categoryData == null && navigationNode != null)
                                {
                                    subjectPageLabel = Regex.Replace(navigationNode.m_label, RemoveWhiteSpaceRegex, " ");                                    
                                    m_TextSpeakEnglishImage.gameObject.SetActive(false);

                                    if(m_categoryText != null)
                                    {
                                        m_categoryText.text = navigationNode.m_label;

                                        TextToTranslate_SubjectPages translateText = m_categoryText.GetComponent<TextToTranslate_SubjectPages>();
                                        if(translateText != null)
                                        {
                                            translateText.RefreshDumpKeyAndTranslate();
                                        }

                                        ToggleTranslation(m_language);
                                    }

                                    if (m_subjectImage != null)
                                    {
                                        // Header sprite lookup with a fallback. If the transformed
                                        // full key has no sprite, the last '-' segment is removed
                                        // and the lookup is tried again, so "en-tk-ar-kind" falls
                                        // back to the transformed "en-tk-ar".
                                        Sprite subjectPageHeader = SpriteStorage.Instance[TransformHeaderIconKey(apiKey)];
                                        if (subjectPageHeader == null)
                                        {
                                            // Try again without the last -xx on the end
                                            string apiKeyMinusLastIndex = apiKey.Remove(apiKey.LastIndexOf('-'));
                                            subjectPageHeader = SpriteStorage.Instance[TransformHeaderIconKey(apiKeyMinusLastIndex)];
                                        }
                                       m_subjectImage.sprite = subjectPageHeader;
                                    }
                                    
                                }

                                // The speak english category switches to a three-column grid and
                                // shows its own header images instead of the category text and
                                // subject image.
                                if (navigationNode.m_key == m_subjectPageController.GetInternationalGroupKey(InternationalSubject.SPEAK_ENGLISH_CATEGORY))
                                {
                                    m_grid.constraintCount = 3;

                                    if (m_categoryText)
                                    { 
                                        m_categoryText.enabled = false;
                                    }

                                    m_subjectImage.enabled = false;

                                    if (m_TopMenuImage)
                                    {
                                        m_TopMenuImage.enabled = true;
                                    }

                                    m_TopMenuImage.sprite = SpriteStorage.Instance["speakenglish_header_subjectpage"];

                                    switch(m_language)
                                    {
                                        case Language.zh_CN:
                                            m_TextSpeakEnglishImage.sprite = SpriteStorage.Instance["speakenglish_header_subjectpage_text_cn"];
                                            break;
                                        case Language.zh_TW:
                                            m_TextSpeakEnglishImage.sprite = SpriteStorage.Instance["speakenglish_header_subjectpage_text_tw"];
                                            break;
                                        case Language.en_US:
                                        case Language.es_US:
                                            m_TextSpeakEnglishImage.sprite = SpriteStorage.Instance["speakenglish_header_subjectpage_text_en"];
                                            break;
                                        case Language.ja_JP:
                                            m_TextSpeakEnglishImage.sprite = SpriteStorage.Instance["speakenglish_header_subjectpage_text_jp"];
                                            break;
                                    }

                                    m_TopMenuImage.gameObject.SetActive(true);
                                    m_TextSpeakEnglishImage.gameObject.SetActive(true);
                                }
                                else
                                {
                                    m_TopMenuImage.gameObject.SetActive(false);
                                    m_TextSpeakEnglishImage.gameObject.SetActive(false);
                                }

                                print(navigationNode.m_key);
                                // Extra free draw and keyboard nodes are added to the payload's
                                // child list for specific keys. The loop below then builds them
                                // like any other child, each with its own click handler.
                                if(navigationNode.m_key == "en-tk-ar-kind")
                                {
                                    CYDAVIK.Classroom.SubjectPage.NavigationNode freedraw = new CYDAVIK.Classroom.SubjectPage.NavigationNode();
                                    freedraw.m_key = "en-tk-free-draw-kind";
                                    freedraw.m_label = "Free Draw";

                                    navigationNode.m_childNodes.Add(freedraw);
                                }
                                else if(navigationNode.m_key == m_subjectPageController.GetInternationalGroupKey(InternationalSubject.ART_AND_COLORS_INTERNATIONAL))
                                {
                                    // International#
                                    CYDAVIK.Classroom.SubjectPage.NavigationNode freedraw = new CYDAVIK.Classroom.SubjectPage.NavigationNode();
                                    freedraw.m_key = m_subjectPageController.GetInternationalGroupKey(InternationalSubject.FREE_DRAW_INTERNATIONAL_ID);
                                    freedraw.m_label = "Free Draw";
                                    navigationNode.m_childNodes.Add(freedraw);
                                }
                                else if(navigationNode.m_key == "en-tk-ar-pres") 
                                {
                                    CYDAVIK.Classroom.SubjectPage.NavigationNode freedraw = new CYDAVIK.Classroom.SubjectPage.NavigationNode();
                                    freedraw.m_key = "en-tk-free-draw-pres";
                                    freedraw.m_label = "Free Draw";

                                    navigationNode.m_childNodes.Add(freedraw);
                                }
                                else if(navigationNode.m_key == "en-tk-ar-prek")
                                {
                                    CYDAVIK.Classroom.SubjectPage.NavigationNode freedraw = new CYDAVIK.Classroom.SubjectPage.NavigationNode();
                                    freedraw.m_key = "en-tk-free-draw-prek";
                                    freedraw.m_label = "Free Draw";

                                    navigationNode.m_childNodes.Add(freedraw);
                                }
                                else if(navigationNode.m_key == "en-fi-ar-firs")
                                {
                                    CYDAVIK.Classroom.SubjectPage.NavigationNode freedraw = new CYDAVIK.Classroom.SubjectPage.NavigationNode();
                                    freedraw.m_key = "en-fi-free-draw";
                                    freedraw.m_label = "Free Draw";

                                    navigationNode.m_childNodes.Add(freedraw);


                                    CYDAVIK.Classroom.SubjectPage.NavigationNode keyboard = new CYDAVIK.Classroom.SubjectPage.NavigationNode();
                                    keyboard.m_key = "en-fi-mu-kb-firs";

                                    navigationNode.m_childNodes.Add(keyboard);
                                }
                                else if (navigationNode.m_key == "en-tk-mu-kind")
                                {
                                    CYDAVIK.Classroom.SubjectPage.NavigationNode keyboard = new CYDAVIK.Classroom.SubjectPage.NavigationNode();
                                    keyboard.m_key = "en-tk-mu-kb-kind";
                                    keyboard.m_label = "Keyboard";

                                    navigationNode.m_childNodes.Add(keyboard);

                                }
                                else if(navigationNode.m_key == "en-tk-mu-pres")
                                {
                                    CYDAVIK.Classroom.SubjectPage.NavigationNode keyboard = new CYDAVIK.Classroom.SubjectPage.NavigationNode();
                                    keyboard.m_key = "en-tk-mu-kb-prek";
                                    keyboard.m_label = "Keyboard";

                                    navigationNode.m_childNodes.Add(keyboard);

                                }
                                else if(navigationNode.m_key == m_subjectPageController.GetInternationalGroupKey(InternationalSubject.MUSIC_AND_SONGS_INTERNATIONAL))
                                {
                                    CYDAVIK.Classroom.SubjectPage.NavigationNode keyboard = new CYDAVIK.Classroom.SubjectPage.NavigationNode();
                                    keyboard.m_key = m_subjectPageController.GetInternationalGroupKey(InternationalSubject.KEYBOARD_INTERNATIONAL_ID);
                                    keyboard.m_label = "Keyboard";

                                    navigationNode.m_childNodes.Add(keyboard);
                                }
                                else if (navigationNode.m_key == "en-tk-mu-prek")
                                {
                                    CYDAVIK.Classroom.SubjectPage.NavigationNode keyboard = new CYDAVIK.Classroom.SubjectPage.NavigationNode();
                                    keyboard.m_key = "en-tk-mu-kb-pres";
                                    keyboard.m_label = "Keyboard";

                                    navigationNode.m_childNodes.Add(keyboard);

                                }

                                if (navigationNode.m_childNodes != null && navigationNode.m_childNodes.Count > 0)
                                {
                                    for (int j = 0; j < navigationNode.m_childNodes.Count; j++)
                                    {
                                        CYDAVIK.Classroom.SubjectPage.NavigationNode childNode = navigationNode.m_childNodes[j];
                                        if (childNode != null)
                                        {
                                            // Free draw tiles open the painter. They are kept out
                                            // of spawnedCategories, so they never become the
                                            // category used for the page-load VIEW event.
                                            if (childNode.m_key == "en-fi-free-draw" || childNode.m_key == m_subjectPageController.GetInternationalGroupKey(InternationalSubject.FREE_DRAW_INTERNATIONAL_ID)
                                                || childNode.m_key == "en-tk-free-draw-kind" || childNode.m_key == "en-tk-free-draw-prek" || childNode.m_key == "en-tk-free-draw-pres")
                                            {
                                                SubjectPageCategory category = m_subjectCategoryPrefab.Spawn();
                                                categoryData = m_subjectPageController.GetCategoryData(childNode.m_key);

                                                if (category != null)
                                                {
                                                    category.Configure(childNode, categoryData, m_language);
                                                    category.CategoryClicked += FreeDrawClicked;
                                                    category.CategoryPlaySound += OnCategorySoundPlayed;

                                                    Transform categoryTransform = category.transform;
                                                    // Passing false keeps the prefab's local layout
                                                    // values instead of keeping world position.
                                                    categoryTransform.SetParent(m_subjectCategoryParent, false);
                                                }
                                                else
                                                {
                                                    Debug.LogError("Could not find free draw node");
                                                }
                                            }
                                            else if(childNode.m_key == m_subjectPageController.GetInternationalGroupKey(InternationalSubject.SPEAK_ENGLISH_ALL))
                                            {
                                                SubjectPageCategory category = m_subjectCategoryPrefab.Spawn();
                                                categoryData = m_subjectPageController.GetCategoryData(childNode.m_key);

                                                if(category != null)
                                                {
                                                    category.Configure(childNode, categoryData, m_language);
                                                    category.CategoryClicked += OnCategoryClicked;
                                                    spawnedCategories.Add(category);
                                                }
                                            }
                                            else if (childNode.m_key == "en-tk-mu-kb-pres" || childNode.m_key == "en-tk-mu-kb-kind" || childNode.m_key == "en-tk-mu-kb-prek" 
                                                || childNode.m_key == "en-fi-mu-kb-firs" || childNode.m_key == m_subjectPageController.GetInternationalGroupKey(InternationalSubject.KEYBOARD_INTERNATIONAL_ID))
                                            {
                                                SubjectPageCategory category = m_subjectCategoryPrefab.Spawn();
                                                categoryData = m_subjectPageController.GetCategoryData(childNode.m_key);

                                                if (category != null)
                                                {
                                                    category.Configure(childNode, categoryData, m_language);
                                                    m_shouldPreloadKeyboard = true;
                                                    category.CategoryClicked += OnKeyboardClicked;
                                                    category.CategoryPlaySound += OnCategorySoundPlayed;

                                                    Transform categoryTransform = category.transform;
                                                    categoryTransform.SetParent(m_subjectCategoryParent, false);
                                                }
                                            }
                                            else
                                            {
                                                // Ordinary categories get the standard click and
                                                // sound handlers and are reparented with their local
                                                // transform reset, like reused pool items elsewhere.
                                                SubjectPageCategory category = m_subjectCategoryPrefab.Spawn();
                                                categoryData = m_subjectPageController.GetCategoryData(childNode.m_key);

                                                if (category != null)
                                                {
                                                    category.Configure(childNode, categoryData, m_language);
                                                    category.CategoryClicked += OnCategoryClicked;
                                                    category.CategoryPlaySound += OnCategorySoundPlayed;

                                                    Transform categoryTransform = category.transform;
                                                    categoryTransform.SetParent(m_subjectCategoryParent);
                                                    categoryTransform.localPosition = Vector3.zero;
                                                    categoryTransform.localRotation = Quaternion.identity;
                                                    categoryTransform.localScale = Vector3.one;
                                                    spawnedCategories.Add(category);
                                                }

                                                if (childNode != null && childNode.m_childNodes != null && childNode.m_childNodes.Count > 0)
                                                {
                                                    for (int k = 0; k < childNode.m_childNodes.Count; k++)
                                                    {
                                                        CYDAVIK.Classroom.SubjectPage.NavigationNode subChildNode = childNode.m_childNodes[k];
                                                        if (subChildNode != null)
                                                        {
                                                            SubjectPageSubCategory subCategory = m_subjectSubCategoryPrefab.Spawn();
                                                            // Only a subcategory of the first child (j is 0) can
                                                            // become firstSubcategory. If that child is free
                                                            // draw or a keyboard, the page VIEW event has no
                                                            // subcategory.
                                                            if (j == 0 && firstSubcategory == null)
                                                            {
                                                                firstSubcategory = subCategory;
                                                            }

                                                            if (subCategory != null)
                                                            {
                                                                SubjectPageSubcategoryData subCategoryData = m_subjectPageController.GetSubCategoryData(subChildNode.m_key);
                                                                subCategory.Configure(subChildNode, subCategoryData, m_language, m_SubjectPagesLocation);
                                                                subCategory.SubcategoryClicked += OnSubCategoryClicked;
                                                                subCategory.SubcategoryPlaySound += OnSubCategoryPlaySound;

                                                                Transform subCategoryTransform = subCategory.transform;
                                                                subCategoryTransform.SetParent(m_subjectSubcategoryParent);
                                                                subCategoryTransform.localPosition = Vector3.zero;
                                                                subCategoryTransform.localRotation = Quaternion.identity;
                                                                subCategoryTransform.localScale = Vector3.one;

                                                                // Subcategory tiles start hidden unless they already
                                                                // report themselves as selected.
                                                                subCategory.gameObject.SetActive(subCategory.Selected ? true : false);

                                                                category.AddSubcategory(subCategory);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            Debug.LogError("No SubjectPageSubCategory at child node! GameObject: " + name);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    Debug.LogError("No child in navigation node! GameObject: " + name);
                                }

                                break;
                            }
                        }
                    }
                }
                else
                {
                    Debug.LogError("No payload content! GameObject: " + name);
                }
            }
            else
            {
                Debug.LogError("Unable to perform page build due to NullReferenceException. Payload: " + (payload == null ? "null" : "not null") + " SubjectPageController: " + 
                    (m_subjectPageController == null ? "null" : "not null") +" SubjectPageCategoryPrefab: " + (m_subjectCategoryPrefab == null ? "null" : "not null") + " SubjectPageSubCategoryPrefab: " + (m_subjectSubCategoryPrefab  == null ? "null" : "not null"));
            }

            if (m_subjectCategoryPrefab != null)
            {                
                // The page VIEW event uses the first regular category and, when set, the first
                // subcategory. With none, it is built with no category.
                if (spawnedCategories != null && spawnedCategories.Count > 0)
                {
                    if(firstSubcategory != null)
                    {
                        GenerateAnalyticID(AnalyticsEventTypeEnum.VIEW, spawnedCategories[0], firstSubcategory);
                    }
                    else
                    {
                        GenerateAnalyticID(AnalyticsEventTypeEnum.VIEW, spawnedCategories[0], null);
                    }
                    
                }
                else
                {
                    GenerateAnalyticID(AnalyticsEventTypeEnum.VIEW, null);
                }
            }

            Track();

            // Loads the keyboard bundle early when a keyboard tile exists, so CreateKeyboard does
            // not wait for it.
            if(m_shouldPreloadKeyboard)
            {
                Keyboard.LoadBundle();
            }
        }

        /// <summary>
        /// Chooses the category to show: the first spawned one, unless session data names another
        /// by api key. It selects it, shows its activities, and picks the saved or first
        /// subcategory. It ends by recomputing the detection rectangle.
        /// </summary>
        void OnUpdateActivities()
        {            
            List<SubjectPageCategory> spawnedCategories = m_subjectCategoryPrefab.GetSpawned<SubjectPageCategory>();
            if (spawnedCategories != null && spawnedCategories.Count > 0)
            {
                SubjectPageCategory requestedCategory = spawnedCategories[0];
                if (m_sessionManager != null)
                {
                    CYDAVIK.Classroom.V1.SessionData sessionData = m_sessionManager.LoadSessionData(m_subjectPageController.navigationId);
                    if (sessionData != null && !string.IsNullOrEmpty(sessionData.SelectedCategory))
                    {
                        for (int i = 0; i < spawnedCategories.Count; ++i)
                        {
                            SubjectPageCategory category = spawnedCategories[i];
                            if (category != null && category.APIKey.Equals(sessionData.SelectedCategory))
                            {
                                requestedCategory = category;
                                break;
                            }
                        }
                    }
                }
                
                if (requestedCategory != null)
                {
                    m_currentCategory = requestedCategory;
                    requestedCategory.SelectCategory(true);
                    SetCaret(requestedCategory);

                    if (m_showActivitiesCoroutines != null)
                    {
                        // KillAllCoroutines stops every coroutine run through Timing, so an
                        // earlier ShowActivities run cannot keep filling the grid.
                        Timing.KillAllCoroutines();
                    }
                    m_showActivitiesCoroutines.Clear();
                    Timing.RunCoroutine(this.ShowActivities(requestedCategory, true));

                    Debug.Log("Selecting category: " + requestedCategory.CategoryName);
                    // A category whose key contains "kb" also opens the keyboard, so a saved
                    // keyboard selection reopens it.
                    if(requestedCategory.APIKey.Contains("kb"))
                    {
                        this.OnKeyboardClicked(requestedCategory);
                    }

                    if (m_caret != null)
                    {
                        m_caret.color = Color.white;                       
                    }

                    if(requestedCategory.APIKey == m_subjectPageController.GetInternationalGroupKey(InternationalSubject.SPEAK_ENGLISH_ALL))
                    {
                        m_caret.gameObject.SetActive(false);
                    }

                    List<SubjectPageSubCategory> subCategories = requestedCategory.SubCategories;
                    SubjectPageSubCategory requestedSubCategory = null;

                    if (subCategories != null && subCategories.Count > 0 && m_subjectSubcategoryContainer != null)
                    {
                        // Defaults to the first subcategory. A subcategory that matches the saved
                        // one replaces it.
                        requestedSubCategory = subCategories[0];

                        requestedCategory.ShowSubcategories();

                        if (m_sessionData != null)
                        {
                            for (int i = 0; i < subCategories.Count; ++i)
                            {
                                SubjectPageSubCategory subcategory = subCategories[i];
                                if (subcategory != null && subcategory.IsSubcategory(m_sessionData.SelectedSubcategory))
                                {
                                    requestedSubCategory = subcategory;
                                    break;
                                }
                            }
                        }

                        if (requestedSubCategory != null)
                        {
                            m_subjectSubcategoryContainer.gameObject.SetActive(true);
                            requestedSubCategory.SelectSubcategory(true);
                            Timing.RunCoroutine(this.ShowActivities(requestedSubCategory, true));

                            Debug.Log("Selecting Subcategory name: " + requestedSubCategory.SubcategoryName);
                        }
                        else
                        {
                            Debug.LogError("Unable to find selected sub category! GameObject: " + name);
                        }
                    }
                    else
                    {
                        m_subjectSubcategoryContainer.gameObject.SetActive(false);
                    }

                    SetScrollRectBounds();
                }
                else
                {
                    Debug.LogError("No categories were selected");
                }
            }
        }

        /// <summary>
        /// If a keyboard exists it is only shown again. Otherwise the previous category is
        /// deselected and this one is stored. CLICK and VIEW events are logged, and CreateKeyboard
        /// is started to wait for the keyboard object.
        /// </summary>
        void OnKeyboardClicked(SubjectPageCategory category)
        {
            if (m_keyboard != null)
            {
                m_keyboard.GetComponent<Keyboard>().Show();
                return;
            }

            if (m_currentCategory != null)
            {
                m_currentCategory.SelectCategory(false);
            }

            m_currentCategory = category;
            m_waitingKeyboardToLoad = true;

            RegisterCurrentCategory();

            this.GenerateAnalyticID(AnalyticsEventTypeEnum.CLICK, category);
            this.Track();

            this.GenerateAnalyticID(AnalyticsEventTypeEnum.VIEW, category);
            this.Track();

            StartCoroutine(CreateKeyboard(category));
        }

        /// <summary>
        /// Polls once per frame until Keyboard.KeyboardObject exists. It creates the keyboard only
        /// if no other category click cleared the waiting flag in the meantime. It then marks the
        /// category with the black caret, saves the session, deselects other categories and empties
        /// the activity grid.
        /// </summary>
        System.Collections.IEnumerator CreateKeyboard(SubjectPageCategory category)
        {
            while(Keyboard.KeyboardObject == null)
            {
                yield return null;
            }

            if (m_waitingKeyboardToLoad && m_keyboard == null)
            {
                m_keyboard = Keyboard.Create(m_subjectPageController.navigationId).gameObject;

                this.SetCaret(category, true);

                if (m_currentCategory != null)
                {
                    m_currentCategory.SelectCategory(true);                   
                    UpdateSession();
                    this.HideAllNonCurrentCategory();
                }

                RecycleActivities();
            }
        }

        /// <summary>
        /// Stores the current category's key in PlayerPrefs under the page's api key.
        /// m_currentCategory must be set first, as OnKeyboardClicked does.
        /// </summary>
        void RegisterCurrentCategory()
        {
            PlayerPrefs.SetString(m_CurrentApiKey, m_currentCategory.APIKey);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Dropping the session data means later ShowActivities calls scroll to the top instead of
        /// the saved position. Selecting a category cancels any pending keyboard, hides an open
        /// one, shows the category's activities, selects its first subcategory and deselects the
        /// rest.
        /// </summary>
        void OnCategoryClicked(SubjectPageCategory category)
        {
            if (m_sessionManager != null && m_sessionData != null)
            {
                m_sessionData = null;
            }

            if (m_subjectPageController != null && m_subjectSubCategoryPrefab != null && category != null)
            {
                this.m_waitingKeyboardToLoad = false;

                if (m_keyboard != null)
                {
                    m_keyboard.GetComponent<Keyboard>().Hide();
                }

                m_currentCategory = category;
                category.SelectCategory(true);
                category.ShowSubcategories();

                if (m_showActivitiesCoroutines != null)
                {
                    Timing.KillAllCoroutines();
                }
                m_showActivitiesCoroutines.Clear();
                Timing.RunCoroutine(this.ShowActivities(category, true));                

                if (category.HasSubcategories)
                {
                    foreach (SubjectPageSubCategory subcategory in category.SubCategories)
                    {
                        m_subjectSubcategoryContainer.gameObject.SetActive(true);
                        if (subcategory == category.FirstSubcategory)
                        {
                            subcategory.SelectSubcategory(true);                            
                            // The first subcategory's activities run as a Unity coroutine and are
                            // tracked in m_showActivitiesCoroutines, separate from the Timing
                            // coroutine started above.
                            m_showActivitiesCoroutines.Add(this.StartCoroutine(this.ShowActivities(subcategory, true)));
                        }
                        else
                        {
                            subcategory.SelectSubcategory(false);
                        }
                    }
                }
                else
                {
                    m_subjectSubcategoryContainer.gameObject.SetActive(false);
                }

                // A CLICK event is logged first, then a VIEW event that includes the first
                // subcategory when there is one. Each event is built right before its Track call,
                // because Track logs whatever analyticsId holds.
                this.GenerateAnalyticID(AnalyticsEventTypeEnum.CLICK, category);
                Track();

                if (category.HasSubcategories)
                {
                    this.GenerateAnalyticID(AnalyticsEventTypeEnum.VIEW, category, category.FirstSubcategory);
                }
                else
                {
                    this.GenerateAnalyticID(AnalyticsEventTypeEnum.VIEW, category, null);
                }

                Track();                              

                this.SetCaret(category);
                this.HideAllNonCurrentCategory();
            }
        }

        /// <summary>
        /// Deselects every selected category except the current one and hides its subcategories,
        /// then saves the session so the stored selection matches the screen.
        /// </summary>
        void HideAllNonCurrentCategory()
        {
            List<SubjectPageCategory> spawnedCategories = m_subjectCategoryPrefab.GetSpawned<SubjectPageCategory>();
            if (spawnedCategories != null && spawnedCategories.Count > 0)
            {
                for (int i = 0; i < spawnedCategories.Count; ++i)
                {
                    SubjectPageCategory category = spawnedCategories[i];
                    if (category != null && category != this.m_currentCategory && category.selected == true)
                    {
                        category.HideSubcategories();
                        category.SelectCategory(false);
                    }
                }
            }

            UpdateSession();
        }

        /// <summary>
        /// Selects the clicked subcategory and deselects every other one in the pool. For the
        /// clicked one it shows activities and logs a CLICK event, then a VIEW event for each
        /// category that is currently selected.
        /// </summary>
        void OnSubCategoryClicked(SubjectPageSubCategory subcategory)
        {
            if (m_sessionManager != null && m_sessionData != null)
            {
                m_sessionData = null;
            }

            if (m_subjectPageController != null && subcategory != null && m_subjectSubCategoryPrefab != null)
            {
                List<SubjectPageSubCategory> spawnedSubcategories = m_subjectSubCategoryPrefab.GetSpawned<SubjectPageSubCategory>();
                if (spawnedSubcategories != null && spawnedSubcategories.Count > 0)
                {
                    for (int i = 0; i < spawnedSubcategories.Count; ++i)
                    {
                        SubjectPageSubCategory subCategoryItem = spawnedSubcategories[i];

                        if (subcategory != null)
                        {
                            if (subcategory == subCategoryItem)
                            {
                                subcategory.SelectSubcategory(true);
                                Timing.RunCoroutine(this.ShowActivities(subcategory, true));

                                this.GenerateAnalyticID(AnalyticsEventTypeEnum.CLICK, null, subcategory);
                                Track();

                                List<SubjectPageCategory> spawnedCategories = m_subjectCategoryPrefab.GetSpawned<SubjectPageCategory>();

                                for (int j = 0; j < spawnedCategories.Count; ++j)
                                {
                                    if (spawnedCategories[j].selected == true)
                                    {
                                        this.GenerateAnalyticID(AnalyticsEventTypeEnum.VIEW, spawnedCategories[j], subcategory);
                                        Track();
                                    }
                                }
                            }
                            else
                            {
                                subCategoryItem.SelectSubcategory(false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records the time only while the scroll rect is moving. If there is no scroll rect, every
        /// callback counts as scrolling.
        /// </summary>
        void ScrollRecord()
        {
            if (m_activitiesScrollRect != null)
            {
                if (m_activitiesScrollRect.velocity.magnitude > 0f)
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
        /// Updates visibility around the button last judged to be at the center. If it is still on
        /// screen, scans outward in both directions. Otherwise rescans everything. The new center
        /// is the integer midpoint of the visible range, so 3 and 6 give 4.
        /// </summary>
        void UpdateButtons()
        {
            try
            {
                if (m_centerVisibleActivityIndex >= m_spawnedButtons.Count || m_centerVisibleActivityIndex < 0)
                {
                    Debug.LogErrorFormat("m_centerVisibleActivityIndex is out of bounds: {0}", m_centerVisibleActivityIndex);
                    return;
                }
                ActivityButton currentActivity = m_spawnedButtons[m_centerVisibleActivityIndex];

                bool isCurenctActivityOnScreen = CheckActivityVisibility(currentActivity);
                currentActivity.SetVisible(isCurenctActivityOnScreen);

                if (isCurenctActivityOnScreen)
                {
                    ParseDown(m_centerVisibleActivityIndex - 1);
                    ParseUp(m_centerVisibleActivityIndex + 1);
                }
                else
                {
                    ParseAll();
                }

                m_centerVisibleActivityIndex = Mathf.RoundToInt((m_lowestVisibleIndex + m_highestVisibleIndex) / 2);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Scans downward from index. It stops at the first button that was hidden and is still
        /// hidden, since everything below is assumed hidden too. Starting at index 0 from center 0
        /// leaves the lowest index at −1 and runs no loop.
        /// </summary>
        private void ParseDown(int index)
        {
            m_lowestVisibleIndex = index;
            for (int i = index; i > -1; i--)
            {
                ActivityButton activity = m_spawnedButtons[i];
                bool previousIsVisible = activity.IsVisible();
                bool currentIsVisible = CheckActivityVisibility(activity);

                if (currentIsVisible && i < m_lowestVisibleIndex)
                {
                    m_lowestVisibleIndex = i;
                }

                if (!previousIsVisible && !currentIsVisible)
                {
                    break;
                }

                activity.SetVisible(currentIsVisible);
            }
        }

        /// <summary>
        /// Mirror of ParseDown going upward. It starts the highest visible index at index, which
        /// may be a hidden button, and stops at the first button that was hidden and stays hidden.
        /// </summary>
        private void ParseUp(int index)
        {
            m_highestVisibleIndex = index;
            for (int i = index; i < m_spawnedButtons.Count; i++)
            {
                ActivityButton activity = m_spawnedButtons[i];
                bool previousIsVisible = activity.IsVisible();
                bool currentIsVisible = CheckActivityVisibility(activity);

                if (currentIsVisible && i > m_highestVisibleIndex)
                {
                    m_highestVisibleIndex = i;
                }

                if (!previousIsVisible && !currentIsVisible)
                {
                    break;
                }

                activity.SetVisible(currentIsVisible);
            }
        }

        /// <summary>
        /// Checks every button. If none is visible, lowest stays at Count and highest at 0, so with
        /// eight buttons the next center is 8 / 2 = 4.
        /// </summary>
        private void ParseAll()
        {
            Debug.Log("ParseAll");
            m_lowestVisibleIndex = m_spawnedButtons.Count;
            m_highestVisibleIndex = 0;
            for (int i = 0; i < m_spawnedButtons.Count; i++)
            {
                ActivityButton activity = m_spawnedButtons[i];
                bool isOnScreen = CheckActivityVisibility(activity);
                if (isOnScreen)
                {
                    if (i > m_highestVisibleIndex)
                    {
                        m_highestVisibleIndex = i;
                    }
                    if (i < m_lowestVisibleIndex)
                    {
                        m_lowestVisibleIndex = i;
                    }
                }

                activity.SetVisible(isOnScreen);
            }
        }

        /// <summary>
        /// Tests the button's world-space pivot. Rect.Contains uses only x and y, so a button
        /// counts as visible once its pivot enters the enlarged rectangle.
        /// </summary>
        private bool CheckActivityVisibility(ActivityButton activity)
        {
            Vector3 index = activity.transform.position;
            return m_dectectionRect.Contains(index);
        }

        /// <summary>
        /// True for 0.3 s after the last recorded scroll motion. A scroll at time 10.0 blocks
        /// presses until 10.3.
        /// </summary>
        bool IsScrolling()
        {
            float acceptableScrollTime = 0.3f;

            bool isScrolling = false;
            if (m_activitiesScrollRect != null)
            {
                if ((m_lastscrollTime + acceptableScrollTime) > Time.time)
                {
                    isScrolling = true;
                }
            }
            else
            {
                m_lastscrollTime = Time.time;
            }

            return isScrolling;
        }

        public Action<CYDAVIKWebServicesResponse<MultiBundlePathPayload>> OnBundlePathRequestLoaded;

        /// <summary>
        /// Visible range found by the last Parse pass. UpdateButtons turns it into the next center
        /// index.
        /// </summary>
        private int m_lowestVisibleIndex;
        private int m_highestVisibleIndex;
        /// <summary>
        /// Index into m_spawnedButtons where the next visibility pass starts. RecycleActivities
        /// resets it to 0.
        /// </summary>
        private int m_centerVisibleActivityIndex;
    }
}

/*
 * Decides which classroom to show and keeps it in sync with the server. Every enable and every
 * UserDataUpdatedSC while active requests classroom info. The response, or null on failure, passes
 * through the Determine methods that choose type, teacher, level and greeting, and then a
 * Classroom is either created through Classroom.Create or updated in place. The classroom, toggle
 * button, level and teacher name live in static fields so the static Toggle and PlaceToggle can
 * reach them, and OnDestroy resets these fields. The Saved fields record what was last applied,
 * which UpdateClassroom compares against to choose between a rebuild and an in-place update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Sprites;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using global::Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.DalneTia.Webview;



namespace CYDAVIK.Classroom.V1
{
    public class ClassroomControl : MonoBehaviour
    {
        /// <summary>
        /// GetToggleId assigns one of these to the toggle's ClassroomItem according to the
        /// classroom type shown.
        /// </summary>
        public static readonly string TOGGLE_KINDER_ANALYTICS_ID = "native kindergarten classroom:first grade classroom:change classroom";
        public static readonly string TOGGLE_1STGRADE_ANALYTICS_ID = "native first grade classroom:kindergarten classroom:classroom toggle";


        /// <summary>
        /// Awake renames the host GameObject to this value.
        /// </summary>
        private const string CONTAINER_NAME = "ClassroomControl";
        private const string TOGGLE_NAME = "ClassroomToggle";

        private const string CLASSROOM_INFO_ENDPOINT = "user_get_classroom_info";
        private const string BUNDLE_PATH_ENDPOINT = "unity_get_bundles";

        private const string BUNDLE_VARIANT = "V4_1_4";
        private const string CLASSROOM_ASSETS_BUNDLE_KEY = "Classroom_Assets";
        private const string CLASSROOM_K_BUNDLE_KEY = "Classroom_Kinder";
        private const string CLASSROOM_1ST_GRADE_BUNDLE_KEY = "Classroom_FirstGrade";
        private const string CLASSROOM_INTA_BUNDLE_KEY = "ClassroomINT_A_UI";
        private const string CLASSROOM_INTB_BUNDLE_KEY = "ClassroomINT_B_UI";

        private const string CLASSROOM_ASSETS_BUNDLE_NAME = "Classroom_Assets";
        private const string CLASSROOM_K_BUNDLE_NAME = "Classroom_Kinder";
        private const string CLASSROOM_1ST_GRADE_BUNDLE_NAME = "Classroom_FirstGrade";
        private const string CLASSROOM_INTA_BUNDLE_NAME = "ClassroomINT_A_UI";
        private const string CLASSROOM_INTB_BUNDLE_NAME = "ClassroomINT_B_UI";

        private const string AUDIO_GROUP_KEY_EN = "Classroom_Audio_en";

        private const string COOKIE_URL = "/html5/abc/classroom";

        private const string CLASSROOM_ASSETS_FILE = "ClassroomAssets";
        private const string CLASSROOM_ASSETS_INT_FILE = "ClassroomAssets_Int";
        private const string CLASSROOM_AUDIO_CONTEXT = "ClassroomMain";

        private const string LOCAL_CLASSROOM_BUNDLES = "ClassroomBundlesAndroid";

        /// <summary>
        /// These are static so the static Toggle, PlaceToggle and ClassroomInstance work without an
        /// instance reference; OnDestroy puts them back to their starting values.
        /// </summary>
        private static Classroom m_classroom = null;
        private static GameObject m_toggle = null;
        private static RectTransform m_toggleRectTransform = null;
        /// <summary>
        /// "00" means no level, and Classroom.SetLevel hides the level icon for it.
        /// </summary>
        private static string m_classroomLevel = "00";
        private static string m_teacherName = string.Empty;

        private Classroom.Type m_classroomType;
        private MarketLocation m_classroomLocation;

        /// <summary>
        /// Compared with m_classroomType in UpdateClassroom to decide whether the US classroom must
        /// be rebuilt.
        /// </summary>
        private Classroom.Type m_savedClassroomType;
        /// <summary>
        /// Holds the server-derived default from the previous DetermineClassType call and starts as
        /// PRE_K, the enum's zero value.
        /// </summary>
        private Classroom.Type m_defaultClassroomType;
        private Classroom.Type m_currentClassroomType;
        private Language m_language;

        /// <summary>
        /// Awake sets this, and Find falls back to searching the scene when it is still null.
        /// </summary>
        public static ClassroomControl instance
        {
            get;
            private set;
        }

        private CYDAVIKWebServicesResponse<MultiBundlePathPayload> m_multiBundlePayloadResponse;
        private AssetPathPayload m_assetPathPayload;
        private bool m_isGetAssetsDone;

        private string m_classroomTypeBundleKey;
        private string m_classroomTypeBundleName;
        private string m_audioGroupKeyA;
        private string m_audioGroupKeyB;
        private string m_teacherVOAudioId;
        private Dictionary<string, string> apiParams;

        private static Dictionary<string, string> m_audioPathsA = new Dictionary<string, string>();
        private static Dictionary<string, string> m_audioPathsB = new Dictionary<string, string>();

        /// <summary>
        /// These start as "-1" and are overwritten by OnClassroomTypeBundleComplete and Toggle
        /// after each apply.
        /// </summary>
        private string m_savedTeacherName = "-1";
        private string m_savedClassroomLevel = "-1";

        [HideInInspector]
        public bool IsTranslated;

        public Action<bool> OnToggleTranslation = (a) => { };
        public Action ClassroomLoadComplete = () => { };
        /// <summary>
        /// Cleared by the classroom's OnDisableCallback; CompleteCreatingClassroom tracks a view
        /// only after that has happened.
        /// </summary>
        bool m_firstTimeEnabled = true;

        public Classroom.Type ClassroomType {
            get {
                return m_classroomType;
            }
        }

        public string ClassroomLevel {
            get {
                return m_classroomLevel;
            }
        }

        public MarketLocation ClassroomLocation {
            get {
                return m_classroomLocation;
            }
        }

        public static Classroom ClassroomInstance {
            get {
                return m_classroom;
            }
        }

        /// <summary>
        /// Logs a warning and returns null when no ClassroomControl exists in the scene.
        /// </summary>
        public static ClassroomControl Find() {
            if (instance == null) {
                instance = GameObject.FindObjectOfType<ClassroomControl>();
            }
            if (instance == null)
            {
                Debug.LogWarning("ClassroomControl was not found!");
            }
            return instance;
        }

        public Classroom GetClassroom() {
            return m_classroom;
        }

        private Camera m_camera;

        /// <summary>
        /// Finds the first Camera among the children on first use and caches it.
        /// </summary>
        public UnityEngine.Camera cam
        {
            get
            {
                if (m_camera == null)
                {
                    m_camera = GetComponentInChildren<Camera>();
                }
                return m_camera;
            }
        }

        /// <summary>
        /// Registers for user-data updates and reads the market and language before OnEnable runs,
        /// since the Determine methods branch on m_classroomLocation.
        /// </summary>
        private void Awake() {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true, "ClassroomLoader");
            Transmitter.instance.AddListener<UserDataUpdatedSC>(HandleSC);
            instance = this;
            gameObject.name = CONTAINER_NAME;

            MarketAndLanguage.Initialize(out m_classroomLocation, out m_language);

            TranslationManager.instance.m_observerDelegates += ToggleTranslation;

        }

        /// <summary>
        /// Returns false for an empty id or when no localized player exists. Otherwise it queues
        /// the sound in the ClassroomMain context and returns true, which says nothing about
        /// whether playback succeeded.
        /// </summary>
        public bool PlaySound(string audioId, AudioGroupType soundType = AudioGroupType.MASTER) {
            if (string.IsNullOrEmpty(audioId) || UnityAudioPlayerLocalized.instance == null) {
                return false;
            }

            SoundConfigParamObject sound = new SoundConfigParamObject {
                m_localizedKey = audioId,
                m_localizationContext = CLASSROOM_AUDIO_CONTEXT,
                m_groupType = soundType
            };

            UnityAudioPlayerLocalized.instance.PlaySound(sound);

            return true;
        }

        /// <summary>
        /// An unsupported type is only logged, so the bundle key and name keep their previous
        /// values.
        /// </summary>
        private void InitializeClassTypeDependentMembers(Classroom.Type type) {
            switch (type) {
                case Classroom.Type.FIRST_AND_SECOND_GRADE:
                    m_classroomTypeBundleKey = CLASSROOM_1ST_GRADE_BUNDLE_KEY;
                    m_classroomTypeBundleName = CLASSROOM_1ST_GRADE_BUNDLE_NAME;
                    break;
                case Classroom.Type.PRE_K:
                    m_classroomTypeBundleKey = CLASSROOM_K_BUNDLE_KEY;
                    m_classroomTypeBundleName = CLASSROOM_K_BUNDLE_NAME;
                    break;
                case Classroom.Type.INT_A:
                    m_classroomTypeBundleKey = CLASSROOM_INTA_BUNDLE_KEY;
                    m_classroomTypeBundleName = CLASSROOM_INTA_BUNDLE_NAME;
                    break;
                case Classroom.Type.INT_B:
                    m_classroomTypeBundleKey = CLASSROOM_INTB_BUNDLE_KEY;
                    m_classroomTypeBundleName = CLASSROOM_INTB_BUNDLE_NAME;
                    break;
                default:
                    Debug.Log("[ClassroomControl]Classroom Type: " + type + " is not supported!");
                    break;
            }
        }

        private void OnEnable() {

            
            // Set orientation for classroom only
            if (OrientationManager.Instance != null)
            {
                OrientationManager.Instance.SetOrientationToLandscapeOnly();
            }

            // Classroom info is fetched again on every enable, so the shown classroom follows any
            // server-side change made while it was hidden.
            RequestClassroomInfo();

            // The lastactivityarea cookie is cleared before the classroom cookie path is sent.
            UnityWebviewController.instance.m_Webview.CleanCookie("lastactivityarea");
            Transmitter.instance.Send<SetWebviewCookieSC>(new SetWebviewCookieSC(COOKIE_URL));

            Transmitter.instance.Send<ChangeShellPanelSC>(new ChangeShellPanelSC(true));
        }
        public bool firstTimeEnabled
        {
            get
            {
                return m_firstTimeEnabled;
            }
        }

        void OnDisable()
        {
        }

        /// <summary>
        /// Ignored while the object is inactive, because OnEnable refetches anyway.
        /// </summary>
        public void HandleSC(UserDataUpdatedSC command) {
            if (gameObject.activeInHierarchy) {
                RequestClassroomInfo();
            }
        }

        private void RequestClassroomInfo() {
            // No parameters are sent. Both failure callbacks continue with a null response, so
            // every Determine method falls back to its defaults.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<ClassroomInfoPayload>>(
                CLASSROOM_INFO_ENDPOINT,
                null,
                OnClassroomRequestComplete,
                OnClassroomRequestFailure,
                OnClassroomRequestFailure
            );
        }

        private void OnClassroomRequestComplete(CYDAVIKWebServicesResponse<ClassroomInfoPayload> response) {
            StartCoroutine(DoClassroomRequestComplete(response));
        }

        private void OnClassroomRequestFailure() {
            StartCoroutine(DoClassroomRequestComplete(null));
        }

        /// <summary>
        /// Waits one frame before applying the response. Each Determine method accepts a null
        /// response.
        /// </summary>
        private IEnumerator DoClassroomRequestComplete(CYDAVIKWebServicesResponse<ClassroomInfoPayload> response) {

            yield return null;



            m_classroomType = DetermineClassType(response);
            m_teacherName = DetermineTeacherName(response);
            m_classroomLevel = DetermineClassLevel(response);
            m_teacherVOAudioId = DetermineTeacherVOAudioId(response);
        
            ClassroomSaveState.SaveType(m_classroomType);

            InitializeClassTypeDependentMembers(m_classroomType);


            OnClassroomTypeBundleComplete();
        }

        /// <summary>
        /// For the US with path info, the default type comes from the level: 7 gives
        /// FIRST_AND_SECOND_GRADE and 6 gives PRE_K. If that default matches the previous call's
        /// default and a saved type exists, the saved type, for example one chosen with the toggle,
        /// wins. Otherwise the new default is recorded and used. Without path info the result is
        /// PRE_K. Other markets pick INT_A or INT_B at random, because Random.Range with int bounds
        /// returns 0 or 1.
        /// </summary>
        private Classroom.Type DetermineClassType(CYDAVIKWebServicesResponse<ClassroomInfoPayload> response) {
            Classroom.Type type;
            if (m_classroomLocation == MarketLocation.US) {
                type = Classroom.Type.PRE_K;
                if ((response != null) && (response.m_payload != null) && (response.m_payload.m_pathInfo != null)) {
                    Classroom.Type currentDefaultClassroomType = (response.m_payload.m_pathInfo.m_level > 6) ? Classroom.Type.FIRST_AND_SECOND_GRADE : Classroom.Type.PRE_K;

                    Classroom.Type savedClassroomType;

                    if (m_defaultClassroomType == currentDefaultClassroomType && ClassroomSaveState.GetLastType(out savedClassroomType)) {
                        type = savedClassroomType;
                    }
                    else {
                        type = m_defaultClassroomType = currentDefaultClassroomType;
                    }
                }
            } else {
                type = (UnityEngine.Random.Range(0, 2) == 0) ? Classroom.Type.INT_A : Classroom.Type.INT_B;
            }

            ClassroomSaveState.SaveType(type);
            return type;
        }

        /// <summary>
        /// For the US, the server's teacher is used unless it is TEACHER_RANDOM and a saved teacher
        /// exists, in which case the saved one is reused. A null response or payload uses whatever
        /// GetLastTeacher returned. Other markets always get TEACHER_INTERNATIONAL.
        /// </summary>
        private string DetermineTeacherName(CYDAVIKWebServicesResponse<ClassroomInfoPayload> response) {
            string teacher;
            if (m_classroomLocation == MarketLocation.US) {
                string lastTeacher;
                bool savedUserTeacher = ClassroomSaveState.GetLastTeacher(out lastTeacher);
                if(response != null && response.m_payload != null)
                {
                    string currenttTeacher = response.m_payload.m_teacher;
                    
                    if (currenttTeacher == "TEACHER_RANDOM" && savedUserTeacher)
                    {
                        teacher = lastTeacher;
                    }
                    else
                    {
                        teacher = currenttTeacher;
                    }
                }
                else
                {
                    teacher = lastTeacher;
                }
            }
            else {
                teacher = "TEACHER_INTERNATIONAL";
            }
            
            return teacher;
        }

        /// <summary>
        /// Falls back to an empty greeting id when the payload carries none.
        /// </summary>
        private string DetermineTeacherVOAudioId(CYDAVIKWebServicesResponse<ClassroomInfoPayload> response) {
            if (response != null && response.m_payload != null && !string.IsNullOrEmpty(response.m_payload.m_greeting))
            {
                return response.m_payload.m_greeting;
            }
            else
            {
                Debug.Log("ClassroomInfoPayload.m_greeting is null or empty. key set to empty string");
                return string.Empty;
            }
        }

        /// <summary>
        /// Missing path info gives "00", level 0 gives "TT", and other levels are zero-padded to
        /// two digits, so 5 becomes "05" and 12 stays "12".
        /// </summary>
        private string DetermineClassLevel(CYDAVIKWebServicesResponse<ClassroomInfoPayload> response) {
            string level = "00";
            if ((response != null) && (response.m_payload != null) && (response.m_payload.m_pathInfo != null)) {
                if(response.m_payload.m_pathInfo.m_level == 0)
                {
                    level = "TT";
                }
                else
                {
                    level = response.m_payload.m_pathInfo.m_level.ToString("D2");
                }

            }

            return level;
        }

        /// <summary>
        /// The saved values are recorded right after creation is requested, before the asynchronous
        /// prefab load finishes.
        /// </summary>
        private void OnClassroomTypeBundleComplete() {
            if (m_classroom == null) {
                CreateClassroom();
            }
            else {
                UpdateClassroom();
            }

            m_savedClassroomLevel = m_classroomLevel;
            m_savedClassroomType = m_classroomType;
            m_savedTeacherName = m_teacherName;
        }

        private void PrepareAudioPaths(AssetPathPayload p_assetPathPayload) {
            if (p_assetPathPayload == null) {
                return;
            }

            Dictionary<string, Dictionary<string, string>> p_assetInfo = p_assetPathPayload.assetInfo;

            if (p_assetInfo != null) {
                if (p_assetInfo.ContainsKey(m_audioGroupKeyA)) {
                    foreach (KeyValuePair<string, string> assetPair in p_assetInfo[m_audioGroupKeyA]) {
                        m_audioPathsA[assetPair.Key] = assetPair.Value;
                    }
                }

                if (p_assetInfo.ContainsKey(m_audioGroupKeyB)) {
                    foreach (KeyValuePair<string, string> assetPair in p_assetInfo[m_audioGroupKeyB]) {
                        m_audioPathsB[assetPair.Key] = assetPair.Value;
                    }
                }
            }
        }

        private void CreateClassroom() {
            // Passes the current fields, including the greeting id, which UpdateClassroom does not
            // forward to an existing classroom.
            Classroom.Create(CompleteCreatingClassroom, m_classroomType, m_classroomLocation, m_classroomLevel, m_teacherName, m_teacherVOAudioId);
        }

        /// <summary>
        /// For the US, the toggle is created on the first build and moved into each rebuilt
        /// classroom afterwards. The classroom is parented under this object, and its disable
        /// callback clears the first-time flag. ClassroomLoadComplete fires next, and a view is
        /// tracked only if the classroom has been disabled at least once before.
        /// </summary>
        private void CompleteCreatingClassroom(bool isSuccess, GameObject gameObject, AssetBundleRequest gameObjectFromBundle) {
            m_classroom = gameObject.GetComponent<Classroom>();

            if (m_classroom == null) {
                Debug.LogError("Instantiated Classroom prefab does not contain a Classroom component");
            }

            if (m_classroomLocation == MarketLocation.US) {
                if (m_toggle == null) {
                    CreateToggle();
                }
                else {
                    PlaceToggle();
                }
            }
            m_classroom.transform.SetParent(transform);
            m_classroom.OnDisableCallback = () =>
            {
                m_firstTimeEnabled = false;
            };

            ClassroomLoadComplete();

            if (gameObject.activeInHierarchy && (firstTimeEnabled == false))
            {
                m_classroom.Track();
            }

            // Puts the child camera at a fixed local position and sets its clip planes whenever a
            // classroom finishes loading.
            if (cam != null)
            {
                Transform camTransform = cam.transform;
                camTransform.localPosition = new Vector3(0, 0, -1400);
                cam.nearClipPlane = 0.3f;
                cam.farClipPlane = 2400f;
            }

        }

        /// <summary>
        /// If the US type changed, the toggle is detached without keeping world position so
        /// destroying the old classroom does not take it along; the classroom is then rebuilt and
        /// CompleteCreatingClassroom re-places the toggle. Otherwise only the level is set when it
        /// changed, and the teacher is always set by name, which re-inits with Classroom's default
        /// greeting audio rather than m_teacherVOAudioId.
        /// </summary>
        private void UpdateClassroom() {
            if (m_classroom != null) {
                if ((m_classroomLocation == MarketLocation.US) && (m_savedClassroomType != m_classroomType)) {
                    ClassroomSaveState.SaveType(m_classroomType);
                    m_toggleRectTransform.SetParent(null, false);
                    Destroy(m_classroom.gameObject);
                    m_classroom = null;
                    CreateClassroom();

                    Resources.UnloadUnusedAssets();
                }
                else {
                    if (m_savedClassroomLevel != m_classroomLevel) {
                        m_classroom.SetLevel(m_classroomLevel);
                    }
                    
                    m_classroom.SetTeacher(m_teacherName);
                }
            }
            else {
                Debug.LogError("Classroom bundle is not ready");
            }
        }

        /// <summary>
        /// Flips between PRE_K and FIRST_AND_SECOND_GRADE based on the classroom currently shown,
        /// so any type other than PRE_K flips to PRE_K. UpdateClassroom then rebuilds because the
        /// saved type still differs, and the saved fields are aligned afterwards.
        /// </summary>
        public static void Toggle() {
            if (m_classroom == null) {
                Debug.LogError("Classroom is not created");
                return;
            }

            LoadingIndicatorHandler.instance.ShowProgressIndicator(true, "ClassroomLoader");
            instance.m_classroomType = (m_classroom.type == Classroom.Type.PRE_K) ? Classroom.Type.FIRST_AND_SECOND_GRADE : Classroom.Type.PRE_K;
            instance.UpdateClassroom();

            // Update these to keep fields in sync
            instance.m_savedClassroomLevel = m_classroomLevel;
            instance.m_savedClassroomType = instance.m_classroomType;
            instance.m_savedTeacherName = m_teacherName;

            // Update the analytics id on the toggle
            if (m_toggle != null) {
                ClassroomItem classroomItem = m_toggle.GetComponent<ClassroomItem>();
                if (classroomItem != null) {
                    classroomItem.analyticsId = GetToggleId(instance.m_classroomType);
                }
            }
        }

        /// <summary>
        /// Parents the toggle under the classroom's placeholder, or under the classroom root when
        /// there is none, and zeroes its local position.
        /// </summary>
        private static void PlaceToggle() {
            Transform toggleParent = m_classroom.m_togglePlaceholder;

            if (m_toggleRectTransform != null) {
                if (toggleParent != null) {
                    m_toggleRectTransform.SetParent(toggleParent, false);
                }
                else {
                    m_toggleRectTransform.SetParent(m_classroom.transform, false);
                }

                m_toggle.transform.localPosition = Vector3.zero;
            }
        }

        private void CreateToggle() {
            if (m_toggle != null) {
                return;
            }

            // The toggle prefab comes from the same shared assets bundle as the sprite manager.
            BundleStorage.instance.GetInstantiatedGameObject(Classroom.BUNDLE_ASSETS_PACKAGE_NAME, CompleteCreatingToggle, TOGGLE_NAME, this);
        }

        /// <summary>
        /// Places the toggle, wires its click to the static Toggle, and sets its analytics id from
        /// the current type.
        /// </summary>
        private void CompleteCreatingToggle(bool isSuccess, GameObject gameObject, AssetBundleRequest gameObjectFromBundle) {
            m_toggle = gameObject;
            m_toggleRectTransform = m_toggle.GetComponent<RectTransform>();

            PlaceToggle();

            m_toggle.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(Toggle);

            // Set the ID for Analytics
            m_toggle.GetComponent<ClassroomItem>().analyticsId = GetToggleId(instance.m_classroomType);
        }

        /// <summary>
        /// Only FIRST_AND_SECOND_GRADE maps to the first-grade id; every other type maps to the
        /// kindergarten id.
        /// </summary>
        private static string GetToggleId(Classroom.Type type) {
            return (type == Classroom.Type.FIRST_AND_SECOND_GRADE) ? TOGGLE_1STGRADE_ANALYTICS_ID : TOGGLE_KINDER_ANALYTICS_ID;
        }

        /// <summary>
        /// The statics are reset here so a later ClassroomControl starts with no classroom, no
        /// toggle and level "00".
        /// </summary>
        public void OnDestroy() {
            Transmitter.instance.RemoveListener<UserDataUpdatedSC>(HandleSC);
            m_classroom = null;
            m_toggle = null;
            m_toggleRectTransform = null;
            m_classroomLevel = "00";
            m_teacherName = string.Empty;

            m_audioPathsA = new Dictionary<string, string>();
            m_audioPathsB = new Dictionary<string, string>();

            Resources.UnloadUnusedAssets();

            TranslationManager.instance.m_observerDelegates -= ToggleTranslation;
        }

        /// <summary>
        /// Any language other than en_US counts as translated.
        /// </summary>
        public void ToggleTranslation(Language language)
        {
            IsTranslated = language != Language.en_US;
        }
    }
}

/*
 * Builds one classroom landing screen from an asset bundle and fills in its calendar, level badge
 * and teacher. The static Create picks a prefab and bundle by classroom type. If no sprite manager
 * is found, it first requests the sprite manager prefab from the shared assets bundle, then asks
 * BundleStorage for the classroom prefab. Once that prefab is instantiated, Create sets the type
 * and location on it and calls Initialize, which runs the calendar, level and teacher setup in
 * that order. Calendar and level sprites are looked up by name in the sprite manager, and the
 * teacher arrives later through a TeacherManager callback.
 */
using System;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Sprites;
using CYDAVIK.Core.V1.Scenes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Classroom.V1 {
    public class Classroom : LandingPageBase, ITrackableItem {
        /// <summary>
        /// Each value selects one prefab and bundle pair in GetClassTypeDependentMembers.
        /// </summary>
        public enum Type {
            PRE_K,
            FIRST_AND_SECOND_GRADE,
            INT_A,
            INT_B,
        };

        public static readonly string PREFAB_KINDER_NAME = "ClassroomKindergartenUI";
        public static readonly string PREFAB_1STGRADE_NAME = "Classroom1stGradeUI";
        public static readonly string PREFAB_INT_A_NAME = "ClassroomINT_A_UI";
        public static readonly string PREFAB_INT_B_NAME = "ClassroomINT_B_UI";
        /// <summary>
        /// Joined with the level string and lowercased to form a sprite key, so level "05" looks up
        /// "level05".
        /// </summary>
        public static readonly string LEVEL_PREFIX = "Level";

        public static readonly string BUNDLE_1ST_PACKAGE_NAME = "Classroom_FirstGrade";
        public static readonly string BUNDLE_K_PACKAGE_NAME = "Classroom_Kinder";
        public static readonly string BUNDLE_INTA_PACKAGE_NAME = "ClassroomINT_A_UI";
        public static readonly string BUNDLE_INTB_PACKAGE_NAME = "ClassroomINT_B_UI";
        public static readonly string BUNDLE_ASSETS_PACKAGE_NAME = "Classroom_Assets";
        public static readonly string BUNDLE_PACKAGE_NAME = "Classroom";

        /// <summary>
        /// Used twice: as the prefab name requested from the assets bundle in Create, and as the
        /// key passed to SpritesManager.Find for every sprite lookup.
        /// </summary>
        private static readonly string SPRITE_MANAGER = "SpriteManager_ClassroomResSprites";

        [SerializeField]
        AnalyticsEventTypeEnum m_eventType = AnalyticsEventTypeEnum.VIEW;

        [SerializeField]
        private Type m_type;
        [SerializeField]
        private MarketLocation m_location;
        [SerializeField]
        private Image m_calendar;

        [SerializeField]
        private Button m_whiteboard;
        [SerializeField]
        private Image m_levelIcon;


        public Transform m_togglePlaceholder;
        public Transform m_teacherPlaceholder;
        public Action OnDisableCallback = () => { };

        private string m_monthName;
        /// <summary>
        /// Static, so every classroom instance logs the same view event through Track.
        /// </summary>
        private static readonly ViewAnalyticsEvent m_analyticsId = new ViewAnalyticsEvent("native member::native classroom::native classroom main", "native member::classroom", "native member::native classroom::native classroom::native classroom", false, null, null, false);

        private Teacher m_Teacher;
        /// <summary>
        /// Stays false until the first OnEnable, so only the second and later enables send
        /// ChangeShellPanelSC.
        /// </summary>
        private bool m_preload;


        /// <summary>
        /// Numbered 1 to 12 so DateTime.Month casts straight to a name; March gives "March", which
        /// InitializeCalendar lowercases to the sprite key "march".
        /// </summary>
        private enum Month {
            January = 1,
            February = 2,
            March = 3,
            April = 4,
            May = 5,
            June = 6,
            July = 7,
            August = 8,
            September = 9,
            October = 10,
            November = 11,
            December = 12,
        }

        public Type type
        {
            get
            {
                return m_type;
            }
        }

        public AnalyticsEventTypeEnum eventType
        {
            get
            {
                return m_eventType;
            }
        }

        void OnEnable()
        {

            // The view is tracked before base.OnEnable runs, and only when WasAlreadyLoaded
            // returns true.
            if (WasAlreadyLoaded())
            {
                Track();
            }
            base.OnEnable();
            if(m_preload)
                Transmitter.instance.Send(new ChangeShellPanelSC(true));
            else m_preload = true;
        }

        void OnDisable()
        {
            OnDisableCallback();
        }

        /// <summary>
        /// Order matters: the calendar goes first because it reads m_location, and SetTeacher
        /// passes m_type to TeacherManager, so Create sets both fields before calling this.
        /// </summary>
        public void Initialize(string level = "01", string teacherName = "TEACHER_WHITE", string teacherAudio = "WELCOME_START_NEXT_LESSON")
        {
            InitializeCalendar();
            SetLevel(level);
            SetTeacher(teacherName, teacherAudio);
        }

        /// <summary>
        /// When the current teacher's TeacherType string equals teacherName, only its greeting
        /// audio is re-initialised. Otherwise every Teacher child is destroyed and a new one is
        /// requested, and m_Teacher is replaced only when TeacherManager's callback runs.
        /// </summary>
        public void SetTeacher(string teacherName = "TEACHER_WHITE", string teacherAudio = "WELCOME_START_NEXT_LESSON")
        {
            if (m_Teacher != null)
            {
                if (m_Teacher.TeacherType.ToString() != teacherName)
                {
                    CleanTeacherMemory();
                    TeacherManager.Create(teacherName, m_type, GetComponent<RectTransform>(), teacherAudio, (t) =>
                    {
                        m_Teacher = t;
                    });
                }
                else
                {
                    m_Teacher.Init(teacherAudio);
                }
            }
            else
            {
                CleanTeacherMemory();
                TeacherManager.Create(teacherName, m_type, GetComponent<RectTransform>(), teacherAudio, (t) =>
                 {
                     m_Teacher = t;
                 });

            }
        }
        /// <summary>
        /// The true argument also finds inactive Teacher children. CleanTeacherGAF runs on each one
        /// before its GameObject is destroyed, and unused assets are unloaded afterwards.
        /// </summary>
        private void CleanTeacherMemory() {
            Teacher[] teacherList = gameObject.GetComponentsInChildren<Teacher>(true);
            for (int i = 0; i < teacherList.Length; i++)
            {
                teacherList[i].CleanTeacherGAF();
                GameObject go = teacherList[i].gameObject;
                Destroy(go);
            }
            Resources.UnloadUnusedAssets();

        }

        
        /// <summary>
        /// The caller's callback always receives the bundle result, even when obj is null; the
        /// classroom is configured only when obj exists. Unlike Initialize, the default
        /// teacherAudio here is empty.
        /// </summary>
        public static void Create(BundleStorage.GetGameObjectCallback callback, Type classroomType = Type.PRE_K, MarketLocation location = MarketLocation.US,
            string level = "01", string teacherName = "TEACHER_WHITE", string teacherAudio = "") {
            string prefabName;
            string bundleName;
            GetClassTypeDependentMembers(classroomType, out prefabName, out bundleName);

            // m_type and m_location are set before Initialize because the calendar and teacher
            // steps read them.
            BundleStorage.GetGameObjectCallback getClassroomGameObjectCallback = new BundleStorage.GetGameObjectCallback((isSuccess, obj, gameObjectFromBundle) => {
                if (obj != null) {
                    Classroom classroom = obj.GetComponent<Classroom>();
                    classroom.m_type = classroomType;
                    classroom.m_location = location;
                    classroom.Initialize(level, teacherName, teacherAudio);
                }
                if (callback != null) {
                    callback(isSuccess, obj, gameObjectFromBundle);
                }
            });

            // The sprite manager is requested with a no-op callback. SetLevel and
            // InitializeCalendar both check whether it can be found before using it.
            if (SpritesManager.Find(SPRITE_MANAGER) == null) {
                BundleStorage.instance.GetInstantiatedGameObject(BUNDLE_ASSETS_PACKAGE_NAME,
                        new BundleStorage.GetGameObjectCallback((a, b, c) => { }),
                        SPRITE_MANAGER);
            }
            BundleStorage.instance.GetInstantiatedGameObject(bundleName, getClassroomGameObjectCallback, prefabName);
        }

        /// <summary>
        /// Both outputs start empty, so a type outside the four cases yields empty prefab and
        /// bundle names.
        /// </summary>
        private static void GetClassTypeDependentMembers(Type classroomType, out string uiPrefabName, out string bundlePackageName) {
            uiPrefabName = string.Empty;
            bundlePackageName = string.Empty;
            switch (classroomType) {
                case Type.FIRST_AND_SECOND_GRADE:
                    uiPrefabName = PREFAB_1STGRADE_NAME;
                    bundlePackageName = BUNDLE_1ST_PACKAGE_NAME;
                    break;
                case Type.PRE_K:
                    uiPrefabName = PREFAB_KINDER_NAME;
                    bundlePackageName = BUNDLE_K_PACKAGE_NAME;
                    break;
                case Type.INT_A:
                    uiPrefabName = PREFAB_INT_A_NAME;
                    bundlePackageName = BUNDLE_INTA_PACKAGE_NAME;
                    break;
                case Type.INT_B:
                    uiPrefabName = PREFAB_INT_B_NAME;
                    bundlePackageName = BUNDLE_INTB_PACKAGE_NAME;
                    break;
            }
        }

        /// <summary>
        /// Does nothing when no level icon is assigned. Level "00" hides the icon. Any other level
        /// shows the sprite and resizes the icon to the sprite's pixel rect. The error message uses
        /// the name before lowercasing.
        /// </summary>
        public void SetLevel(string level) {
            if (m_levelIcon != null) {
                if (level == "00") {
                    m_levelIcon.enabled = false;
                    return;
                }
                m_levelIcon.enabled = true;
                string spriteName = LEVEL_PREFIX + level;
                spriteName = spriteName.ToLower();
                // SpritesManager.Find is null-checked here, as in InitializeCalendar.
                var spritesManager = SpritesManager.Find(SPRITE_MANAGER);
                Sprite sprite = (spritesManager != null) ? spritesManager.GetSprite(spriteName) : null;
                if (sprite != null) {
                    m_levelIcon.sprite = sprite;
                    m_levelIcon.rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
                }
                else {
                    Debug.LogError("Can't load sprite: " + LEVEL_PREFIX + level);
                }
            }
        }

        /// <summary>
        /// Reads the device's local clock.
        /// </summary>
        private static string GetMonthName()
        {
            return ((Month)(DateTime.Now).Month).ToString();
        }

        private void InitializeCalendar()
        {
            // The month name is computed once per instance and cached, while the day, date and
            // year are read fresh on every call.
            if(string.IsNullOrEmpty(m_monthName))
            {
                m_monthName = GetMonthName();
                m_monthName = m_monthName.ToLower();
            }

            if (m_calendar != null && SpritesManager.Find(SPRITE_MANAGER) != null)
            {
                m_calendar.sprite = SpritesManager.Find(SPRITE_MANAGER).GetSprite(m_monthName);
            }
            // Only the US location writes the day, month, date and year texts.
            if (m_location == MarketLocation.US)
            {
                string dayName;
                string monthName;
                string dayNum;
                string year;

                dayName = DateTime.Now.DayOfWeek.ToString();
                monthName = m_monthName;
                dayNum = DateTime.Now.Day.ToString();
                year = DateTime.Now.Year.ToString();

                InitializeCalendarText("day", dayName);
                InitializeCalendarText("month", monthName);
                InitializeCalendarText("date", dayNum);
                InitializeCalendarText("year", year);
            }
        }

        private void InitializeCalendarText(string objectName, string value)
        {
            // Looks for a sibling of the calendar image by name; if the child or its
            // TextMeshProUGUI is missing, the value is silently skipped.
            Transform target = m_calendar.transform.parent.Find(objectName);
            TextMeshProUGUI textTarget = (target != null) ? target.GetComponent<TextMeshProUGUI>() : null;
            if(textTarget != null)
            {
                textTarget.text = value;
            }
        }

        public override void Track() {
            AnalyticsReceiver.instance.LogEvent(m_analyticsId);
        }

        void OnDestroy()
        {
        }
    }
}

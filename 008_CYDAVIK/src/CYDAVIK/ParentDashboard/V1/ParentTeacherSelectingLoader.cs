/*
 * Picks and instantiates the prefab for the teacher-selection page, then hands it to
 * ParentTeacherSelectingLandingPage as its controller. The prefab name is built from the device
 * type and the child's learning path level. The additional-content name is set before the bundle
 * request is made. Load failures are logged and no controller is created.
 */
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentTeacherSelectingLoader : BasePageLoader
    {
         /// <summary>
         /// Learning path levels below this choose the kindergarten prefab; level 7 and above, or
         /// missing settings, choose the first-grade one.
         /// </summary>
         private readonly int FIRST_GRADE_LEVEL = 7;
        
        private readonly string PREFAB_NAME_PREFIX = "SettingsSelectTeacher_",
            PREFAB_NAME_SUFFIX_FIRST_GRADE = "1stGrade_",
            PREFAB_NAME_SUFFIX_KINDERGARTEN = "Kindergarten_",
            PREFAB_NAME_SUFFIX_PHONE = "Phone",
            PREFAB_NAME_SUFFIX_TABLET = "Tablet";
        
        private readonly string ADDITIONAL_CONTENT_NAME = "ParentTeacherSelecting/ParentTeacherSelectingAdditionalContent";
        /// <summary>
        /// Set in Awake, so it points at the most recently awakened loader.
        /// </summary>
        public static ParentTeacherSelectingLoader instance { get; private set; }

        protected override void Awake()
        {
            instance = this;
            base.Awake();
        }

        private void Start()
        {
            Init();
        }

        public void Init()
        {
            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
            string prefabFileName;
            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                // Example: on a phone with learningPathLevel "5", 5 < 7 gives
                // SettingsSelectTeacher_Kindergarten_Phone; with null settings the check fails and
                // SettingsSelectTeacher_1stGrade_Phone is used.
                if (UserDataManager.instance.CurrentMasterUserSettings != null && UserDataManager.instance.CurrentMasterUserSettings.learningPathLevel.ToInt() < FIRST_GRADE_LEVEL)
                {
                    prefabFileName = PREFAB_NAME_PREFIX + PREFAB_NAME_SUFFIX_KINDERGARTEN + PREFAB_NAME_SUFFIX_PHONE;
                }
                else
                {
                    prefabFileName = PREFAB_NAME_PREFIX + PREFAB_NAME_SUFFIX_FIRST_GRADE + PREFAB_NAME_SUFFIX_PHONE;
                }
            }
            else
            {
                if ( UserDataManager.instance.CurrentMasterUserSettings != null && UserDataManager.instance.CurrentMasterUserSettings.learningPathLevel.ToInt() < FIRST_GRADE_LEVEL)
                {
                    prefabFileName = PREFAB_NAME_PREFIX + PREFAB_NAME_SUFFIX_KINDERGARTEN + PREFAB_NAME_SUFFIX_TABLET;
                }
                else
                {
                    prefabFileName = PREFAB_NAME_PREFIX + PREFAB_NAME_SUFFIX_FIRST_GRADE + PREFAB_NAME_SUFFIX_TABLET;
                }
                
            }
            // The result arrives through OnGetInstantiatedGameObject rather than as a return
            // value.
            BundleStorage.instance.GetInstantiatedGameObject(prefabFileName,OnGetInstantiatedGameObject);
        }
        public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            // A false flag or a null object both end here, before any controller is created; info
            // may be null, so the bundle name falls back to "null" in the message.
            if (!isSuccess || obj == null)
            {
                Debug.LogError(
                    $"Can not load object {(info != null ? info.bundleName : "null")}" +
                    $"in class {GetType().Name}");
                return;
            }

            InitControllerOfType<ParentTeacherSelectingLandingPage>(obj);
        }
    }
}

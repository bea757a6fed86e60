/*
 * Loads the curriculum landing page for the current device type and hands it to the base loader.
 * Awake publishes the static instance, and Start calls Init. Init records the additional content
 * path and asks bundle storage for the phone or tablet prefab. The callback either logs the
 * failure or initializes a ParentCurriculumLandingPage controller on the loaded object.
 */
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Settings;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentCurriculumLandingLoader : BasePageLoader
    {
        
        /// <summary>
        /// Set by the most recent Awake and not cleared here.
        /// </summary>
        public static ParentCurriculumLandingLoader instance { get; private set; }
        
        protected override void Awake()
        {
            instance = this;
            base.Awake();
        }

        readonly string PREFAB_NAME_PREFIX = "CurriculumOverviewLanding_";
        readonly string PREFAB_NAME_SUFFIX_PHONE = "Phone";
        readonly string PREFAB_NAME_SUFFIX_TABLET = "Tablet";
        readonly string ADDITIONAL_CONTENT_NAME = "ParentCurriculum/ParentCurriculumLandingAdditionalContent";
        
        void Start()
        {
            Init(); 
        }

        public void Init()
        {
            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
            string prefabName;
            // Any non-phone device gets the tablet prefab. A phone, for example, requests
            // "CurriculumOverviewLanding_Phone".
            if(QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                prefabName = PREFAB_NAME_PREFIX + PREFAB_NAME_SUFFIX_PHONE;
            }
            else//TABLET
            {
                prefabName = PREFAB_NAME_PREFIX + PREFAB_NAME_SUFFIX_TABLET;
            }
            BundleStorage.instance.GetInstantiatedGameObject(prefabName, OnGetInstantiatedGameObject, null, this);
        }
        
        public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info)
        {
            // A failed load or a null object stops here, so no controller is initialized.
            if(!isSuccess || obj == null)
            {
                Debug.LogError("Can not load object " + ((info != null ) ? info.bundleName : "null") + "in class " + GetType().Name);
                return;
            }
            
            InitControllerOfType<ParentCurriculumLandingPage>(obj);
        }
    }
}

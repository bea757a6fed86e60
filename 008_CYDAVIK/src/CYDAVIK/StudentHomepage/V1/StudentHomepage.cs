/*
 * Provides the homepage page component. Create picks the US or international layout prefab by
 * market location, instantiates it, and stores the school type on its StudentHomepage component.
 * Initialize then walks every button view controller beneath it, inactive ones included, and
 * passes each one the school type and location. It shows the level selector only when the shared
 * homepage payload asks for the upgrade button. The buttons read the m_schoolType value that
 * Create sets, so Create comes first.
 */
namespace CYDAVIK.StudentHomepage.V1
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections;
    using System.Collections.Generic;
    using UIServices.V1;
    using Pages.V1;
    using Core.V1.Utils;
    using DG.Tweening;

    public class StudentHomepage : BasePageWithParameters
    {
        public enum School
        {
            PRE_K,
            FIRST_GRADE,
            INTERNATIONAL
        }

        private const string PREFAB_HOMEPAGE_LAYOUT_US = "Views/Layouts/StudentHomepageLayoutUI";
        private const string PREFAB_HOMEPAGE_LAYOUT_INTERNATIONAL = "Views/Layouts/StudentHomepageLayoutUIInternational";

        public const string OFFLINE_CONTENT_KEY = "newOfflineContent20170907";

        public CNLevelSelectorButtonBehaviour m_levelSelector;

        public School m_schoolType;

        public MarketLocation m_location;

        private Transform m_layout;

        protected override void Awake()
        {

        }

        public static StudentHomepage Create(MarketLocation location, School type, Language language)
        {
            // Only MarketLocation.US gets the US layout; every other location gets the
            // international prefab.
            bool us = location == MarketLocation.US;
            GameObject prefab = ResourceLoader.Load(us ? PREFAB_HOMEPAGE_LAYOUT_US : PREFAB_HOMEPAGE_LAYOUT_INTERNATIONAL) as GameObject;
            GameObject homePageGameObj = GameObject.Instantiate(prefab);
            if (homePageGameObj != null)
            {
                StudentHomepage homepage = homePageGameObj.GetComponent<StudentHomepage>();
                homepage.m_schoolType = type;
                return homepage;
            }

            return null;
        }

        public void Initialize(GameObject obj, MarketLocation location)
        {
            IList<StudentHomepageButtonViewController> buttonViewControllers = this.GetComponentsInChildren<StudentHomepageButtonViewController>(true);
            foreach(StudentHomepageButtonViewController button in buttonViewControllers)
            {
                button.Init(this.m_schoolType, this.m_location);
            }

            if (this.m_levelSelector != null)
            {
                // StudentHomepageControl.homepagePayload is read here without a check, so when a
                // level selector is assigned, the payload must be set before Initialize runs.
                this.m_levelSelector.gameObject.SetActive(StudentHomepageControl.homepagePayload.m_levelSelectorInfo.m_showUpgradeButton);
            }
        }
    }
}

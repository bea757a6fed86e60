namespace CYDAVIK.StudentHomepage.V1
{
    using UnityEngine;
    using UnityEngine.UI;
    using Core.V1.Utils;
    using WebServices.V1;

    /// <summary>
    /// Starts the student homepage: requests the homepage payload, then builds the tile page
    /// (StudentHomepage) for the market and the learner's school, and reports IsReady. The payload
    /// and the page are kept statically for the tiles. A failed request leaves no payload and no
    /// page, but still reports ready so the scene can go on. A payload that comes after the control's
    /// scene was left builds no page.
    /// </summary>
    public class StudentHomepageControl : MonoBehaviour
    {
        public const string BUILD_STUDENT_HOMEPAGE_ENDPOINT = "homepage_build_student";

        /// <summary>
        /// Path levels above this one belong to the first and second grade school, as in the classroom.
        /// </summary>
        private const int PRE_K_LAST_LEVEL = 6;

        public static StudentHomepageControl instance { get; private set; }

        public static StudentHomepageInfoPayload homepagePayload { get; private set; }

        public static StudentHomepage homepageInstance { get; private set; }

        /// <summary>
        /// Set while another user is being switched in, so the homepage is not rebuilt meanwhile.
        /// </summary>
        public bool m_changingUser;

        /// <summary>
        /// Set when the last session ended by a change of user.
        /// </summary>
        public bool b_ChangeUserLastSession;

        public bool IsReady { get; private set; }

        private void Awake()
        {
            instance = this;
            // The homepage shows the nav bar, as its controller does on its setup.
            Core.Synapse.V1.Transmitter.instance.Send(new ChangeShellPanelSC(true));
            WebServicesWrapper.instance.ApiRequestWithEndpoint<StudentHomepageCYDAVIKWebServicesResponse<StudentHomepageInfoPayload>>(
                BUILD_STUDENT_HOMEPAGE_ENDPOINT, null, OnHomepageInfo, OnHomepageInfoFailed, OnHomepageInfoFailed);
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
                homepageInstance = null;
            }
        }

        private void OnHomepageInfo(StudentHomepageCYDAVIKWebServicesResponse<StudentHomepageInfoPayload> response)
        {
            if (this == null)
            {
                return;
            }

            if (response == null || !response.m_success || response.m_payload == null)
            {
                OnHomepageInfoFailed();
                return;
            }

            homepagePayload = response.m_payload;
            MarketLocation location = MarketAndLanguage.GetMarketLocation();
            StudentHomepage.School school = location != MarketLocation.US ? StudentHomepage.School.INTERNATIONAL
                : (homepagePayload.m_pathInfo != null && homepagePayload.m_pathInfo.m_level > PRE_K_LAST_LEVEL ? StudentHomepage.School.FIRST_GRADE : StudentHomepage.School.PRE_K);

            homepageInstance = StudentHomepage.Create(location, school, MarketAndLanguage.GetLocalizationLanguage());
            if (homepageInstance != null)
            {
                homepageInstance.m_location = location;
                homepageInstance.Initialize(gameObject, location);
            }
            IsReady = true;
        }

        private void OnHomepageInfoFailed()
        {
            Debug.LogError("Student homepage info could not be loaded.");
            homepagePayload = null;
            IsReady = true;
        }

        /// <summary>
        /// A carousel tile has built its dots: the page layout is rebuilt to fit them.
        /// </summary>
        public void ScrollableButtonInitialized()
        {
            if (homepageInstance != null)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(homepageInstance.transform as RectTransform);
            }
        }
    }
}

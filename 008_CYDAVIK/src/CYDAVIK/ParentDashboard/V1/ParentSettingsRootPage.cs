/*
 * Drives a parent settings screen built as a looping horizontal carousel of sub-pages with a
 * matching subheader strip, and logs view and breadcrumb analytics. Start launches InitContent,
 * which after one frame shifts the content left by one page width and records the resting
 * positions of both strips. Each chevron tap tweens both strips one slot. When the tweens finish,
 * the strips snap back to the stored positions and an end child moves to the opposite end, so the
 * centre slot holds the neighbouring page. m_allowPageChange blocks further taps until the
 * subheader tween completes, and the subheader's centre child picks the view event to log.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.WebServices.V1;
using DG.Tweening;
using UnityEngine;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentSettingsRootPage : GroupedPage
    {
        private const string CONTENT_CAM_PATH = "ContentCamera";
        public const string SCENE_NAME = "ParentSettings";

        private Camera m_contentCamera;

        /// <summary>
        /// Found under this object's transform on first read and cached; if the child is missing,
        /// GetComponent is called on null and throws.
        /// </summary>
        public Camera ContentCamera
        {
            get
            {
                if (m_contentCamera == null)
                    m_contentCamera = transform.Find(CONTENT_CAM_PATH).GetComponent<Camera>();
                return m_contentCamera;
            }
        }

        private List<RectTransform> m_subPages;

        /// <summary>
        /// Read as SubPages[0] for the page width and SubPages.Count for sibling reordering, so it
        /// must hold the carousel pages before InitContent runs.
        /// </summary>
        public List<RectTransform> SubPages
        {
            get
            {
                if (m_subPages == null)
                {
                    m_subPages = new List<RectTransform>();
                }
                return m_subPages;
            }
        }

        private List<RectTransform> m_subHeaders;
        /// <summary>
        /// Filled by InitContent from SubHeaderContent's children; its Count divides the strip
        /// width into one subheader slot.
        /// </summary>
        public List<RectTransform> SubHeaders
        {
            get
            {
                if (m_subHeaders == null)
                {
                    m_subHeaders = new List<RectTransform>();
                }
                return m_subHeaders;
            }
        }

        private Transform m_contentTransform;

        public Transform Content
        {
            get
            {
                if (m_contentTransform == null)
                {
                    m_contentTransform = transform.Find(CONTENT_PATH);
                }

                return m_contentTransform;
            }
        }

        private Transform m_subHeaderContentTransform;

        private Transform SubHeaderContent
        {
            get
            {
                if (m_subHeaderContentTransform == null)
                {
                    m_subHeaderContentTransform = transform.Find(SUBHEADER_CONTENT_PATH);
                }

                return m_subHeaderContentTransform;
            }
        }

        /// <summary>
        /// Resting positions captured by InitContent; every paging tween is measured from them and
        /// the completion callbacks snap back to them.
        /// </summary>
        private Vector3 m_storedContentPos;
        private Vector3 m_storedSubHeaderPos;
        private float m_tweenDuration = .5f;
        private const string ASSETS_KEY = "ParentsHome";
        /// <summary>
        /// Cleared by a chevron tap and set again only by a subheader completion callback, so taps
        /// during the half-second tween are ignored.
        /// </summary>
        private bool m_allowPageChange = true;
        private const string CONTENT_PATH = "Content/UIPanel/CenterPanel/Content";
        private const string SUBHEADER_CONTENT_PATH = "Content/UIPanel/SubHeader/GroupedPageButton/ContentMask/Content";
        private const string TITLE_PATH = "Content/UIPanel/Header/Title";
        private const string TITLE_ALL_USER_PATH = "Content/UIPanel/Header/Title_AllUsers";
        private string m_currentPageBackAnalyticsComponent = string.Empty;
        private Dictionary<string, System.Action> m_childActions;

        private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();
        private ViewAnalyticsEvent m_generalPage;
        private ViewAnalyticsEvent m_audioPage;
        private ViewAnalyticsEvent m_permissionsPage;
        private bool m_hasSentGeneral = false;
        private bool m_hasSentAudio = false;
        private bool m_hasSentPermissions = false;

        /// <summary>
        /// The view events embed SelectedIsParentAsString as read here, so a later change of
        /// selected user is not reflected in them. SetupPointerEventHandler reads m_childActions,
        /// so the map must exist before any call to it.
        /// </summary>
        protected override void Awake()
        {
            m_generalPage = new ViewAnalyticsEvent("native member::native parents::native settings::native general main - " + UserDataManager.instance.SelectedIsParentAsString, "native member::native parents", "native member::native parents::native settings::native general main - " + UserDataManager.instance.SelectedIsParentAsString, false);
            m_audioPage = new ViewAnalyticsEvent("native member::native parents::native settings::native audio main - " + UserDataManager.instance.SelectedIsParentAsString, "native member::native parents", "native member::native parents::native settings::native audio main - " + UserDataManager.instance.SelectedIsParentAsString, false);
            m_permissionsPage = new ViewAnalyticsEvent("native member::native parents::native settings::native permissions main - " + UserDataManager.instance.SelectedIsParentAsString, "native member::native parents", "native member::native parents::native settings::native permissions main - " + UserDataManager.instance.SelectedIsParentAsString, false);
            m_childActions = new Dictionary<string, System.Action>()
            {
                { "BackButton", OnBackPressedButton},
                { "LeftChevron", OnLeftChevron},
                { "RightChevron", OnRightChevron}
            };

            base.Awake();
        }

        protected override void Start()
        {

            // InitContent yields before doing any work, so the general view event below is logged
            // before the carousel is positioned.
            base.StartCoroutine(InitContent());
            base.Start();
            HandlePageAnalytics(true);
        }

        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            if (m_childActions.TryGetValue(child.name, out var action))
            {
                pointerEventHandler.OnTapAction += action;
            }
        }

        private void PreloadAudioButtons()
        {

            if (m_audioAssets == null)
            {
                Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
                return;
            }
        }

        public IEnumerator InitContent()
        {
            // Deferred to the end of the frame; the rect widths read below come from the layout at
            // that point.
            yield return new WaitForEndOfFrame();
            m_currentPageBackAnalyticsComponent = "general main - " + UserDataManager.instance.SelectedIsParentAsString;

            foreach (var p in SubPages)
            {
                p.gameObject.SetActive(true);
            }

            float contentWidth = SubPages[0].rect.width;

            RectTransform contentRect = Content.GetComponent<RectTransform>();
            // The first page's width is used for every page. Example: with a width of 1000 and a
            // starting x of 0, the resting x becomes -1000. The subheader strip is not shifted.
            contentRect.localPosition = contentRect.localPosition + Vector3.left * contentWidth;

            m_storedContentPos = Content.GetComponent<RectTransform>().localPosition;
            m_storedSubHeaderPos = SubHeaderContent.GetComponent<RectTransform>().localPosition;

            // Captures subheaders in their current order; later rotations reorder the transforms,
            // not this list, which is only used for its Count.
            for (int i = 0; i < SubHeaderContent.childCount; i++)
            {
                SubHeaders.Add(SubHeaderContent.GetChild(i).GetComponent<RectTransform>());
            }

            // All-users accounts in the US and JP markets swap the header title for the all-users
            // variant; each path is checked for null first, so a missing title object is skipped.
            if (UserDataManager.instance.IsAllUsersAccount())
            {
                if (AppData.Market == MarketInfo.US || AppData.Market == MarketInfo.JP)
                {
                    if (transform.Find(TITLE_PATH) != null)
                    {
                        transform.Find(TITLE_PATH).gameObject.SetActive(false);
                    }
                    if (transform.Find(TITLE_ALL_USER_PATH) != null)
                    {
                        transform.Find(TITLE_ALL_USER_PATH).gameObject.SetActive(true);
                    }
                }
            }
            CYDAVIK.UI.V1.LoadingIndicatorHandler.instance.ShowProgressIndicator(false, ParentSettingsRootPage.SCENE_NAME);
        }


        protected override void OnEnable()
        {
            // Listening only between OnEnable and OnDisable means only an enabled page handles the
            // back event.
            Transmitter.instance.AddListener<NativeBackButtonPressedSC>(HandleSC);
            UserDataManager.instance.MasterUserData.GetAllUserSettings(null, null);
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            Transmitter.instance.RemoveListener<NativeBackButtonPressedSC>(HandleSC);
            base.OnDisable();
        }

        private void ResetCenter()
        {
            Content.GetComponent<RectTransform>().localPosition = m_storedContentPos;
        }

        private void ResetSubheaderCenter()
        {

            SubHeaderContent.GetComponent<RectTransform>().localPosition = m_storedSubHeaderPos;
        }

        /// <summary>
        /// Both strips move right over m_tweenDuration, the content by one page and the subheaders
        /// by one slot. Example: a stored subheader x of 0, a strip width of 900 and three
        /// subheaders give a target x of 300.
        /// </summary>
        private void OnPageLeft()
        {

            float width = SubPages[0].rect.width;
            Content.GetComponent<RectTransform>().DOLocalMoveX(m_storedContentPos.x + width, m_tweenDuration).OnComplete(OnFinishedPageLeft);

            width = SubHeaderContent.GetComponent<RectTransform>().rect.width / SubHeaders.Count;
            SubHeaderContent.GetComponent<RectTransform>().DOLocalMoveX(m_storedSubHeaderPos.x + width, m_tweenDuration).OnComplete(OnSubheaderFinishedPageLeft);

        }

        private void OnPageRight()
        {

            float width = SubPages[0].rect.width;
            Content.GetComponent<RectTransform>().DOLocalMoveX(m_storedContentPos.x - width, m_tweenDuration).OnComplete(OnFinishedPageRight);

            width = SubHeaderContent.GetComponent<RectTransform>().rect.width / SubHeaders.Count;
            SubHeaderContent.GetComponent<RectTransform>().DOLocalMoveX(m_storedSubHeaderPos.x - width, m_tweenDuration).OnComplete(OnSubheaderFinishedPageRight);

        }

        /// <summary>
        /// Snaps back and moves the first page to the end, so the page that slid in sits at the
        /// centre position again. Example: pages A, B, C with index 1 centred become B, C, A,
        /// leaving C at index 1. Assumes Content has exactly SubPages.Count children.
        /// </summary>
        private void OnFinishedPageRight()
        {
            ResetCenter();
            Content.GetChild(0).SetSiblingIndex(SubPages.Count - 1);

        }

        /// <summary>
        /// This callback, not the content one, re-enables paging and logs the view, because the
        /// subheader's centre child names the page now shown.
        /// </summary>
        private void OnSubheaderFinishedPageRight()
        {

            ResetSubheaderCenter();
            SubHeaderContent.GetChild(0).SetSiblingIndex(SubHeaders.Count - 1);
            HandlePageAnalytics();
            m_allowPageChange = true;
        }

        private void OnFinishedPageLeft()
        {
            ResetCenter();
            // Mirror of the right case: the last page moves to the front, so A, B, C become C, A,
            // B.
            Content.GetChild(SubPages.Count - 1).SetSiblingIndex(0);

        }

        private void OnSubheaderFinishedPageLeft()
        {

            ResetSubheaderCenter();
            SubHeaderContent.GetChild(SubHeaders.Count - 1).SetSiblingIndex(0);
            HandlePageAnalytics();
            m_allowPageChange = true;
        }

        /// <summary>
        /// With initGeneral the general page is logged unconditionally and the method returns;
        /// otherwise the subheader at sibling index 1, the centre slot after rotation, selects the
        /// event.
        /// </summary>
        private void HandlePageAnalytics(bool initGeneral = false)
        {
            if (initGeneral)
            {
                AnalyticsReceiver.instance.LogEvent(m_generalPage);
                m_hasSentGeneral = true;
                m_currentPageBackAnalyticsComponent = "general main - " + UserDataManager.instance.SelectedIsParentAsString;
                return;
            }

            // Needs at least three subheaders and the general event already sent; a centre child
            // with any other name leaves the flags and the breadcrumb name unchanged.
            if (SubHeaderContent.childCount >= 3 && SubHeaderContent.GetChild(1) != null && m_hasSentGeneral)
            {
                switch (SubHeaderContent.GetChild(1).gameObject.name)
                {
                    case "Permissions_SubTitle":
                        if (!m_hasSentPermissions)
                        {
                            AnalyticsReceiver.instance.LogEvent(m_permissionsPage);
                            m_hasSentPermissions = true;
                        }
                        m_currentPageBackAnalyticsComponent = "permissions main - " + UserDataManager.instance.SelectedIsParentAsString;
                        break;
                    case "Audio_SubTitle":
                        if (!m_hasSentAudio)
                        {
                            AnalyticsReceiver.instance.LogEvent(m_audioPage);
                            m_hasSentAudio = true;
                        }
                        m_currentPageBackAnalyticsComponent = "audio main - " + UserDataManager.instance.SelectedIsParentAsString;
                        break;
                    default:

                        break;
                }
            }

        }

        /// <summary>
        /// The map for ASSETS_KEY replaces m_audioAssets only when a payload arrives; otherwise the
        /// previous map, initially empty, is kept.
        /// </summary>
        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {

            if (data.m_payload != null)
            {
                var assetList = data.m_payload;
                m_audioAssets = assetList.m_assets[ParentSettingsRootPage.ASSETS_KEY];
            }
            else
            {
                Debug.LogError("Could not download assets list from GetAssets, using key: " + ParentSettingsRootPage.ASSETS_KEY);
            }

            PreloadAudioButtons();
        }


        private void OnBackPressedButton() { OnBackPressed(true); }
        /// <summary>
        /// The back button calls this with sendEvent true, broadcasting NativeBackButtonPressedSC.
        /// This page's HandleSC then calls it with sendEvent false and sendAnalytic true, so the
        /// breadcrumb click is logged once and the event is not re-broadcast.
        /// </summary>
        private void OnBackPressed(bool sendEvent = true, bool sendAnalytic = false)
        {
            if (sendAnalytic)
            {
                string analyticString = "native parents:native breadcrumb interaction:native " + m_currentPageBackAnalyticsComponent + ":native back";
                AnalyticsReceiver.instance.LogClickEvent(analyticString);
            }

            if (sendEvent)
            {
                Transmitter.instance.Send(new NativeBackButtonPressedSC());
            }
        }

        private void OnRightChevron()
        {

            if (m_allowPageChange)
            {
                m_allowPageChange = false;
                OnPageRight();
            }

        }

        private void OnLeftChevron()
        {

            if (m_allowPageChange)
            {
                m_allowPageChange = false;
                OnPageLeft();
            }
        }

        public void HandleSC(NativeBackButtonPressedSC command)
        {
            // Hidden instances log nothing.
            if (IsShowing)
            {
                OnBackPressed(false, true);
            }
        }
    }
}

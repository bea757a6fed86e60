/*
 * Drives the billing screen, a horizontal carousel of sub pages (credit card and PayPal, added by
 * the loader) with a matching sub header strip, moved by chevron taps. After the first frame,
 * InitContent shifts the content one page width left and stores the resting positions of both
 * strips. It then jumps to the PayPal page when the user's current payment type is paypal. Each
 * page change reorders the children of both strips and tweens them, blocking further changes until
 * the sub header tween completes. The page also logs view and back-click analytics and answers the
 * native back button command.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.UI.V1;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.ParentDashboard.V1 {
    public class ParentMyAccountBillingPage : GroupedPage {
        #region Constants
        private const string CONTENT_CAM_PATH = "ContentCamera";
        #endregion

        #region Private Structure and Data
        private Camera m_contentCamera;

        /// <summary>
        /// The order of this list is never changed; the reordering acts on Content's children
        /// instead. So SubPages[0] serves only as the width of one page.
        /// </summary>
        private List<RectTransform> m_subPages;
        /// <summary>
        /// Filled from SubHeaderContent's children in InitContent. Only its Count is read, to split
        /// the header width into per-label steps.
        /// </summary>
        private List<RectTransform> m_subHeaders;

        private Transform m_contentTransform;
        private Transform m_subHeaderContentTransform;

        /// <summary>
        /// Resting positions captured in InitContent after the one-page left shift. Left-page
        /// tweens snap back to these on completion.
        /// </summary>
        private Vector3 m_storedContentPos = Vector3.zero;
        private Vector3 m_storedSubHeaderPos = Vector3.zero;

        private const string ASSETS_KEY = "ParentsHome";
        #endregion

        #region Image Paths
        private const string CONTENT_PATH = "Content/UIPanel/CenterPanel/Content";
        private const string SUBHEADER_CONTENT_PATH = "Content/UIPanel/SubHeader/GroupedPageButton/ContentMask/Content";

        private const string RIGHT_CHEVRON_CONTENT_PATH = "Content/UIPanel/SubHeader/GroupedPageButton/RightChevron";
        private Transform m_rightChevron;
        private const string LEFT_CHEVRON_CONTENT_PATH = "Content/UIPanel/SubHeader/GroupedPageButton/LeftChevron";
        private Transform m_leftChevron;
        private const string TITLE_PATH = "Content/UIPanel/Header/Title";

        private Dictionary<string, System.Action> m_childActions;
        /// <summary>
        /// The middle segment of the back click analytics string, set to either credit card or
        /// paypal.
        /// </summary>
        private string m_currentPageBackAnalyticsComponent = string.Empty;
        /// <summary>
        /// Cleared by a chevron tap and set again when the sub header tween completes, so taps
        /// during the 0.5 second slide are ignored.
        /// </summary>
        private bool m_allowPageChange = true;
        private ViewAnalyticsEvent m_creditCardPage;
        private ViewAnalyticsEvent m_paypalPage;

        private bool m_hasSentCreditcard;
        /// <summary>
        /// Limits the PayPal view event to one log per page instance.
        /// </summary>
        private bool m_hasSentPaypal;
        #endregion

        #region Public Properties
        /// <summary>
        /// Found lazily under this page and cached. The loader hands it to each sub page.
        /// </summary>
        public Camera ContentCamera {
            get {
                if (null == m_contentCamera) {
                    m_contentCamera = transform.Find(CONTENT_CAM_PATH).GetComponent<Camera>();
                }
                return m_contentCamera;
            }
        }

        public Transform Content {
            get {
                if (null == m_contentTransform) {
                    m_contentTransform = transform.Find(CONTENT_PATH);
                }
                return m_contentTransform;
            }
        }

        private Transform SubHeaderContent {
            get {
                if (null == m_subHeaderContentTransform) {
                    m_subHeaderContentTransform = transform.Find(SUBHEADER_CONTENT_PATH);
                }
                return m_subHeaderContentTransform;
            }
        }

        /// <summary>
        /// Created on first access, so callers never get null.
        /// </summary>
        public List<RectTransform> SubPages {
            get {
                if (null == m_subPages) {
                    m_subPages = new List<RectTransform>();
                }
                return m_subPages;
            }
        }

        public List<RectTransform> SubHeaders {
            get {
                if (null == m_subHeaders) {
                    m_subHeaders = new List<RectTransform>();
                }
                return m_subHeaders;
            }
        }
        #endregion

        #region Animation Data
        private const float TWEEN_DURATION = 0.5f;
        #endregion

        #region Dictionaries
        private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();
        #endregion

        #region MonoBehaviour Methods
        /// <summary>
        /// The tap map is built before base.Awake runs, so it already exists for any
        /// SetupPointerEventHandler call made during base setup.
        /// </summary>
        protected override void Awake() {
            m_creditCardPage = new ViewAnalyticsEvent("native member::native parents::native my account::native credit card", "native member::native parents", "native member::native parents::native my account::native credit card", false, null, null);
            m_paypalPage = new ViewAnalyticsEvent("native member::native parents::native my account::native paypal", "native member::native parents", "native member::native parents::native my account::native paypal", false, null, null);

            m_childActions = new Dictionary<string, System.Action>() {
                { "BackButton", OnBackPressedButton },
                { "LeftChevron", OnLeftChevron },
                { "RightChevron", OnRightChevron },
                {"CustomerSupport", OnCustomerSupportButton },
            };

            base.Awake();
        }

        protected override void Start() {
            // InitContent waits for the end of the frame. So the credit card view logged below
            // comes before any switch to the PayPal page.
            StartCoroutine(InitContent());

            base.Start();

            HandlePageAnalytics(true);
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Taps on a child whose name is a key of m_childActions, such as BackButton or
        /// RightChevron, are routed to that handler; other children get none here. Every call also
        /// hides the loading indicator the loader showed.
        /// </summary>
        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler) {
            Debug.Log("SetupPointerEventHandler " + child.name);

            System.Action action;
            if (m_childActions.TryGetValue(child.name, out action))
            {
                pointerEventHandler.OnTapAction += action;
            }
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false, "ParentMyAccountBilling");
            
        }
        #endregion

        #region Private Methods
        private void PreloadAudioButtons() {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            if (null == m_audioAssets) {
                Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
                return;
            }

        }

        #endregion

        #region Init Content
        public IEnumerator InitContent() {
            // Waiting for the end of the frame lets layout size the sub pages, so the rect.width
            // read below is the laid-out size.
            yield return new WaitForEndOfFrame();

            foreach (RectTransform subPage in SubPages) {
                subPage.gameObject.SetActive(true);
            }

            // Needs at least one entry in SubPages, and its width is one carousel step. Example:
            // with a 1000-wide page, Content moves from x 0 to x -1000, which becomes
            // m_storedContentPos.
            float contentWidth = SubPages[0].rect.width;
            RectTransform centerRT = Content.GetComponent<RectTransform>();

            centerRT.localPosition = (centerRT.localPosition) + (Vector3.left * contentWidth);

            m_storedContentPos = Content.GetComponent<RectTransform>().localPosition;
            m_storedSubHeaderPos = SubHeaderContent.GetComponent<RectTransform>().localPosition;


            // Each run appends every current child. The resulting count splits the header width
            // into steps.
            for (int i = 0; i < SubHeaderContent.childCount; i++) {
                SubHeaders.Add(SubHeaderContent.GetChild(i).GetComponent<RectTransform>());
            }

            
            // Each link of the chain is null checked. A missing link, or any payment type other
            // than paypal, leaves the credit card page showing.
            if( 
                UserDataManager.instance.MasterUserData.GetBillingInfoData!=null 
                && UserDataManager.instance.MasterUserData.GetBillingInfoData.billingInfo!=null 
                && UserDataManager.instance.MasterUserData.GetBillingInfoData.billingInfo.currentPaymentType=="paypal"
            ){
                m_currentPageBackAnalyticsComponent="paypal";
                SetToPayPalPage();
            }else{
                m_currentPageBackAnalyticsComponent= "credit card";
            }
        }
        #endregion

        #region Enable/Disable
        protected override void OnEnable()
        {
            // The listener exists only while the page is enabled, and HandleSC additionally
            // requires IsShowing.
            Transmitter.instance.AddListener<NativeBackButtonPressedSC>(HandleSC);
            
            // we believe this sanity check, called fairly infrequently, will guarantee the users master user data
            // reflects the subscription status & receein status at the time it is requested so it can warn
            // potential billing page users pre-emptively
            UserDataManager.instance.MasterUserData.GetAllUserSettings(null, null, false);

            base.OnEnable();
        }

        protected override void OnDisable()
        {
            Transmitter.instance.RemoveListener<NativeBackButtonPressedSC>(HandleSC);
            
            base.OnDisable();
        }
        #endregion

        #region Tween Reset
        private void ResetCenter() {
            Content.GetComponent<RectTransform>().localPosition = m_storedContentPos;
        }

        private void ResetSubheaderCenter() {
            SubHeaderContent.GetComponent<RectTransform>().localPosition = m_storedSubHeaderPos;
        }
        #endregion

        #region Page Functions
        /// <summary>
        /// Performs the same reorder as OnPageRight but with zero duration, so the PayPal page
        /// appears at once. The sub header completion callback still logs the PayPal view and
        /// re-enables page changes.
        /// </summary>
        private void SetToPayPalPage() {
            float contentWidth = SubPages[0].rect.width;

            Content.GetChild(0).SetSiblingIndex(SubPages.Count - 1);
            Content.GetComponent<RectTransform>().DOLocalMove(m_storedContentPos - (Vector3.left * contentWidth), 0f, true).From();

            SubHeaderContent.GetChild(0).SetSiblingIndex(SubHeaders.Count - 1);
            // The header step is the strip's width divided by its label count. For example, 600
            // wide with 2 labels gives 300.
            contentWidth = SubHeaderContent.GetComponent<RectTransform>().rect.width / SubHeaders.Count;

            SubHeaderContent.GetComponent<RectTransform>().DOLocalMove(m_storedSubHeaderPos - (Vector3.left * contentWidth), 0f, true).From().OnComplete(OnSubheaderFinishedPageRight);
        }

        /// <summary>
        /// Slides both strips right by one step over 0.5 seconds. On completion they snap back to
        /// rest, and the last child moves to the front, shifting every page one slot right to match
        /// the slide so the view does not jump.
        /// </summary>
        private void OnPageLeft() {

            float contentWidth = SubPages[0].rect.width;
            Content.GetComponent<RectTransform>().DOLocalMoveX(m_storedContentPos.x + contentWidth, TWEEN_DURATION, true).OnComplete(OnFinishedPageLeft);

            contentWidth = SubHeaderContent.GetComponent<RectTransform>().rect.width / SubHeaders.Count;
            SubHeaderContent.GetComponent<RectTransform>().DOLocalMoveX(m_storedSubHeaderPos.x + contentWidth, TWEEN_DURATION, true).OnComplete(OnSubheaderFinishedPageLeft);
        }

        private void OnPageRight() {

            float contentWidth = SubPages[0].rect.width;

            // Moving the first child to the end shifts every other page one slot left. The From
            // tween below starts one step right of rest to offset that shift and then slides back.
            Content.GetChild(0).SetSiblingIndex(SubPages.Count - 1);
            // Vector3.left is (-1,0,0), so the start is m_storedContentPos.x + width. Example:
            // with a rest x of -1000 and width 1000, the strip slides from 0 back to -1000.
            Content.GetComponent<RectTransform>().DOLocalMove(m_storedContentPos - (Vector3.left * contentWidth), TWEEN_DURATION, true).From();

            SubHeaderContent.GetChild(0).SetSiblingIndex(SubHeaders.Count - 1);
            contentWidth = SubHeaderContent.GetComponent<RectTransform>().rect.width / SubHeaders.Count;
            // Only the sub header tween has a completion callback, so it alone ends the page
            // change lock.
            SubHeaderContent.GetComponent<RectTransform>().DOLocalMove(m_storedSubHeaderPos - (Vector3.left * contentWidth), TWEEN_DURATION, true).From().OnComplete(OnSubheaderFinishedPageRight);
        }

        private void OnFinishedPageRight() {

        }

        /// <summary>
        /// Completes a page change: logs the PayPal view once and re-opens the chevrons.
        /// </summary>
        private void OnSubheaderFinishedPageRight() {
            HandlePageAnalytics(false);
            m_allowPageChange = true;
        }

        private void OnFinishedPageLeft() {
            // Undoes the slide, then the child reorder below keeps the page that slid into view at
            // the resting position.
            ResetCenter();
            Content.GetChild(SubPages.Count - 1).SetSiblingIndex(0);
        }

        private void OnSubheaderFinishedPageLeft() {
            ResetSubheaderCenter();
            SubHeaderContent.GetChild(SubHeaders.Count - 1).SetSiblingIndex(0);

            HandlePageAnalytics(false);
            m_allowPageChange = true;
        }
        #endregion

        #region Analytics
        /// <summary>
        /// With true, logs the credit card view on every call and marks credit card as the back
        /// component. With false, logs the PayPal view only once per instance and marks paypal.
        /// </summary>
        private void HandlePageAnalytics(bool initCreditCard = false) {
            if (initCreditCard) {
                AnalyticsReceiver.instance.LogEvent(m_creditCardPage);
                m_hasSentCreditcard = true;
                m_currentPageBackAnalyticsComponent = "credit card";
            } else {
                if (!m_hasSentPaypal) {
                    AnalyticsReceiver.instance.LogEvent(m_paypalPage);
                    m_hasSentPaypal = true;
                }
                m_currentPageBackAnalyticsComponent = "paypal";
            }
        }
        #endregion

        #region Events
        #region Receieved Data
        /// <summary>
        /// Stores the ParentsHome entry of the assets payload. PreloadAudioButtons then hides the
        /// indicator whether or not a payload arrived.
        /// </summary>
        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data) {
            if (null != data.m_payload) {
                GetAssetsPayload asset_payload = data.m_payload;

                m_audioAssets = asset_payload.m_assets[ASSETS_KEY];
            } else {
                Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
            }

            PreloadAudioButtons();
        }
        #endregion
        #region Button Pressed
        private void OnBackPressedButton()  {
            OnBackPressed();
        }

        /// <summary>
        /// The defaults, used by the back button, only send NativeBackButtonPressedSC. HandleSC
        /// receives that command and calls back here with false, true, so the click is logged
        /// without resending the command. Example string: native parents:native breadcrumb
        /// interaction:native credit card:native back.
        /// </summary>
        private void OnBackPressed(bool sendEvent = true, bool sendAnalytic=false) {
            if (sendAnalytic) {
                var analyticsComponent_str = "native parents" + ":" + "native breadcrumb interaction" + ":" + "native "+m_currentPageBackAnalyticsComponent + ":" + "native back";
                AnalyticsReceiver.instance.LogClickEvent(analyticsComponent_str, null, null, false, null);
            }

            if (sendEvent) {
                Transmitter.instance.Send(new NativeBackButtonPressedSC());
            }
        }


        private void OnRightChevron() {
            // The lock is taken before the tween starts and released in the sub header completion
            // callback.
            if (m_allowPageChange) {
                m_allowPageChange = false;
                OnPageRight();
            }
        }

        private void OnLeftChevron() {
            if (m_allowPageChange) {
                m_allowPageChange = false;
                OnPageLeft();
            }
        }

        private void OnCustomerSupportButton() {
            Transmitter.instance.Send(new NavigationEventRequestedSC("ParentCustomerSupport"));
        }
        #endregion
        #region SC Methods
        public void HandleSC(NativeBackButtonPressedSC command) {
            // Ignored while the page is not showing, so a hidden but enabled page logs nothing.
            if (IsShowing) {
                OnBackPressed(false, true);
            }
        }
        #endregion
        #endregion
    }
}

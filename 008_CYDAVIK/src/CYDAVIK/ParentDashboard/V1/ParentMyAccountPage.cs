/*
 * Runs the parent "my account" menu page. Start maps child object names to tap handlers, sets the
 * content height, shows or hides the cancellation-policy button from subscription info, and
 * requests parent homepage data to fill a notification badge. The tap handlers do one of three
 * things: send LoadPageSC or NavigationEventRequestedSC messages through Transmitter, instantiate
 * phone or tablet popup prefabs from BundleStorage, or open webview popups. Listeners registered
 * in Awake log a view event when the page is loaded again, and refresh the cancellation button
 * after a native back press. A payment type of "itunes", compared case-insensitively, sends
 * membership and billing to their own iTunes flows.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Models.Homepage;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Assets.V2;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using CYDAVIK.DalneTia.Models.Parent;
using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using AssetBundleRequest = CYDAVIK.Assets.V2.AssetBundleRequest;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentMyAccountPage : GroupedPage
    {
        /// <summary>
        /// Picks this page's entry out of the GetAssets payload's asset dictionary.
        /// </summary>
        private const string ASSETS_KEY = "ParentsHome";

        /// <summary>
        /// Badge root: shown only when homepage data reports a positive notification count, and
        /// hidden on an empty response or on an error.
        /// </summary>
        [SerializeField] private GameObject m_notificationButton;
        
        private ContentWindowResize m_contentResize;
        /// <summary>
        /// Keys are child GameObject names and must match the hierarchy exactly, because
        /// SetupPointerEventHandler looks children up by name.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, System.Action> m_childActions;
        /// <summary>
        /// Starts empty so it is non-null before any GetAssets response arrives; OnReceivedData
        /// replaces it with the payload's entry.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> m_audioAssets = new System.Collections.Generic.Dictionary<string, string>();
        private Transform m_cancellationButton;

        private const string LCHO_ACCOUNT_TYPE = "ACCOUNT_TYPE_LIBRARY_HOME_CHECKOUT";

        /// <summary>
        /// Prefix joined with the Phone or Tablet suffix to form the bundle prefab name, for
        /// example "MyAccount_Billing_Itunes_Phone".
        /// </summary>
        private const string ITUNES_POPUP_PREFAB_NAME_PREFIX = "MyAccount_Billing_Itunes_";
        private const string ITUNES_POPUP_PREFAB_NAME_SUFFIX_PHONE = "Phone";
        private const string ITUNES_POPUP_PREFAB_NAME_SUFFIX_TABLET = "Tablet";

        /// <summary>
        /// Joined the same way, for example "MyAccountCancellationPolicy_Tablet" on any device that
        /// is not a phone.
        /// </summary>
        private const string CANCELLATION_POPUP_PREFAB_NAME_PREFIX = "MyAccountCancellationPolicy_";
        private const string CANCELLATION_POPUP_PREFAB_NAME_SUFFIX_PHONE = "Phone";
        private const string CANCELLATION_POPUP_PREFAB_NAME_SUFFIX_TABLET = "Tablet";

        /// <summary>
        /// These paths are relative to this page's transform. If a renamed hierarchy makes Find
        /// return null, Start skips the resize or cancellation setup.
        /// </summary>
        private const string CONTENT_RESIZE_PATH = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/GroupedPageButton";
        private const string CANCELLATION_PATH = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/GroupedPageButton/CancellationPolicy";
        private const string NOTIFICATION_NUMBER_PATH = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/GroupedPageButton/Billing/NotificationIcon/Image/number";
        private TextMeshProUGUI m_notificationNumberText;

        /// <summary>
        /// Stores this page's audio asset map from the GetAssets response. On a null payload it
        /// logs an error and keeps the previous map.
        /// </summary>
        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            if (data.m_payload != null)
            {
                GetAssetsPayload payload = data.m_payload;
                m_audioAssets = payload.m_assets[ASSETS_KEY];
            }
            else
            {
                Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
            }

            // Runs in both branches, so the progress indicator is hidden even when the asset list
            // failed to download.
            PreloadAudioButtons();
        }

        protected override void Awake() 
        {
            // Registered in Awake and removed only in OnDestroy, so these handlers stay subscribed
            // for the whole life of the object, including while it is disabled.
            Transmitter.instance.AddListener<LoadPageSC>(HandleSC);
            Transmitter.instance.AddListener<NativeBackButtonPressedSC>(HandleSC);
            
            // Logs the main-page view once on creation; HandleSC(LoadPageSC) logs the same event
            // on later loads of "ParentMyAccount".
            ViewAnalyticsEvent myAccountMainPageEvent = new ViewAnalyticsEvent("native member::native parents::native my account::native my account main", "native member::native parents", "native member::native parents::native my account::native my account main");
            AnalyticsReceiver.instance.LogEvent(myAccountMainPageEvent);
            base.Awake();
        }

        protected override void OnDestroy()
        {
            Transmitter.instance.RemoveListener<LoadPageSC>(HandleSC);
            Transmitter.instance.RemoveListener<NativeBackButtonPressedSC>(HandleSC);
            base.OnDestroy();
        }

        protected override void Start() 
        {
            base.Start();
            
            // Built after base.Start() and read by SetupPointerEventHandler; a child whose name is
            // missing here gets no tap action.
            m_childActions = new System.Collections.Generic.Dictionary<string, System.Action>
            {
                { "BackButton", OnBackButtonPressed },
                { "LanguageToggle", ToggleLanguage },
                { "CustomerSupport", OnCustomerSupportPressed },
                { "TermsAndConditions", OnTermsAndConditionsPressed },
                { "PrivacyPolicy", OnPrivacyPolicyPressed },
                { "Membership", OnMembershipPressed },
                { "Billing", OnBillingPressed },
                { "CancellationPolicy", OnCancellationPolicyPressed }
            };

            // Recalculates the grid content height once at start; this is skipped silently if the
            // path or the component is missing.
            var resizeTransform = transform.Find(CONTENT_RESIZE_PATH);
            if (resizeTransform != null)
            {
                m_contentResize = resizeTransform.GetComponent<ContentWindowResize>();
                if (m_contentResize != null)
                {
                    m_contentResize.CalculateHeight();
                }
            }

            m_cancellationButton = transform.Find(CANCELLATION_PATH);
            if (m_cancellationButton != null)
            {
                // Applies the subscription data already held by MasterUserData right away, then
                // requests it again with the same method as callback, so the button is set twice.
                SetupCancellationButton(UserDataManager.instance.MasterUserData.GetSubscriptionInfoData);
                UserDataManager.instance.MasterUserData.GetSubscriptionInfo(SetupCancellationButton, null);
            }
            
            var notificationTransform = transform.Find(NOTIFICATION_NUMBER_PATH);

            if (notificationTransform != null)
            {
                m_notificationNumberText = notificationTransform.GetComponent<TextMeshProUGUI>();
            }
            
            // Asynchronous: the badge stays as it is until OnBuildParentSuccess or
            // OnBuildParentError runs.
            CYDAVIK.DalneTia.Client.Endpoints.Homepage.BuildParent(OnBuildParentSuccess, OnBuildParentError);
            
            // Hides the indicator by the "ParentMyAccount" key.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false, "ParentMyAccount");
        }

        private void OnBuildParentSuccess(BuildParent payload)
        {
            //if the notification total is not 0, show the notification icon and pass in the total to the asset
            if (payload != null && payload.notifications != null &&
                payload.notifications.myAccount.totalNotifications > 0)
            {
                // Caps the badge text at three characters: a total of 150 shows "99+", and a total
                // of 7 shows "7".
                if (payload.notifications.myAccount.totalNotifications > 99)
                {
                    m_notificationNumberText.text = "99+";
                }
                else
                {
                    m_notificationNumberText.text = payload.notifications.myAccount.totalNotifications.ToString();
                }

                m_notificationButton.SetActive(true);
            }
            else
            {
                m_notificationButton.SetActive(false);
            }
        }

        private void OnBuildParentError(IEndpointError error)
        {
            m_notificationButton.SetActive(false);
        }

        /// <summary>
        /// Shows the button when subscription opt-out is available and not yet taken, when
        /// assessment info exists and meets the same test, or whenever the payment type is
        /// "itunes". Only assessmentInfo is null-checked; subscriptionInfo and its
        /// currentPaymentType are read directly. Example: optOut false and optOutAvilable true
        /// shows it; optOut true with a non-iTunes payment and no assessment hides it.
        /// </summary>
        private void SetupCancellationButton(GetSubscriptionInfo payload)
        {
            if (m_cancellationButton != null)
            {
                if ((!payload.subscriptionInfo.optOut && payload.subscriptionInfo.optOutAvilable) ||
                    (payload.assessmentInfo != null && (!payload.assessmentInfo.optOut && payload.assessmentInfo.optOutAvilable)) || 
                    payload.subscriptionInfo.currentPaymentType.ToLower() == "itunes")
                {
                    m_cancellationButton.gameObject.SetActive(true);
                }
                else
                {
                    m_cancellationButton.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Reads the currently held subscription data at tap time and does not fetch it again.
        /// </summary>
        private void OnMembershipPressed()
        {

            if (UserDataManager.instance.MasterUserData.GetSubscriptionInfoData.subscriptionInfo.currentPaymentType.ToLower() == "itunes")
            {
                Transmitter.instance.Send(new LoadPageSC("ParentItunesMembership"));
            }
            else
            {
                Transmitter.instance.Send(new LoadPageSC("ParentMembership"));
            }

        }

        /// <summary>
        /// iTunes subscribers get a device-specific popup built from a bundle; every other payment
        /// type navigates to the billing page instead.
        /// </summary>
        private void OnBillingPressed()
        {
            string popupPrefabName = null;

            if (UserDataManager.instance.MasterUserData.GetSubscriptionInfoData.subscriptionInfo.currentPaymentType.ToLower() == "itunes")
            {
                if (QualityManager.GetDeviceType() == HandheldType.PHONE)
                {
                    popupPrefabName = ITUNES_POPUP_PREFAB_NAME_PREFIX + ITUNES_POPUP_PREFAB_NAME_SUFFIX_PHONE;
                }
                else
                {
                    popupPrefabName = ITUNES_POPUP_PREFAB_NAME_PREFIX + ITUNES_POPUP_PREFAB_NAME_SUFFIX_TABLET;
                }
                BundleStorage.instance.GetInstantiatedGameObject(popupPrefabName, OnInstantiatedItunesPopup);
            }
            else
            {
                Transmitter.instance.Send(new NavigationEventRequestedSC("ParentDashMyAccountBilling"));    
            }
        }

        /// <summary>
        /// Logs the same message whatever isSuccess is.
        /// </summary>
        private void OnInstantiatedItunesPopup(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            Debug.Log("ITUNES_POPUP_PREFAB_NAME Instantiated");
        }

        /// <summary>
        /// Uses the same phone or tablet prefab choice as billing, but applies to every payment
        /// type.
        /// </summary>
        private void OnCancellationPolicyPressed()
        {
            string popupPrefabName = null;

            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                popupPrefabName = CANCELLATION_POPUP_PREFAB_NAME_PREFIX + CANCELLATION_POPUP_PREFAB_NAME_SUFFIX_PHONE;
            }
            else
            {
                popupPrefabName = CANCELLATION_POPUP_PREFAB_NAME_PREFIX + CANCELLATION_POPUP_PREFAB_NAME_SUFFIX_TABLET;
            }
            BundleStorage.instance.GetInstantiatedGameObject(popupPrefabName, OnInstantiatedCancellationPopup);
        }

        private void OnInstantiatedCancellationPopup(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            Debug.Log("CANCELLATION_POPUP_PREFAB_NAME Instantiated");
        }

        private void OnCustomerSupportPressed()
        {

            Transmitter.instance.Send(new NavigationEventRequestedSC("ParentCustomerSupport"));
        }

        private void OnPrivacyPolicyPressed()
        {
            ParentWebviewPopupLoader.instance.Load(ParentWebviewPopupLoader.ParentWebviewPopups.PRIVACY_POLICY, true);
        }

        private void OnTermsAndConditionsPressed()
        {
            ParentWebviewPopupLoader.instance.Load(ParentWebviewPopupLoader.ParentWebviewPopups.TERMS_AND_CONDITIONS, true);
        }

        /// <summary>
        /// Sends the same message type that this page subscribes to in Awake.
        /// </summary>
        private void OnBackButtonPressed()
        {

            Transmitter.instance.Send(new NativeBackButtonPressedSC());
        }

        /// <summary>
        /// Uses += on the tap event, so a second call for the same child would attach the action
        /// twice.
        /// </summary>
        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            System.Action action;
            if (m_childActions.TryGetValue(child.name, out action))
            {
                pointerEventHandler.OnTapAction += action;
            }
        }

        /// <summary>
        /// Besides logging when the map is null, it only hides the progress indicator; no audio is
        /// loaded here.
        /// </summary>
        private void PreloadAudioButtons()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

            if (m_audioAssets == null)
            {
                Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
                return;
            }
        }

        public void ToggleLanguage()
        {
            TranslationManager.instance.ToggleLanguage_parent_dashboard();
        }

        /// <summary>
        /// Re-logs the main-page view each time a LoadPageSC names "ParentMyAccount".
        /// </summary>
        public void HandleSC(LoadPageSC command)
        {
            if (command.m_page == "ParentMyAccount")
            {
                ViewAnalyticsEvent myAccountMainPageEvent = new ViewAnalyticsEvent("native member::native parents::native my account::native my account main", "native member::native parents", "native member::native parents::native my account::native my account main");
                AnalyticsReceiver.instance.LogEvent(myAccountMainPageEvent);
            }
        }

        /// <summary>
        /// After any native back press, subscription info is fetched again so the cancellation
        /// button reflects changes made on other pages.
        /// </summary>
        public void HandleSC(NativeBackButtonPressedSC command)
        {
            UserDataManager.instance.MasterUserData.GetSubscriptionInfo(SetupCancellationButton, null);
        }
    }
}

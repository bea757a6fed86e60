/*
 * Drives the PayPal billing screen of the parent account area, which has a landing panel, a
 * confirmation panel and an error panel, with only one of them active at a time. Tapping the
 * PayPal button asks the user data model to start a PayPal billing update and, on success, opens a
 * PayPal webview with the returned hash. The outcome arrives as broadcast commands: failure shows
 * the error panel, while success refreshes billing and subscription data, shows the confirmation
 * panel and broadcasts a method-updated command that this same page handles to rewrite its info
 * text. Command listeners are added in OnEnable and removed in OnDisable, so the page reacts only
 * while enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;

//This class is supposed to handle Paypal in My Account Billing
namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentMyAccountBillingPaypalPage : GroupedPage
    {
        /// <summary>
        /// Reused for the payment-type-changed analytics event; each send overwrites the same two
        /// keys, so no stale entries build up.
        /// </summary>
        private Dictionary<string, string> _analyticsKVP = new Dictionary<string, string>();

        /// <summary>
        /// The three mutually exclusive panels that SwitchPanel toggles between.
        /// </summary>
        enum PanelType
        {
            PAYPAL,
            CONFIRMATION,
            ERROR
        }

        #region Private consts

        private const string _PayPal = "PayPalButton";
        private const string TRANSACTION_HISTORY_BUTTON = "TransactionHistoryButton";
        private const string CUSTOM_SUPPORT_BUTTON = "CustomerSupportButton";
        private const string ERROR_OK_BUTTON = "Error_Ok_button";
        private const string SUCCESS_OK_BUTTON = "Confirmation_Ok_button";
        private const string ERROR_TEXT_CONTENT_BUTTON = "Error_Text_Body";

		private const string TRANSACTION_HISTORY_POPUP_PREFAB_NAME_PREFIX = "MyAccount_TransactionHistory_";
		private const string TRANSACTION_HISTORY_POPUP_PREFAB_NAME_SUFFIX_PHONE = "Phone";
		private const string TRANSACTION_HISTORY_POPUP_PREFAB_NAME_SUFFIX_TABLET = "Tablet";

        /// <summary>
        /// Optional: when nothing is found at this path, _info_text_ugui stays null and the
        /// method-updated handler leaves the text alone.
        /// </summary>
        private const string INFO_TEXT_PATH = "MyAccountBilling_PayPal_Landing/Viewport/GroupedPageButton/PayPalText/Container/TextPanel/Text";
        private const string PAYPAL_PAGE_PATH = "MyAccountBilling_PayPal_Landing";
        private const string CONFIRMATION_PATH = "MyAccountBilling_PayPal_Confirmation";
        private const string ERROR_PATH = "MyAccountBilling_PayPal_Error";

        private const string ERROR_CONTENT_TEXT_PATH = "MyAccountBilling_PayPal_Error/UIPanel/ButtonWithParameters/Error_Text_Body";

        private Transform m_paypalPanel;
        private Transform m_confirmationPanel;
        private Transform m_ErrorPanel;
        #endregion

        /// <summary>
        /// Payment type cached from billing info just before the PayPal webview opens, so the
        /// success handler can tell whether the method changed.
        /// </summary>
        private string m_currentPaymentType;

        private TextMeshProUGUI _info_text_ugui;
        /// <summary>
        /// Maps a child object's exact name to its tap handler; SetupPointerEventHandler looks
        /// children up here by name.
        /// </summary>
        private Dictionary<string, System.Action> _childActions;

        private Camera m_contentCamera;

        public override void SetContentCamera(Camera _camera)
        {
            this.m_contentCamera = _camera;
        }

        protected override void Awake()
        {
            base.Awake();

            this._childActions = new Dictionary<string, System.Action>
            {
                {_PayPal, this.OnPayPalButton},
                {ERROR_OK_BUTTON, this.OnErrorOkButtonClicked},
                {SUCCESS_OK_BUTTON, this.OnConfirmationOkButtonClicked},
                {TRANSACTION_HISTORY_BUTTON, this.OnTransactionHistoryClicked},
                {ERROR_TEXT_CONTENT_BUTTON, this.OnBillingErrorMessageContentSectionClicked},
                {CUSTOM_SUPPORT_BUTTON, this.OnCustomerSupportClicked},
            };


            if (this.transform.Find(INFO_TEXT_PATH) != null)
            {
                _info_text_ugui = this.transform.Find(INFO_TEXT_PATH).GetComponent<TextMeshProUGUI>();
            }
            
            this.m_paypalPanel = this.transform.Find(PAYPAL_PAGE_PATH);
            this.m_confirmationPanel = this.transform.Find(CONFIRMATION_PATH);
            this.m_ErrorPanel = this.transform.Find(ERROR_PATH);

            // The page always starts on the landing panel, whatever panel was left active in the
            // prefab.
            SwitchPanel(PanelType.PAYPAL);
        }

        /// <summary>
        /// Handles taps on the error message body: it hit-tests the pointer against the TextMeshPro
        /// links in the error text and routes a link with ID CUSTOMER_SUPPORT to customer support,
        /// while other link IDs and taps outside links do nothing.
        /// </summary>
        public void OnBillingErrorMessageContentSectionClicked()
        {
            // Falls back to a child camera named ContentCamera when no camera is known, because
            // the link hit test needs the camera that renders the text.
            if (this.m_contentCameraObject == null && this.transform.Find("ContentCamera") != null)
            {
                this.m_contentCamera = this.transform.Find("ContentCamera").GetComponent<Camera>();
            }

            if (this.m_contentCamera != null)
            {
                Transform txBody = this.transform.Find(ERROR_CONTENT_TEXT_PATH);
                if (txBody)
                {
                    TextMeshProUGUI tmp_text = txBody.GetComponentInChildren<TextMeshProUGUI>();
                    if (tmp_text != null)
                    {
                        // FindIntersectingLink returns -1 when the pointer is over no link, so
                        // only a real link hit reaches the switch.
                        int linkIndex = TMP_TextUtilities.FindIntersectingLink(tmp_text, Input.mousePosition, this.m_contentCamera);
                        if (linkIndex != -1)
                        { // was a link clicked?
                            TMP_LinkInfo linkInfo = tmp_text.textInfo.linkInfo[linkIndex];

                            switch (linkInfo.GetLinkID())
                            {
                                case "CUSTOMER_SUPPORT":
                                    this.OnCustomerSupportClicked();
                                    break;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Shows the loading indicator, logs a click whose label depends on the current payment
        /// type, then starts the PayPal billing update; the indicator is hidden only in the error
        /// callback here.
        /// </summary>
        private void OnPayPalButton()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true,null);
            // Only the values "credit card" and "paypal" log a click event; any other payment type
            // skips analytics but still starts the update.
            if (UserDataManager.instance.MasterUserData.GetSubscriptionInfoData.subscriptionInfo.currentPaymentType == "credit card")
            {
                AnalyticsReceiver.instance.LogClickEvent("native parents:native my account:native billing main:native paypal:native go to paypal:native credit card user");
            }
            else if (UserDataManager.instance.MasterUserData.GetSubscriptionInfoData.subscriptionInfo.currentPaymentType == "paypal")
            {
                AnalyticsReceiver.instance.LogClickEvent("native parents:native my account:native billing main:native paypal:native go to paypal:native paypal user");
            }
            UserDataManager.instance.MasterUserData.UpdateBillingMethodForPayPal(this.OnUpdateBillingMethodSuccess, this.OnUpdateBillingMethodError, false);

        }

        private void OnUpdateBillingMethodSuccess(UpdateBillingMethod payload)
        {
            // Caches the pre-change payment type before the webview opens, because the later
            // success handler compares it against the refreshed billing info.
            this.m_currentPaymentType = UserDataManager.instance.MasterUserData.GetBillingInfoData.billingInfo.currentPaymentType;
            Debug.Log("OnUpdateBillingMethodSuccess | Payload contents: " + payload.ToString());

            // The hash from the update response is passed to the PayPal webview popup; the loading
            // indicator is left showing.
            ParentWebviewPopupLoader.instance.Load(ParentWebviewPopupLoader.ParentWebviewPopups.PAYPAL, true, payload.hash);
        }

        private void OnUpdateBillingMethodError(IEndpointError error)
        {
            Debug.Log("OnUpdateBillingMethodError | error contents: " + error.ToString());
            // On failure the indicator is hidden and the landing panel stays as it was, so the
            // user can tap again.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false, null);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // All four subscriptions go to overloads of HandleSC, chosen by the command type given
            // to AddListener.
            Transmitter.instance.AddListener<NativeBackButtonPressedSC>(this.HandleSC);
            Transmitter.instance.AddListener<ParentDashboardPaypalSuccessSC>(this.HandleSC);
            Transmitter.instance.AddListener<ParentDashboardPaypalFailedSC>(this.HandleSC);

            Transmitter.instance.AddListener<ParentDashboardSubscriptionMethodUpdatedSC>(this.HandleSC);

            // A page-view event is sent only when the page is already showing as it gets enabled.
            if (this.IsShowing)
            {
                Debug.LogError("LOADING PAGE: ");
                this.SendPageviewAnalytics();
            }
        }

        protected override void OnDisable()
        {
            // Mirrors OnEnable, so a disabled page receives none of these commands.
            Transmitter.instance.RemoveListener<NativeBackButtonPressedSC>(this.HandleSC);
            Transmitter.instance.RemoveListener<ParentDashboardPaypalSuccessSC>(this.HandleSC);
            Transmitter.instance.RemoveListener<ParentDashboardPaypalFailedSC>(this.HandleSC);
            Transmitter.instance.RemoveListener<ParentDashboardSubscriptionMethodUpdatedSC>(this.HandleSC);
            base.OnDisable();
        }

        /// <summary>
        /// Rewrites the landing text to match the billing payment type; every level of the billing
        /// model is null-checked, and any type other than "credit card" or "paypal" leaves the text
        /// unchanged.
        /// </summary>
        public void HandleSC(ParentDashboardSubscriptionMethodUpdatedSC command)
        {
            if (this._info_text_ugui != null && UserDataManager.instance.MasterUserData.GetBillingInfoData != null && UserDataManager.instance.MasterUserData.GetBillingInfoData.billingInfo != null)
            { 
                if (UserDataManager.instance.MasterUserData.GetBillingInfoData.billingInfo.currentPaymentType == "credit card")
                {
                    this._info_text_ugui.text = "Your current payment method is Credit Card.\nTo change your payment method to PayPal, please click the link below to visit the PayPal Website:";
                 
                }
                else if (UserDataManager.instance.MasterUserData.GetBillingInfoData.billingInfo.currentPaymentType == "paypal")
                {
                    this._info_text_ugui.text = "Your current payment method is PayPal.\nTo update your information, please click the button below to visit the PayPal Website:";
                 
                }
            }
        }

        private void OnApplicationPause(bool isPaused)
        {
            if (isPaused)
            {
                 
            }
        }

        void SendPageviewAnalytics()
        {
            // The SelectedIsParentAsString suffix is appended to both the page name and the last
            // argument, so the two always match.
            ViewAnalyticsEvent ev = new ViewAnalyticsEvent("native member::native parents::native my account::native billing - paypal" + UserDataManager.instance.SelectedIsParentAsString,
            "native member::native parents", "native member::native parents::native my account::native billing - paypal" + UserDataManager.instance.SelectedIsParentAsString);

            AnalyticsReceiver.instance.LogEvent(ev);
        }

        /// <summary>
        /// PayPal reported failure: the indicator is shown, a back command is broadcast and the
        /// error panel replaces the landing panel.
        /// </summary>
        public void HandleSC(ParentDashboardPaypalFailedSC command)
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true, null);
            Transmitter.instance.Send(new NativeBackButtonPressedSC());
            this.SwitchPanel(PanelType.ERROR);


        }

        /// <summary>
        /// PayPal reported success: it logs a payment-type change when the cached type was
        /// "credit_card" and the billing model now says "paypal", then refreshes billing info,
        /// which drives the confirmation, and subscription info, which has no callbacks.
        /// </summary>
        public void HandleSC(ParentDashboardPaypalSuccessSC command)
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true, null);
            // For example, a cached "credit_card" and a current "paypal" fill the dictionary with
            // previous_payment_type=credit_card and new_payment_type=paypal before the event is
            // logged; any other pair logs nothing.
            if (this.m_currentPaymentType == "credit_card" && UserDataManager.instance.MasterUserData.GetBillingInfoData.billingInfo.currentPaymentType == "paypal")
            {
                this._analyticsKVP["previous_payment_type"] = "credit_card";
                this._analyticsKVP["new_payment_type"] = "paypal";

                AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@billing:paymentTypeChanged", this._analyticsKVP));
            }

            UserDataManager.instance.MasterUserData.GetBillingInfo(this.OnGetBillingInfoAfterUpdateSubscriptionSuccess, this.OnGetBillingInfoAfterUpdateSubscriptionError,false);
            UserDataManager.instance.MasterUserData.GetSubscriptionInfo(null,null,false);
        }

        /// <summary>
        /// Broadcasts back, shows the confirmation panel, then broadcasts the method-updated
        /// command, which this page's own handler uses to refresh the info text.
        /// </summary>
        private void OnGetBillingInfoAfterUpdateSubscriptionSuccess(GetBillingInfo info)
        {
            Transmitter.instance.Send(new NativeBackButtonPressedSC());
            this.SwitchPanel(PanelType.CONFIRMATION);
            Transmitter.instance.Send(new ParentDashboardSubscriptionMethodUpdatedSC());

        }

        /// <summary>
        /// Logs each response error, then follows the same steps as the success callback, so the
        /// confirmation panel appears even when the billing refresh fails.
        /// </summary>
        private void OnGetBillingInfoAfterUpdateSubscriptionError(IEndpointError error)
        {
            foreach (ResponseError respError in error.ResponseErrors())
            {
                Debug.LogError(respError.errorCode + ": " + respError.errorMessage);
            }

            Transmitter.instance.Send(new NativeBackButtonPressedSC());

            this.SwitchPanel(PanelType.CONFIRMATION);

            Transmitter.instance.Send(new ParentDashboardSubscriptionMethodUpdatedSC());
        }



        public void HandleSC(NativeBackButtonPressedSC command)
        {
            if (this.IsShowing)
            {
                // Passes fireEvent false so that handling a back command does not broadcast
                // another back command back to this same handler.
                this.OnBackPressed(false, true);
            }
        }

        private void OnBackPressed(bool fireEvent = true, bool sendAnalytics = false)
        {
            if (fireEvent)
            {
                Transmitter.instance.Send(new NativeBackButtonPressedSC());
            }
        }

        #region Response callbacks
        /// <summary>
        /// All panels that exist are hidden first and the requested one is then activated, which
        /// keeps exactly one panel visible.
        /// </summary>
        private void SwitchPanel(PanelType type)
        {
            if (m_ErrorPanel != null)
                m_ErrorPanel.gameObject.SetActive(false);
            if (m_confirmationPanel != null)
                m_confirmationPanel.gameObject.SetActive(false);
            if (this.m_paypalPanel != null)
                m_paypalPanel.gameObject.SetActive(false);
            switch (type)
            {
                case (PanelType.ERROR):
                    m_ErrorPanel.gameObject.SetActive(true);
                    break;
                case (PanelType.CONFIRMATION):
                    m_confirmationPanel.gameObject.SetActive(true);
                    break;
                case (PanelType.PAYPAL):
                    m_paypalPanel.gameObject.SetActive(true);
                    break;
            }
        }

        private void OnErrorOkButtonClicked()
        {
            this.SwitchPanel(PanelType.PAYPAL);
        }
        private void OnConfirmationOkButtonClicked()
        {
            this.SwitchPanel(PanelType.PAYPAL);
        }



        #endregion

        /// <summary>
        /// Searches this object and all of its descendants, inactive ones included, and returns T
        /// from the first object whose name matches exactly, even when that object has no T; with
        /// no match it logs a warning and returns default(T).
        /// </summary>
        public T GetComponentByName<T>(string p_objectName)
        {
            Transform[] childrenTransforms = this.GetComponentsInChildren<Transform>(true);

            foreach (Transform childTransform in childrenTransforms)
            {
                if (childTransform.name == p_objectName)
                {
                    return childTransform.GetComponent<T>();
                }
            }

            Debug.LogWarning("No object name " + p_objectName + " was found in " + this.transform.name);
            return default(T);
        }

        /// <summary>
        /// Subscribes the mapped action to a child's tap event when the child's name is a key in
        /// _childActions; children with other names get no action, and += means a repeated call for
        /// the same child would add the action twice.
        /// </summary>
        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            System.Action action;
            if (this._childActions.TryGetValue(child.name, out action))
            {
                pointerEventHandler.OnTapAction += action;
            }
        }

        #region TransactionHistory

        private void OnTransactionHistoryClicked()
        {
            AnalyticsReceiver.instance.LogClickEvent("native parents:native breadcrumb interaction:native paypal - Transaction History");

            string prefabName = null;

            // Any device type other than PHONE uses the tablet prefab, so a phone loads
            // MyAccount_TransactionHistory_Phone and everything else loads
            // MyAccount_TransactionHistory_Tablet.
            if (Core.V1.Settings.QualityManager.GetDeviceType() == Core.V1.Settings.HandheldType.PHONE)
            {
                prefabName = TRANSACTION_HISTORY_POPUP_PREFAB_NAME_PREFIX + TRANSACTION_HISTORY_POPUP_PREFAB_NAME_SUFFIX_PHONE;
            }
            else
            {
                prefabName = TRANSACTION_HISTORY_POPUP_PREFAB_NAME_PREFIX + TRANSACTION_HISTORY_POPUP_PREFAB_NAME_SUFFIX_TABLET;
            }

            // Get the asset's game object instance
            BundleStorage.instance.GetInstantiatedGameObject(prefabName, OnInstantiatedTransactionHistoryPopup, null, this);
        }

        /// <summary>
        /// The popup controller is attached to the instantiated object, and that controller then
        /// builds its own content in its Start.
        /// </summary>
        private void OnInstantiatedTransactionHistoryPopup(bool isSuccess, GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info)
        {
            obj.AddComponent<ParentMyAccountBillingTransactionHistoryPopup>();
        }
        private void OnCustomerSupportClicked()
        {
            AnalyticsReceiver.instance.LogClickEvent("native parents:native breadcrumb interaction:native paypal - Customer Support");
            // Navigation is requested by page name; whichever listener handles
            // NavigationEventRequestedSC opens the customer support page.
            Transmitter.instance.Send(new NavigationEventRequestedSC("ParentCustomerSupport"));
        }

        #endregion
    }
}

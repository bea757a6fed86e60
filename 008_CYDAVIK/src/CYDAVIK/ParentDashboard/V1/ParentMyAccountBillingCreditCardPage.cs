/*
 * Shows and edits the parent account's credit card in one of six stacked panels: card details, a
 * PayPal notice, an edit form, a billing error, a server error and a confirmation. Awake looks up
 * the panels and inputs by path, shows details or PayPal from cached billing data, and requests
 * fresh billing info to fill the masked card number and holder name. Taps reach handlers through a
 * map keyed by child object name. Done checks the four text inputs, then sends the update and
 * shows a loading indicator. Success refreshes billing data and broadcasts a change message, which
 * this page also listens for while enabled.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using System;
using DG.Tweening;
using CYDAVIK.Analytics.V1;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Assets.V2;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Utils;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentMyAccountBillingCreditCardPage : GroupedPage
    {
        #region INNER DECLARATIONS

        /// <summary>
        /// One value per panel transform; SwitchPanel keeps exactly one of these panels active at a
        /// time.
        /// </summary>
        private enum PanelType
        {
            DETAILS,
            EDIT,
            BILLING_ERROR,
            SERVER_ERROR,
            CONFIRMATION,
            PAYPAL
        }

        #endregion
        /// <summary>
        /// Error codes matched against the first response error in
        /// OnUpdateCreditCardFailedCallback; SERVER_ERROR opens the server error panel and the
        /// other three open the billing error panel.
        /// </summary>
        private const int REQUEST_RECEIVED_BUT_UPDATE_FAILED = 110154;
        private const int CREDIT_CARD_EXPIRED = 110155;
        private const int INVALID_INPUT = 110156;
        private const int SERVER_ERROR = 110133;

        /// <summary>
        /// Child paths relative to this page's transform, passed to Transform.Find, which treats
        /// each '/' as one level down the hierarchy.
        /// </summary>
        private const string DETAILS_PANEL_PATH                 = "MyAccountBilling_CreditCard_Details";
        private const string EDIT_PANEL_PATH                    = "MyAccountBilling_CreditCard_Edit";
        private const string BILLING_ERROR_PANEL_PATH           = "MyAccountBilling_CreditCard_BillingError";
        private const string SERVER_ERROR_PANEL_PATH            = "MyAccountBilling_CreditCard_ServerError";
        private const string CONFIRMATION_PANEL_PATH            = "MyAccountBilling_CreditCard_Confirmation";
        private const string PAYPAL_PANEL_PATH                  = "MyAccountBilling_CreditCard_PaypalAccount";
        
        /// <summary>
        /// Child object names used as keys in _childActions, so each must match the GameObject name
        /// in the prefab exactly for the tap to be bound.
        /// </summary>
        private const string DETAILS_EDIT_BUTTON_NAME           = "Details_Edit_button";
        private const string PAYPAL_EDIT_BUTTON_NAME            = "Paypal_Edit_button";
        private const string EDIT_CANCEL_BUTTON_NAME            = "Edit_Cancel_button";
        private const string EDIT_DONE_BUTTON_NAME              = "Edit_Done_button";
        private const string BILLING_ERROR_OK_BUTTON_NAME       = "Billing_Error_Ok_button";
        private const string SERVER_ERROR_OK_BUTTON_NAME        = "Server_Error_Ok_button";
        private const string CONFIRMATION_OK_BUTTON_NAME        = "Confirmation_Ok_button";
        private const string DETAILS_CVV_BUTTON_NAME            = "Details_CVVHelp";
        private const string EDIT_CVV_BUTTON_NAME               = "Edit_CVVHelp";
        private const string CREDIT_CARD_TRANSACTION_HISTORY_BUTTON  = "CreditCard_TransactionHistoryButton";
        private const string CREDIT_CARD_CUSTOM_SUPPORT_BUTTON  = "CreditCard_CustomerSupportButton";
        private const string PAYPAL_ACCOUNT_TRANSACTION_HISTORY_BUTTON = "PaypalAccount_TransactionHistoryButton";
        private const string PAYPAL_ACCOUNT_CUSTOM_SUPPORT_BUTTON = "PaypalAccount_CustomerSupportButton";
        /// <summary>
        /// These two names appear both as tap keys and as the last segment of the error content
        /// text paths below, so renaming the object affects both.
        /// </summary>
        private const string BILLING_ERROR_TEXT_CONTENT_BUTTON  = "BillingError_Text_Body";
        private const string SERVER_ERROR_TEXT_CONTENT_BUTTON   = "ServerError_Text_Body";


        /// <summary>
        /// Prefix and suffix join to the CVV help prefab name, e.g. prefix plus "Phone" on phones;
        /// every other device type gets "Tablet".
        /// </summary>
        private const string CVV_POPUP_PREFAB_NAME_PREFIX       = "MyAccountBilling_CreditCard_CVV_";
        private const string CVV_POPUP_PREFAB_NAME_SUFFIX_PHONE = "Phone";
        private const string CVV_POPUP_PREFAB_NAME_SUFFIX_TABLET = "Tablet";

        /// <summary>
        /// Built from DETAILS_PANEL_PATH, so these paths resolve only while the panel names above
        /// stay in sync with the prefab.
        /// </summary>
        private const string DETAILS_MESSAGE_PATH               = DETAILS_PANEL_PATH    + "/" + "ScrollRect"    + "/" + "Viewport"      + "/" + "Content"   + "/" + "MessagePanel";
        private const string DETAILS_MESSAGE_INPUT              = DETAILS_MESSAGE_PATH  + "/" + "Container"     + "/" + "TextPanel"     + "/" + "Text";
        private const string DETAILS_CARD_NUMBER_PATH           = DETAILS_PANEL_PATH    + "/" + "ScrollRect"    + "/" + "Viewport"      + "/" + "Content"   + "/" + "CardNumberButton"      + "/" + "UserInput" + "/" + "Text";
        private const string DETAILS_CARD_HOLDER_NAME_PATH      = DETAILS_PANEL_PATH    + "/" + "ScrollRect"    + "/" + "Viewport"      + "/" + "Content"   + "/" + "CardholderNameButton"  + "/" + "UserInput" + "/" + "Text";
        private const string EDIT_CARD_NUMBER_INPUT_PATH        = EDIT_PANEL_PATH       + "/" + "ScrollRect"    + "/" + "Viewport"      + "/" + "Content"   + "/" + "CardNumberButton"       + "/" + "UserInput" + "/" + "TextboxEditPanel" + "/" + "TextBoxEdit";
        private const string EDIT_CARD_HOLDER_NAME_INPUT_PATH   = EDIT_PANEL_PATH       + "/" + "ScrollRect"    + "/" + "Viewport"      + "/" + "Content"   + "/" + "CardholderNameButton"   + "/" + "UserInput" + "/" + "TextboxEditPanel" + "/" + "TextBoxEdit";
        private const string EDIT_CVV_INPUT_PATH                = EDIT_PANEL_PATH       + "/" + "ScrollRect"    + "/" + "Viewport"      + "/" + "Content"   + "/" + "CVVButton"              + "/" + "UserInput" + "/" + "TextboxEditPanel" + "/" + "TextBoxEdit";
        private const string EDIT_BILLING_ZIP_CODE_INPUT_PATH   = EDIT_PANEL_PATH       + "/" + "ScrollRect"    + "/" + "Viewport"      + "/" + "Content"   + "/" + "BillingZipCodeButton"   + "/" + "UserInput" + "/" + "TextboxEditPanel" + "/" + "TextBoxEdit";
        /// <summary>
        /// Month and year dropdowns are siblings under the same UserInput node; GetUIReference
        /// relies on that when it reorders the year dropdown.
        /// </summary>
        private const string EDIT_MONTH_DROPDOWN_INPUT_PATH     = EDIT_PANEL_PATH       + "/" + "ScrollRect"    + "/" + "Viewport"      + "/" + "Content"   + "/" + "ExpirationDateButton"   + "/" + "UserInput" + "/" + "Month_Dropdown";
        private const string EDIT_YEAR_DROPDOWN_INPUT_PATH      = EDIT_PANEL_PATH       + "/" + "ScrollRect"    + "/" + "Viewport"      + "/" + "Content"   + "/" + "ExpirationDateButton"   + "/" + "UserInput" + "/" + "Year_Dropdown";

        private const string BILLING_ERROR_CONTENT_TEXT_PATH    = BILLING_ERROR_PANEL_PATH + "/UIPanel" + "/ButtonWithParameters" + "/" + BILLING_ERROR_TEXT_CONTENT_BUTTON;
        private const string SERVER_ERROR_CONTENT_TEXT_PATH     = SERVER_ERROR_PANEL_PATH  + "/UIPanel" + "/ButtonWithParameters" + "/" + SERVER_ERROR_TEXT_CONTENT_BUTTON;
        /// <summary>
        /// Joined like the CVV prefix, e.g. "MyAccount_TransactionHistory_" + "Tablet" on any
        /// non-phone device.
        /// </summary>
        private const string TRANSACTION_HISTORY_POPUP_PREFAB_NAME_PREFIX = "MyAccount_TransactionHistory_";
        private const string TRANSACTION_HISTORY_POPUP_PREFAB_NAME_SUFFIX_PHONE = "Phone";
        private const string TRANSACTION_HISTORY_POPUP_PREFAB_NAME_SUFFIX_TABLET = "Tablet";
        /// <summary>
        /// Each reference below stays null when its path is missing; SwitchPanel skips null panels
        /// when hiding, and the input checks treat a null input as invalid.
        /// </summary>
        private Transform m_detailsPanel;
        private Transform m_editPanel;
        private Transform m_billingErrorPanel;
        private Transform m_serverErrorPanel;
        private Transform m_confirmationPanel;
        private Transform m_paypalPanel;

        private GameObject m_cardMessageObject;
        private TextMeshProUGUI m_cardMessageText;

        private TextMeshProUGUI m_cardNumberText;
        private TextMeshProUGUI m_cardHolderNameText;

        private InputField m_cardNumberInput;
        private InputField m_cardHolderNameInput;
        private InputField m_CVVInput;
        private InputField m_billingZipInput;
        private TMP_Dropdown m_monthDropDown;
        private TMP_Dropdown m_yearDropDown;

        // Content Camera.
        private Camera m_contentCamera;
        #region UNITY_CALLBACK 
        // Key value pair for analytics data.
        private Dictionary<string, string> _analyticsKVP;

        /// <summary>
        /// Maps a child object's name to its tap handler; several names share a handler, e.g. both
        /// CVV help buttons open the same popup.
        /// </summary>
        private Dictionary<string, Action> _childActions;

        /// <summary>
        /// Payment type captured when Done is pressed, before the update, so the success callback
        /// can compare the old type with the new one.
        /// </summary>
        private string m_currentPaymentType;

        /// <summary>
        /// Order matters: the analytics map and tap map are built, references are found before
        /// DisplayDetailPanel needs them, the message panel is hidden, and only then is fresh
        /// billing info requested.
        /// </summary>
        protected override void Awake()
        {
            _analyticsKVP = new Dictionary<string, string>();

            base.Awake();

            _childActions = new Dictionary<string, Action>()
            {
                { DETAILS_EDIT_BUTTON_NAME, OnDetailsEditButtonClicked },
                { PAYPAL_EDIT_BUTTON_NAME, OnPaypalEditButtonClicked },
                { EDIT_CANCEL_BUTTON_NAME, OnEditCancelButtonClicked },
                { EDIT_DONE_BUTTON_NAME, OnEditDoneButtonClicked },
                { BILLING_ERROR_OK_BUTTON_NAME, OnBillingErrorOkButtonClicked },
                { SERVER_ERROR_OK_BUTTON_NAME, OnServerErrorOkButtonClicked},
                { CONFIRMATION_OK_BUTTON_NAME, OnConfirmationOkButtonClicked},
                { DETAILS_CVV_BUTTON_NAME, OnCVVClicked },
                { EDIT_CVV_BUTTON_NAME, OnCVVClicked },
                { CREDIT_CARD_TRANSACTION_HISTORY_BUTTON, OnTransactionHistoryClicked },
                { CREDIT_CARD_CUSTOM_SUPPORT_BUTTON, OnCustomerSupportClicked },
                { PAYPAL_ACCOUNT_TRANSACTION_HISTORY_BUTTON, OnTransactionHistoryClicked },
                { PAYPAL_ACCOUNT_CUSTOM_SUPPORT_BUTTON, OnCustomerSupportClicked },
                { BILLING_ERROR_TEXT_CONTENT_BUTTON, OnBillingErrorMessageContentSectionClicked },
                { SERVER_ERROR_TEXT_CONTENT_BUTTON, OnServerErrorMessageContentSectionClicked }
            };


            // Must run before DisplayDetailPanel, because SwitchPanel activates the chosen panel
            // through these references.
            GetUIReference();
            DisplayDetailPanel();

            // Assumes the message panel was found at DETAILS_MESSAGE_PATH; the reference is used
            // here without a null check.
            m_cardMessageObject.SetActive(false);

            InitDataFromAPI();
        }

        public override void SetContentCamera(Camera _camera)
        {
            m_contentCamera = _camera;
        }

        /// <summary>
        /// Picks the resting panel: PAYPAL only when cached billing info exists and its
        /// currentPaymentType is exactly "paypal" (case-sensitive); any other type, or billing data
        /// not loaded yet, falls back to DETAILS.
        /// </summary>
        private void DisplayDetailPanel()
        {
            if( UserDataManager.instance.MasterUserData.GetBillingInfoData != null &&
                UserDataManager.instance.MasterUserData.GetBillingInfoData.billingInfo != null &&
                UserDataManager.instance.MasterUserData.GetBillingInfoData.billingInfo.currentPaymentType == "paypal" )
            {
                SwitchPanel(PanelType.PAYPAL);
            }
            else
            {
                SwitchPanel(PanelType.DETAILS);
            }
        }

        /// <summary>
        /// Hides every panel that was found, then activates the requested one; that panel's
        /// reference is used without a null check, so its path must exist under this transform.
        /// </summary>
        private void SwitchPanel(PanelType type)
        {
            if (m_detailsPanel != null) m_detailsPanel.gameObject.SetActive(false);
            if (m_editPanel != null) m_editPanel.gameObject.SetActive(false);
            if (m_billingErrorPanel != null) m_billingErrorPanel.gameObject.SetActive(false);
            if (m_serverErrorPanel != null) m_serverErrorPanel.gameObject.SetActive(false);
            if (m_confirmationPanel != null) m_confirmationPanel.gameObject.SetActive(false);
            if (m_paypalPanel != null) m_paypalPanel.gameObject.SetActive(false);

            switch (type)
            {
                case PanelType.DETAILS:
                    m_detailsPanel.gameObject.SetActive(true);
                    break;
                case PanelType.EDIT:
                    m_editPanel.gameObject.SetActive(true);
                    break;
                case PanelType.BILLING_ERROR:
                    m_billingErrorPanel.gameObject.SetActive(true);
                    break;
                case PanelType.SERVER_ERROR:
                    m_serverErrorPanel.gameObject.SetActive(true);
                    break;
                case PanelType.CONFIRMATION:
                    m_confirmationPanel.gameObject.SetActive(true);
                    break;
                case PanelType.PAYPAL:
                    m_paypalPanel.gameObject.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Each Find is repeated to fetch the component once the path is known to exist; a missing
        /// path leaves the field null instead of throwing.
        /// </summary>
        private void GetUIReference()
        {
            m_detailsPanel = transform.Find(DETAILS_PANEL_PATH);
            m_editPanel = transform.Find(EDIT_PANEL_PATH);
            m_billingErrorPanel = transform.Find(BILLING_ERROR_PANEL_PATH);
            m_serverErrorPanel = transform.Find(SERVER_ERROR_PANEL_PATH);
            m_confirmationPanel = transform.Find(CONFIRMATION_PANEL_PATH);
            m_paypalPanel = transform.Find(PAYPAL_PANEL_PATH);

            if (transform.Find(DETAILS_MESSAGE_PATH) != null)
            {
                m_cardMessageObject = transform.Find(DETAILS_MESSAGE_PATH).gameObject;
            }

            if (transform.Find(DETAILS_CARD_NUMBER_PATH) != null)
            {
                m_cardNumberText = transform.Find(DETAILS_CARD_NUMBER_PATH).GetComponent<TextMeshProUGUI>();
            }

            if (transform.Find(DETAILS_CARD_HOLDER_NAME_PATH) != null)
            {
                m_cardHolderNameText = transform.Find(DETAILS_CARD_HOLDER_NAME_PATH).GetComponent<TextMeshProUGUI>();
            }

            if (transform.Find(DETAILS_MESSAGE_INPUT) != null)
            {
                m_cardMessageText = transform.Find(DETAILS_MESSAGE_INPUT).GetComponent<TextMeshProUGUI>();
            }

            if (transform.Find(EDIT_CARD_NUMBER_INPUT_PATH) != null)
            {
                m_cardNumberInput = transform.Find(EDIT_CARD_NUMBER_INPUT_PATH).GetComponent<InputField>();
            }

            if (transform.Find(EDIT_CARD_HOLDER_NAME_INPUT_PATH) != null)
            {
                m_cardHolderNameInput = transform.Find(EDIT_CARD_HOLDER_NAME_INPUT_PATH).GetComponent<InputField>();
            }

            if (transform.Find(EDIT_CVV_INPUT_PATH) != null)
            {
                m_CVVInput = transform.Find(EDIT_CVV_INPUT_PATH).GetComponent<InputField>();
            }

            if (transform.Find(EDIT_BILLING_ZIP_CODE_INPUT_PATH) != null)
            {
                m_billingZipInput = transform.Find(EDIT_BILLING_ZIP_CODE_INPUT_PATH).GetComponent<InputField>();
            }

            if (transform.Find(EDIT_MONTH_DROPDOWN_INPUT_PATH) != null)
            {
                m_monthDropDown = transform.Find(EDIT_MONTH_DROPDOWN_INPUT_PATH).GetComponent<TMP_Dropdown>();
            }

            if (transform.Find(EDIT_YEAR_DROPDOWN_INPUT_PATH) != null)
            {
                m_yearDropDown = transform.Find(EDIT_YEAR_DROPDOWN_INPUT_PATH).GetComponent<TMP_Dropdown>();

                // For zh_CN, zh_TW and ja_JP parent languages the year dropdown is moved to the
                // first sibling slot, so it comes before the month dropdown in hierarchy order.
                if (CYDAVIK.Core.V1.Utils.MarketAndLanguage.GetParentLanguage() == CYDAVIK.Core.V1.Utils.Language.zh_CN
                    || CYDAVIK.Core.V1.Utils.MarketAndLanguage.GetParentLanguage() == CYDAVIK.Core.V1.Utils.Language.zh_TW
                    || CYDAVIK.Core.V1.Utils.MarketAndLanguage.GetParentLanguage() == CYDAVIK.Core.V1.Utils.Language.ja_JP)
                {
                    transform.Find(EDIT_YEAR_DROPDOWN_INPUT_PATH).SetSiblingIndex(0);
                }
            }
        }

        /// <summary>
        /// Results arrive through OnGetBillingInfoSuccess or OnGetBillingInfoError; neither changes
        /// the visible panel.
        /// </summary>
        private void InitDataFromAPI()
        {
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.MasterUserData.GetBillingInfo(OnGetBillingInfoSuccess, OnGetBillingInfoError);
        }

        /// <summary>
        /// Handles a tap on the billing error text: finds which TextMeshPro link lies under the
        /// pointer and acts only on the link ID "CUSTOMER_SUPPORT"; other IDs are ignored.
        /// </summary>
        public void OnBillingErrorMessageContentSectionClicked()
        {
            // A child named "ContentCamera" may supply the camera here; without any camera the tap
            // does nothing, since link hit-testing needs it.
            if (m_contentCameraObject == null && transform.Find("ContentCamera") != null)
            {
                m_contentCamera = transform.Find("ContentCamera").GetComponent<Camera>();
            }

            if (m_contentCamera != null)
            {
                Transform errorContentTextTrans = transform.Find(BILLING_ERROR_CONTENT_TEXT_PATH);

                if (errorContentTextTrans)
                {
                    TextMeshProUGUI contentTextComponent = errorContentTextTrans.GetComponentInChildren<TextMeshProUGUI>();

                    if (contentTextComponent != null)
                    {
                        // Returns -1 when the pointer is over no link, e.g. a tap on plain text
                        // between links, which leaves the method with no action.
                        int linkIndex = TMP_TextUtilities.FindIntersectingLink(contentTextComponent, Input.mousePosition, m_contentCamera);

                        if (linkIndex != -1)
                        {
                            TMP_LinkInfo linkInfo = contentTextComponent.textInfo.linkInfo[linkIndex];

                            switch (linkInfo.GetLinkID())
                            {
                                case "CUSTOMER_SUPPORT":
                                    OnCustomerSupportClicked();
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same link handling as the billing error handler, but hit-tests the text under
        /// SERVER_ERROR_CONTENT_TEXT_PATH.
        /// </summary>
        public void OnServerErrorMessageContentSectionClicked()
        {
            if (m_contentCameraObject == null && transform.Find("ContentCamera") != null)
            {
                m_contentCamera = transform.Find("ContentCamera").GetComponent<Camera>();
            }

            if (m_contentCamera != null)
            {
                Transform errorContentTextTrans = transform.Find(SERVER_ERROR_CONTENT_TEXT_PATH);

                if (errorContentTextTrans)
                {
                    TextMeshProUGUI contentTextComponent = errorContentTextTrans.GetComponentInChildren<TextMeshProUGUI>();

                    if (contentTextComponent != null)
                    {
                        int linkIndex = TMP_TextUtilities.FindIntersectingLink(contentTextComponent, Input.mousePosition, m_contentCamera);

                        if (linkIndex != -1)
                        {
                            TMP_LinkInfo linkInfo = contentTextComponent.textInfo.linkInfo[linkIndex];

                            switch (linkInfo.GetLinkID())
                            {
                                case "CUSTOMER_SUPPORT":
                                    OnCustomerSupportClicked();
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the billing data cached on MasterUserData instead of the info argument; both
        /// labels are left as they are when no credit card is on record, e.g. for a PayPal account.
        /// </summary>
        private void OnGetBillingInfoSuccess(GetBillingInfo info)
        {
            if (m_cardNumberText != null && CYDAVIK.DalneTia.UserData.UserDataManager.instance.MasterUserData.GetBillingInfoData.creditCard != null)
            {
                // Masks all but the last four digits, e.g. lastFour "1234" shows "**** **** ****
                // 1234".
                m_cardNumberText.text = "**** **** **** " + CYDAVIK.DalneTia.UserData.UserDataManager.instance.MasterUserData.GetBillingInfoData.creditCard.lastFour;
            }

            if (m_cardHolderNameText != null && CYDAVIK.DalneTia.UserData.UserDataManager.instance.MasterUserData.GetBillingInfoData.creditCard != null)
            {
                m_cardHolderNameText.text = CYDAVIK.DalneTia.UserData.UserDataManager.instance.MasterUserData.GetBillingInfoData.creditCard.name;
            }
        }

        /// <summary>
        /// Logs each response error as "code: message" and leaves the labels unchanged.
        /// </summary>
        private void OnGetBillingInfoError(IEndpointError error)
        {
            foreach (ResponseError errors in error.ResponseErrors())
            {
                Debug.LogError(errors.errorCode + ": " + errors.errorMessage);
            }
        }

        #endregion

        #region VIEW_EVENTS

        /// <summary>
        /// Called per child with a pointer handler; children whose name is not a key in
        /// _childActions get no tap action.
        /// </summary>
        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            if (_childActions.TryGetValue(child.name, out Action action))
            {
                pointerEventHandler.OnTapAction += action;
            }
        }

        /// <summary>
        /// Both edit buttons log the same click label and open the same edit form.
        /// </summary>
        private void OnDetailsEditButtonClicked()
        {
            AnalyticsReceiver.instance.LogClickEvent("native parents:native breadcrumb interaction:native credit card:native edit");
            SwitchPanel(PanelType.EDIT);
        }

        private void OnPaypalEditButtonClicked()
        {
            AnalyticsReceiver.instance.LogClickEvent("native parents:native breadcrumb interaction:native credit card:native edit");
            SwitchPanel(PanelType.EDIT);
        }

        /// <summary>
        /// Returns to whichever resting panel the cached payment type selects, not to the panel the
        /// edit form was opened from.
        /// </summary>
        private void OnEditCancelButtonClicked()
        {
            AnalyticsReceiver.instance.LogClickEvent("native parents:native breadcrumb interaction:native credit card:native cancel");
            DisplayDetailPanel();
        }

        /// <summary>
        /// Captures the current payment type first; this line reads billingInfo without a null
        /// check, so billing info must have loaded before Done is pressed.
        /// </summary>
        private void OnEditDoneButtonClicked()
        {
            m_currentPaymentType = UserDataManager.instance.MasterUserData.GetBillingInfoData.billingInfo.currentPaymentType;

            // Each check runs on its own; one failing input is enough to show the billing error
            // panel, and the expiry dropdowns are not checked here.
            bool shouldBeEffective = true;

            // card number
            if (!CheckCardNumberInputField())
            {
                shouldBeEffective = false;
            }

            // card holder
            if (!CheckCardHolderInputField())
            {
                shouldBeEffective = false;
            }

            // CVV
            if (!CheckCardCVVInputField())
            {
                shouldBeEffective = false;
            }

            // card holder ZIP
            if (!CheckBillingZipCodeInputField())
            {
                shouldBeEffective = false;
            }

            // The loading indicator shown here is hidden by every completion path: both billing
            // refresh callbacks after success, and the failure callback.
            if (shouldBeEffective)
            {
                LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
                UpdateAPI();
            }
            else
            {
                SwitchPanel(PanelType.BILLING_ERROR);
            }
        }

        /// <summary>
        /// Goes back to the edit form with the entered text still in place, so the user can correct
        /// it.
        /// </summary>
        private void OnBillingErrorOkButtonClicked()
        {
            SwitchPanel(PanelType.EDIT);
        }

        private void OnServerErrorOkButtonClicked()
        {
            SwitchPanel(PanelType.EDIT);
        }

        /// <summary>
        /// Goes to details or PayPal according to the payment type cached at that moment.
        /// </summary>
        private void OnConfirmationOkButtonClicked()
        {
            DisplayDetailPanel();
        }

        /// <summary>
        /// Picks the phone or tablet prefab by device type and loads it asynchronously; the popup
        /// component is attached in the callback.
        /// </summary>
        private void OnTransactionHistoryClicked()
        {
            AnalyticsReceiver.instance.LogClickEvent("native parents:native breadcrumb interaction:native credit card - Transaction History");

            string prefabName = null;
            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                prefabName = TRANSACTION_HISTORY_POPUP_PREFAB_NAME_PREFIX + TRANSACTION_HISTORY_POPUP_PREFAB_NAME_SUFFIX_PHONE;
            }
            else
            {
                prefabName = TRANSACTION_HISTORY_POPUP_PREFAB_NAME_PREFIX + TRANSACTION_HISTORY_POPUP_PREFAB_NAME_SUFFIX_TABLET;
            }
            BundleStorage.instance.GetInstantiatedGameObject(prefabName, OnInstantiatedTransactionHistoryPopup, null, this);
        }

        /// <summary>
        /// Adds the popup behaviour to the loaded instance; obj is used without checking isSuccess.
        /// </summary>
        private void OnInstantiatedTransactionHistoryPopup(bool isSuccess, UnityEngine.GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info)
        {
            obj.AddComponent<ParentMyAccountBillingTransactionHistoryPopup>();
        }

        /// <summary>
        /// Leaves this page by sending a navigation request for the "ParentCustomerSupport"
        /// destination.
        /// </summary>
        private void OnCustomerSupportClicked()
        {
            AnalyticsReceiver.instance.LogClickEvent("native parents:native breadcrumb interaction:native credit card - Customer Support");

            Transmitter.instance.Send(new NavigationEventRequestedSC("ParentCustomerSupport"));
        }

        /// <summary>
        /// Same phone/tablet choice as transaction history, with the CVV help prefab; its callback
        /// adds nothing to the loaded object.
        /// </summary>
        private void OnCVVClicked()
        {
            string prefabName = null;

            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                prefabName = CVV_POPUP_PREFAB_NAME_PREFIX + CVV_POPUP_PREFAB_NAME_SUFFIX_PHONE;
            }
            else
            {
                prefabName = CVV_POPUP_PREFAB_NAME_PREFIX + CVV_POPUP_PREFAB_NAME_SUFFIX_TABLET;
            }

            BundleStorage.instance.GetInstantiatedGameObject(prefabName, OnInstantiatedCVVPopup, null, this);
        }

        private void OnInstantiatedCVVPopup(bool isSuccess, UnityEngine.GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info)
        {
        }
        #endregion

        #region EVENT_HANDLERS

        /// <summary>
        /// Runs when the subscription method update message arrives, including the one this page
        /// sends after a successful update; it refreshes the masked number and holder name from
        /// cached data, then shows the resting panel.
        /// </summary>
        public void HandleSC(ParentDashboardSubscriptionMethodUpdatedSC command)
        {
            if (m_cardNumberText != null && CYDAVIK.DalneTia.UserData.UserDataManager.instance.MasterUserData.GetBillingInfoData.creditCard != null)
            {
                m_cardNumberText.text = "**** **** **** " + CYDAVIK.DalneTia.UserData.UserDataManager.instance.MasterUserData.GetBillingInfoData.creditCard.lastFour;
            }

            if (m_cardHolderNameText != null && CYDAVIK.DalneTia.UserData.UserDataManager.instance.MasterUserData.GetBillingInfoData.creditCard != null)
            {
                m_cardHolderNameText.text = CYDAVIK.DalneTia.UserData.UserDataManager.instance.MasterUserData.GetBillingInfoData.creditCard.name;
            }

            DisplayDetailPanel();
        }

        #endregion

        #region LIFE_CYCLE

        /// <summary>
        /// The listener exists only while the page is enabled; OnDisable removes it, so a hidden
        /// page does not react to update messages.
        /// </summary>
        protected override void OnEnable()
        {
            Transmitter.instance.AddListener<ParentDashboardSubscriptionMethodUpdatedSC>(HandleSC);

            base.OnEnable();
        }

        protected override void OnDisable()
        {
            Transmitter.instance.RemoveListener<ParentDashboardSubscriptionMethodUpdatedSC>(HandleSC);

            base.OnDisable();
        }

        #endregion

        #region INPUT_CHECK

        /// <summary>
        /// Valid only when the input exists, is non-empty and holds digits only; "4111 1111" fails
        /// because of the space, and no length or checksum is checked.
        /// </summary>
        private bool CheckCardNumberInputField()
        {
            if (m_cardNumberInput == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(m_cardNumberInput.text))
            {
                return false;
            }

            if (!Regex.IsMatch(m_cardNumberInput.text, "^[0-9]+$"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts ASCII letters and whitespace only; a hyphen, apostrophe, digit or accented
        /// letter makes the name invalid.
        /// </summary>
        private bool CheckCardHolderInputField()
        {
            if (m_cardHolderNameInput == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(m_cardHolderNameInput.text))
            {
                return false;
            }

            if (!Regex.IsMatch(m_cardHolderNameInput.text, "^[a-zA-Z\\s]+$"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Digits only, of any length, e.g. "12" passes and "12a" fails.
        /// </summary>
        private bool CheckCardCVVInputField()
        {
            if (m_CVVInput == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(m_CVVInput.text))
            {
                return false;
            }

            if (!Regex.IsMatch(m_CVVInput.text, "^[0-9]+$"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Digits only, so a postal code with letters, spaces or a hyphen fails.
        /// </summary>
        private bool CheckBillingZipCodeInputField()
        {
            if (m_billingZipInput == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(m_billingZipInput.text))
            {
                return false;
            }

            if (!Regex.IsMatch(m_billingZipInput.text, "^[0-9]+$"))
            {
                return false;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Empties each text input that was found; the dropdowns keep their selection.
        /// </summary>
        private void CleanInputField()
        {
            if (m_cardNumberInput != null)
            {
                m_cardNumberInput.text = string.Empty;
            }

            if (m_cardHolderNameInput != null)
            {
                m_cardHolderNameInput.text = string.Empty;
            }

            if (m_CVVInput  != null)
            {
                m_CVVInput.text = string.Empty;
            }

            if (m_billingZipInput != null)
            {
                m_billingZipInput.text = string.Empty;
            }
        }

        /// <summary>
        /// Month and year come from the dropdowns' visible caption text and are turned into
        /// integers with ToInt, as are CVV and zip; the result arrives in one of the two callbacks
        /// below.
        /// </summary>
        private void UpdateAPI()
        {
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.MasterUserData.UpdateBillingMethodForCreditCard(m_cardHolderNameInput.text, m_cardNumberInput.text, m_monthDropDown.captionText.text.ToInt(), m_yearDropDown.captionText.text.ToInt(), m_CVVInput.text.ToInt(), m_billingZipInput.text.ToInt(), OnUpdateCreditCardSuccessCallback, OnUpdateCreditCardFailedCallback);
        }

        /// <summary>
        /// The analytics map is reused, so it is cleared before each event to drop keys from an
        /// earlier call.
        /// </summary>
        private void OnUpdateCreditCardSuccessCallback(UpdateBillingMethod updateBillingMethod)
        {
            _analyticsKVP.Clear();

            // A payment type change is logged only for a switch from "paypal" to "credit_card";
            // the update event below is logged every time.
            if (m_currentPaymentType == "paypal" && updateBillingMethod.type == "credit_card")
            {
                _analyticsKVP["previous_payment_type"] = "paypal";
                _analyticsKVP["new_payment_type"] = "credit_card";
                AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@billing:paymentTypeChanged", _analyticsKVP));
            }

            AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@billing:creditCardUpdated"));

            // Refreshes billing data so the labels and resting panel reflect the new card; the
            // subscription refresh passes no callbacks, so its result is not handled here.
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.MasterUserData.GetBillingInfo(OnGetBillingInfoAfterUpdateSubscriptionSuccess, OnGetBillingInfoAfterUpdateSubscriptionError);
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.MasterUserData.GetSubscriptionInfo(null, null);
        }

        /// <summary>
        /// Shows confirmation, notifies listeners that the payment method changed, then hides the
        /// indicator shown by the Done handler.
        /// </summary>
        private void OnGetBillingInfoAfterUpdateSubscriptionSuccess(GetBillingInfo info)
        {
            SwitchPanel(PanelType.CONFIRMATION);
            Transmitter.instance.Send(new ParentDashboardSubscriptionMethodUpdatedSC());
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        /// <summary>
        /// A failed refresh still counts as a finished update: the errors are logged and the same
        /// confirmation, message and indicator steps follow.
        /// </summary>
        private void OnGetBillingInfoAfterUpdateSubscriptionError(IEndpointError error)
        {
            foreach (ResponseError errors in error.ResponseErrors())
            {
                Debug.LogError(errors.errorCode + ": " + errors.errorMessage);
            }

            SwitchPanel(PanelType.CONFIRMATION);
            Transmitter.instance.Send(new ParentDashboardSubscriptionMethodUpdatedSC());
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        /// <summary>
        /// The cast assumes the endpoint always reports an UpdateBillingMethodError; any other
        /// error type would throw here.
        /// </summary>
        private void OnUpdateCreditCardFailedCallback(IEndpointError error)
        {
            UpdateBillingMethodError updateBillingMethodError = (UpdateBillingMethodError)error;

            // Only the first error's code decides the panel; an empty list, or a code outside the
            // four constants, leaves the edit form showing and just hides the indicator.
            if (updateBillingMethodError.ResponseErrors().Count > 0)
            {
                switch (updateBillingMethodError.ResponseErrors()[0].errorCode)
                {
                    case SERVER_ERROR:
                        SwitchPanel(PanelType.SERVER_ERROR);
                        break;
                    case REQUEST_RECEIVED_BUT_UPDATE_FAILED:
                    case CREDIT_CARD_EXPIRED:
                    case INVALID_INPUT:
                        SwitchPanel(PanelType.BILLING_ERROR);
                        break;
                }
            }
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        #region ANALYTICS
        /// <summary>
        /// Sends a page view analytics event for the current Parent Dashboard page.
        /// </summary>
        private void SendPageviewAnalytics()
        {
            // View name and full page ID are the same string, ending with the selected user's
            // parent flag text; the page ID is the fixed prefix.
            string viewName = "native member::native parents::native settings::native general - edit info - "
                            + UserDataManager.instance.SelectedIsParentAsString;

            string pageId = "native member::native parents";
            string fullPageId = "native member::native parents::native settings::native general - edit info - "
                              + UserDataManager.instance.SelectedIsParentAsString;

            var firstPageViewEvent = new ViewAnalyticsEvent(viewName, pageId, fullPageId);
            AnalyticsReceiver.instance.LogEvent(firstPageViewEvent);
        }
        #endregion
    }
}

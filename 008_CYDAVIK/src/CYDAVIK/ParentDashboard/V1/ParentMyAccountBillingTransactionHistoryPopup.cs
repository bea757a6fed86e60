/*
 * Popup that lists the parent's transaction history by instantiating one row prefab per history
 * entry under a scroll view's content object. Start forces the canvas to screen-space overlay,
 * makes it visible and interactive, wires the back and customer support buttons, requests the
 * history and logs a page-view, while OnEnable also requests it, so more than one response can
 * arrive. Each response rebuilds the rows only when none exist yet or the new list is longer,
 * which stops a repeated response of the same size from duplicating rows. Back requests the
 * history once more and destroys the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Analytics.V1;

using CYDAVIK.UI.V1;
using CYDAVIK.Assets.V2;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentMyAccountBillingTransactionHistoryPopup : MonoBehaviour
    {
        private const string ASSETS_KEY = "ParentsHome";
        private const string TRANSACTION_ENTRY_PREFAB = "TransactionItem";
        private const string TRANSACTION_HISTORY_PARENT = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content";

        /// <summary>
        /// Row prefab name loaded from Resources, built in Start from TRANSACTION_ENTRY_PREFAB plus
        /// a device suffix.
        /// </summary>
        private string m_prefabString;

        private Transform m_transactionsContainer;

        private string BackButtonPath = "Content/UIPanel/Header/GroupedPageButton/BackButton";
        private string CustomerSupportButtonPath = "Content/UIPanel/Footer/GroupedPageButton/CustomerSupport";
        private Button m_backButton;
        private Button m_customerSupportButton;

        /// <summary>
        /// The list currently shown as rows; its Count is what a new response is compared against.
        /// </summary>
        private List<TransactionHistory> m_transactionHistoryItems;

        #region Setup and lifecycle

        /// <summary>
        /// Logs the transaction-history page-view when the page named MyAccountTransactionHistory
        /// is loaded, with the same market-dependent labels that Start uses.
        /// </summary>
        public void HandleSC(LoadPageSC command)
        {
            if (command.m_page == "MyAccountTransactionHistory")
            {
                // Markets outside the US log the page under "membership" and the US logs it under
                // "billing".
                if (MarketAndLanguage.GetMarketLocation() != MarketLocation.US)
                {
                    ViewAnalyticsEvent viewAnalyticsEvent = new ViewAnalyticsEvent("native member::native parents::native my account::native membership - transaction history", "native member::native parents",
            "native member::native parents::native my account::native membership - transaction history");
                    AnalyticsReceiver.instance.LogEvent(viewAnalyticsEvent);
                }
                else
                {
                    ViewAnalyticsEvent viewAnalyticsEvent = new ViewAnalyticsEvent("native member::native parents::native my account::native billing - transaction history", "native member::native parents",
            "native member::native parents::native my account::native billing - transaction history");
                    AnalyticsReceiver.instance.LogEvent(viewAnalyticsEvent);
                }
            }
        }

        protected void Start()
        {
            Canvas c = this.GetComponent<Canvas>();
            if (c != null)
            {
                c.renderMode = RenderMode.ScreenSpaceOverlay;
            }

            CanvasGroup cg = this.GetComponent<CanvasGroup>();
            if (cg != null)
            {
                cg.alpha = 1;
                cg.interactable = true;
                cg.blocksRaycasts = true;
            }
            this.m_transactionsContainer = this.transform.Find(TRANSACTION_HISTORY_PARENT);
            // For example, a tablet gives TransactionItem_Tablet and any other device gives
            // TransactionItem_Phone.
            this.m_prefabString = TRANSACTION_ENTRY_PREFAB + (QualityManager.GetDeviceType() == HandheldType.TABLET ? "_Tablet" : "_Phone");

            UserDataManager.instance.MasterUserData.GetTransactionHistory(this.OnReceivedTransactionInfo,null,false);

            this.m_backButton = this.transform.Find(BackButtonPath).GetComponent<Button>();
            this.m_customerSupportButton = this.transform.Find(CustomerSupportButtonPath).GetComponent<Button>();

            if (m_backButton != null)
            {
                m_backButton.onClick.AddListener(OnBackPressedButton);
            }

            if (m_customerSupportButton != null)
            {
                m_customerSupportButton.onClick.AddListener(OnCustomerSupportButton);
            }

            if (MarketAndLanguage.GetMarketLocation() != MarketLocation.US)
            {
                ViewAnalyticsEvent viewAnalyticsEvent = new ViewAnalyticsEvent("native member::native parents::native my account::native membership - transaction history", "native member::native parents",
        "native member::native parents::native my account::native membership - transaction history");
                AnalyticsReceiver.instance.LogEvent(viewAnalyticsEvent);
            }
            else
            {
                ViewAnalyticsEvent viewAnalyticsEvent = new ViewAnalyticsEvent("native member::native parents::native my account::native billing - transaction history", "native member::native parents",
        "native member::native parents::native my account::native billing - transaction history");
                AnalyticsReceiver.instance.LogEvent(viewAnalyticsEvent);
            }
        }

        private void OnCustomerSupportButton()
        {
            Transmitter.instance.Send(new NavigationEventRequestedSC("ParentCustomerSupport"));
        }

        private void OnBackPressedButton()
        {
            this.OnBackPressed(true);
        }

        protected void OnEnable()
        {
            Transmitter.instance.AddListener<LoadPageSC>(this.HandleSC);
            // Also requests history here; when both requests return the same count, the count
            // check in OnReceivedTransactionInfo ignores the second response.
            UserDataManager.instance.MasterUserData.GetTransactionHistory(this.OnReceivedTransactionInfo,null,false);
        }

        protected void OnDisable()
        {
            Transmitter.instance.RemoveListener<LoadPageSC>(this.HandleSC);
        }
        #endregion

        #region Model data callbacks

        /// <summary>
        /// Rebuilds the rows from a history response: a null list is ignored, and the rows are
        /// rebuilt only when nothing was shown before or the new list has more entries, so 3 shown
        /// and 5 received destroys the 3 rows and creates 5, while 3 received again changes
        /// nothing.
        /// </summary>
        private void OnReceivedTransactionInfo(GetTransactionHistory payload)
        {
            if (payload.transactionHistory != null)
            {
                if (this.m_transactionHistoryItems == null || (this.m_transactionHistoryItems != null && payload.transactionHistory.Count > this.m_transactionHistoryItems.Count))
                {
                    if (this.m_transactionHistoryItems != null && payload.transactionHistory.Count > this.m_transactionHistoryItems.Count)
                    {
                        List<GameObject> itemsToRemove = new List<GameObject>();
                        // Enumerating a Transform yields its direct children, so this collects
                        // every existing row before any is destroyed.
                        foreach (Transform child in this.m_transactionsContainer)
                        {
                            itemsToRemove.Add(child.gameObject);
                        }

                        for (int i = 0; i < itemsToRemove.Count; i++)
                        {
                            if (itemsToRemove[i] != this.m_transactionsContainer.gameObject)
                            {
                                GameObject.Destroy(itemsToRemove[i]);
                            }
                        }
                        itemsToRemove.Clear();
                        this.m_transactionHistoryItems.Clear();
                    }

                    this.m_transactionHistoryItems = payload.transactionHistory;
                    // An empty list or a missing prefab name leaves the container empty, but the
                    // list is still stored for later count checks.
                    if (this.m_transactionHistoryItems == null || this.m_transactionHistoryItems.Count == 0 || string.IsNullOrEmpty(this.m_prefabString))
                    {
                        return;
                    }

                    for (int i = 0; i < this.m_transactionHistoryItems.Count; i++)
                    {
                        TransactionHistory transactionHistory = this.m_transactionHistoryItems[i];
                        // Null entries are skipped, so the row count can be lower than the list
                        // count.
                        if (transactionHistory == null)
                        {
                            continue;
                        }

                        GameObject transactionEntry = GameObject.Instantiate(Resources.Load(m_prefabString) as GameObject) as GameObject;
                        TransactionItem entryItemController = transactionEntry.GetComponent<TransactionItem>();
                        entryItemController.Initialize(transactionHistory);
                        // Passing false keeps the prefab's local layout values, so the row takes
                        // its layout from the container and not from its old world position.
                        transactionEntry.transform.SetParent(this.m_transactionsContainer, false);
                    }
                }
            }

        }
        #endregion
        #region Handling commands

        /// <summary>
        /// Requests the history once more before destroying the popup's game object; sendEvent is
        /// not read.
        /// </summary>
        private void OnBackPressed(bool sendEvent = true)
        {
            UserDataManager.instance.MasterUserData.GetTransactionHistory(this.OnReceivedTransactionInfo,null,false);
            GameObject.Destroy(this.gameObject);
        }
        #endregion
    }
}

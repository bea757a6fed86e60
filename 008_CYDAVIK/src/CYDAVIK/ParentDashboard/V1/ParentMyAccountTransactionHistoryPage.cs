/*
 * Shows a parent's billing transactions as a list of TransactionItem rows. Start finds the list
 * container and picks a "_Tablet" or "_Phone" row prefab. Transaction history is requested in
 * Start, in OnEnable and on every back press, and OnReceivedTransactionInfo rebuilds the rows only
 * on the first response or when the new list is longer than the one shown. Listeners added in
 * OnEnable and removed in OnDisable log a market-specific view event on load, and run back
 * handling while the page is showing.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentMyAccountTransactionHistoryPage : GroupedPage
    {
        /// <summary>
        /// Picks this page's entry out of the GetAssets payload's asset dictionary.
        /// </summary>
        private const string ASSETS_KEY = "ParentsHome";
        
        /// <summary>
        /// Resources path base; Start appends the device suffix, for example
        /// "TransactionItem_Phone".
        /// </summary>
        private const string TRANSACTION_ENTRY_PREFAB = "TransactionItem";
        private const string TRANSACTION_HISTORY_PARENT = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content";

        private string m_prefabString;
        
        private Transform m_transactionsContainer;

        /// <summary>
        /// The list currently rendered; its Count decides whether a later response rebuilds the
        /// rows.
        /// </summary>
        private List<TransactionHistory> m_transactionHistoryItems;
       
        private System.Collections.Generic.Dictionary<string, System.Action> m_childActions;
        private System.Collections.Generic.Dictionary<string, string> m_audioAssets = new System.Collections.Generic.Dictionary<string, string>();

        /// <summary>
        /// Markets other than the US log the "membership - transaction history" view, and the US
        /// logs "billing - transaction history".
        /// </summary>
        public void HandleSC(LoadPageSC command)
        {
            if (command.m_page == "MyAccountTransactionHistory")
            {
                if (MarketAndLanguage.GetMarketLocation() != MarketLocation.US)
                {
                    ViewAnalyticsEvent myAccountTransactionsHistoryMembershipEvent = new ViewAnalyticsEvent("native member::native parents::native my account::native membership - transaction history", "native member::native parents", "native member::native parents::native my account::native membership - transaction history");
                    AnalyticsReceiver.instance.LogEvent(myAccountTransactionsHistoryMembershipEvent);
                }
                else
                {
                    ViewAnalyticsEvent myAccountTransactionsHistoryBillingEvent = new ViewAnalyticsEvent("native member::native parents::native my account::native billing - transaction history", "native member::native parents", "native member::native parents::native my account::native billing - transaction history");
                    AnalyticsReceiver.instance.LogEvent(myAccountTransactionsHistoryBillingEvent);
                }
            }
        }
        
        protected override void Start()
        {
            base.Start();
            m_transactionsContainer = transform.Find(TRANSACTION_HISTORY_PARENT);
            
            // Any device type other than TABLET gets the phone row prefab.
            m_prefabString = TRANSACTION_ENTRY_PREFAB +
                             (QualityManager.GetDeviceType() == HandheldType.TABLET ? "_Tablet" : "_Phone");
            
            m_childActions = new System.Collections.Generic.Dictionary<string, System.Action>
            {
                { "BackButton", OnBackPressedButton },
                { "CustomerSupport", OnCustomerSupportButton },
            };
            // Unity runs OnEnable before Start, so the first activation sends two requests; the
            // count rule keeps a second response with the same count from adding duplicate rows.
            UserDataManager.instance.MasterUserData.GetTransactionHistory(OnReceivedTransactionInfo, null);
        }

        private void OnCustomerSupportButton()
        {

            Transmitter.instance.Send(new NavigationEventRequestedSC("ParentCustomerSupport"));
        }

        private void OnBackPressedButton()
        {
            // Passing true also broadcasts NativeBackButtonPressedSC to the rest of the app.
            OnBackPressed(true);
        }
        
        /// <summary>
        /// Listeners follow enable and disable, so a disabled page ignores back presses and load
        /// commands.
        /// </summary>
        protected override void OnEnable()
        {
            Transmitter.instance.AddListener<NativeBackButtonPressedSC>(HandleSC);
            Transmitter.instance.AddListener<LoadPageSC>(HandleSC);
            
            UserDataManager.instance.MasterUserData.GetTransactionHistory(OnReceivedTransactionInfo, null);
        }

        protected override void OnDisable()
        {
            Transmitter.instance.RemoveListener<NativeBackButtonPressedSC>(HandleSC);
            Transmitter.instance.RemoveListener<LoadPageSC>(HandleSC);
        }

        /// <summary>
        /// Passes false so the handler does not resend the message it is handling, which would
        /// reach this listener again.
        /// </summary>
        public void HandleSC(NativeBackButtonPressedSC command)
        {
            if (IsShowing)
            {
                OnBackPressed(false);
            }
        }

        /// <summary>
        /// Stores this page's audio asset map, or logs an error on a null payload; the indicator is
        /// hidden either way.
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

            PreloadAudioButtons();
        }
        
        /// <summary>
        /// A null transactionHistory is ignored. Example: with 3 rows shown, a response of 5
        /// destroys the 3 rows and builds 5, while a response of 3 or 2 leaves the rows unchanged.
        /// </summary>
        private void OnReceivedTransactionInfo(GetTransactionHistory payload)
        {
            if (payload.transactionHistory != null)
            {
                if (m_transactionHistoryItems == null ||
                    (m_transactionHistoryItems != null && payload.transactionHistory.Count > m_transactionHistoryItems.Count))
                {
                    //only destroy if we have more items from payload
                    if (m_transactionHistoryItems != null &&
                        payload.transactionHistory.Count > m_transactionHistoryItems.Count)
                    {
                        // Children are copied into a list first and destroyed afterwards, rather
                        // than inside the Transform enumeration.
                        List<GameObject> removableItems = new List<GameObject>();
                        foreach (Transform child in m_transactionsContainer)
                        {
                            removableItems.Add(child.gameObject);
                        }
                        for (int i = 0; i < removableItems.Count; i++)
                        {
                            if (removableItems[i] != m_transactionsContainer.gameObject)
                            {
                                Destroy(removableItems[i]);
                            }
                        }

                        removableItems.Clear();
                        m_transactionHistoryItems.Clear();
                    }

                    // The list is stored before the prefab check, so a response that arrives while
                    // m_prefabString is still empty records the count but builds no rows.
                    m_transactionHistoryItems = payload.transactionHistory;

                    if (m_transactionHistoryItems == null || m_transactionHistoryItems.Count == 0 ||
                        string.IsNullOrEmpty(m_prefabString))
                    {
                        return;
                    }

                    // Null entries are skipped. Each other entry loads the prefab from Resources,
                    // fills it in, then parents it with worldPositionStays false so the
                    // container's layout places it.
                    for (int i = 0; i < m_transactionHistoryItems.Count; i++)
                    {
                        TransactionHistory temp = m_transactionHistoryItems[i];
                        if (temp == null)
                        {
                            continue;
                        }

                        GameObject histItemPrefab = Instantiate(Resources.Load(m_prefabString) as GameObject);
                        TransactionItem  transactionItem = histItemPrefab.GetComponent<TransactionItem>();
                        transactionItem.Initialize(temp);
                        histItemPrefab.transform.SetParent(m_transactionsContainer, false);
                        
                    }
                }
            }
        }

        /// <summary>
        /// Only "BackButton" and "CustomerSupport" children get tap actions; += would attach twice
        /// if called twice for one child.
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
        /// Apart from logging when the map is null, this only hides the progress indicator.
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

        /// <summary>
        /// Always requests the history again first, so coming back can pick up new transactions;
        /// sendEvent only controls the broadcast.
        /// </summary>
        private void OnBackPressed(bool sendEvent = true)
        {
            Debug.Log("Back button pressed");
            UserDataManager.instance.MasterUserData.GetTransactionHistory(OnReceivedTransactionInfo, null);
            
            if (sendEvent)
            {
                Transmitter.instance.Send(new NativeBackButtonPressedSC());
                
            }
        }
    }
}

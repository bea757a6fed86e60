/*
 * Builds and runs a purchase-confirmation modal that shows one or several store items. Create
 * picks a prefab by item count, adds this component, calls Setup and hides the result, so the
 * caller must call Show later to play the opening voice-over. Setup finds child components by
 * hierarchy path, puts pointer handlers on both buttons, the close tab and the background blocker,
 * copies the parameter text and callbacks, and builds one PurchaseCompleteModalItemRow per item.
 * Every button or close tap sends analytics and then calls Close. Close stops the voice-over,
 * closes the base modal, and then Cleanup unsubscribes handlers, cleans each row and nulls the
 * services and parameters, so Setup must run before Show and Close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CYDAVIK.Store.Interface;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Core.V1.UI;

namespace CYDAVIK.Shopping.V1
{
    /// <summary>
    /// A modal for displaying purchase status. Inherits from Modal.
    /// </summary>
    public class PurchaseCompleteModal : Modal
    {
        /// <summary>
        /// Describes parameters used by this Modal. See the base Modal class for details about standard Modal parameters.
        /// </summary>
        public class PurchaseCompleteModalParameters: Modal.Parameters
        {
            /// <summary>
            /// A message to display after the PurchaseCompleteModalParameters.message text. Used in multiple item PurchaseInfoModal
            /// to specify which ticket prices are contained within the PurchaseCompleteModalParameters.message. Example: &gt;For these &lt;ticket icon&gt;&gt;s.
            /// </summary>
            public string ticketTotalMessage;

            /// <summary>
            /// The path passed to the audio player to play a message when the modal is shown.
            /// </summary>
            public string m_showVO;
            
            /// <summary>
            /// A list of items the player is purchasing.
            /// </summary>
            public List<IItemSku> itemsToShow;
            
			/// <summary>
            /// A tag used to group sounds played about the item.
            /// </summary>
            public string audioTag;
			
            /// <summary>
            /// A tag, or Id of the various sound assets for this modal.
            /// </summary>
            public string mainVOAudioID;
			
            /// <summary>
            /// The string that is passed to audio when you tap the "go to " button. Used by audio manager.
            /// </summary>
            public string m_goToVO;
            
            /// <summary>
            /// The text displayed at left button.
            /// </summary>
            public string m_goToText;

            /// <summary>
            /// The delegate called at left button.
            /// </summary>
            public Action m_goToCallback;

            /// <summary>
            /// The string that is passed to audio when you tap the "continue shopping" button. Used by audio manager.
            /// </summary>
            public string m_continueShoppingVO;
            
            /// <summary>
            /// The text displayed at right button.
            /// </summary>
            public string m_continueShoppingText;

            /// <summary>
            /// The delegate called at right button.
            /// </summary>
            public Action m_continueShoppingCallback;
        }
        
#region Path strings
        /// <summary>
        /// Paths are relative to the modal root. Awake and SetupComponents look them up; the scroll
        /// rect and total price paths are used only for a multi-item purchase, and the item group
        /// path only for a single item.
        /// </summary>
        private static readonly string PATH_BLOCKER                = "BG_Overlay";
        private static readonly string PATH_BUTTON_CLOSE           = "ScaleAnchor/Modal UI/CloseTab";
        private static readonly string PATH_CANVAS_GROUP           = "ScaleAnchor/Modal UI";
        private static readonly string PATH_TITLE                  = "ScaleAnchor/Modal UI/ModalTitle";
        private static readonly string PATH_RIGHT_BUTTON           = "ScaleAnchor/Modal UI/Right Button";
        private static readonly string PATH_LEFT_BUTTON            = "ScaleAnchor/Modal UI/Left Button";
        private static readonly string PATH_RIGHT_BUTTON_TEXT      = "ScaleAnchor/Modal UI/Right Button/Text";
        private static readonly string PATH_LEFT_BUTTON_TEXT       = "ScaleAnchor/Modal UI/Left Button/Text";
        private static readonly string PATH_MESSAGE                = "ScaleAnchor/Modal UI/ModalMessage";
        private static readonly string PATH_SCROLLRECT             = "ScaleAnchor/Modal UI/MultiItemGroup";
        private static readonly string PATH_TOTAL_PRICE_LABEL      = "ScaleAnchor/Modal UI/GroupPriceTotal/TotalPrice";
        private static readonly string PATH_TOTAL_PRICE            = "ScaleAnchor/Modal UI/GroupPriceTotal/ItemTicket/ItemPrice";
        private static readonly string PATH_ITEM_GROUP             = "ScaleAnchor/Modal UI/ItemGroup";

        /// <summary>
        /// Applied to rows with an odd index (the second, fourth and so on) in the multi-item list
        /// to give alternating backgrounds.
        /// </summary>
        private static readonly Color ZEBRA_STRIPE_COLOR           = new Color32(254, 254, 245, 255);

        /// <summary>
        /// Resources paths. Create picks the multiple-item prefab when itemsToShow has more than
        /// one entry and the single one otherwise; the row prefab fills the multi-item scroll list
        /// and the item-for-sale prefab fills the single-item group.
        /// </summary>
        private static readonly string SINGLE_PREFAB_NAME          = "!PrefabsForBuildOnly/PurchaseInfoModal";
        private static readonly string MULTIPLE_PREFAB_NAME        = "!PrefabsForBuildOnly/PurchaseOutfitCompleteModal";
        private static readonly string ITEM_ROW_PREFAB_NAME        = "!PrefabsForBuildOnly/ItemLineComplete";
        private static readonly string ITEM_FOR_SALE_PREFAB_NAME   = "!PrefabsForBuildOnly/ItemForSale";
#endregion

        /// <summary>
        /// Wraps one instantiated row GameObject for one item. The constructor finds its label and
        /// image, writes the item name, starts the image load and attaches tap handlers; Cleanup
        /// undoes the handlers, audio and texture load.
        /// </summary>
        protected class PurchaseCompleteModalItemRow
        {
#region Path strings
            private static readonly string PATH_IMAGE_MULTIPLE         = "ItemImage";
            private static readonly string PATH_NAME_LABEL_MULTIPLE    = "ItemName";

            /// <summary>
            /// The single layout uses the same image and name paths as the multi layout, plus two
            /// children under the name that SetReferences toggles.
            /// </summary>
            private static readonly string PATH_IMAGE_SINGLE           = "ItemImage";
            private static readonly string PATH_NAME_LABEL_SINGLE      = "ItemName";
            private static readonly string PATH_PURCHASED_SINGLE       = "ItemName/PurchaseComplete";
            private static readonly string PATH_TICKET_SINGLE          = "ItemName/ItemTicket";
#endregion
            private string itemAudioTag;
            /// <summary>
            /// Holds the resolved image path so that Cleanup unloads exactly the path LoadTexture
            /// was given.
            /// </summary>
            private string FullPath = string.Empty;
            private GameObject _container;
            private IStoreImageService _imageService;
            private IStoreAudioService _audioService;
            private IItemSku _item;
            private Image _itemImage;
            private TextMeshProUGUI _nameLabel;
            /// <summary>
            /// Chooses which path set SetReferences uses and which sprite pivot LoadImageSuccess
            /// applies.
            /// </summary>
            private bool multipleItemPurchase;
            private PointerEventHandler _itemImagePointerHandler;
            private PointerEventHandler _itemNamePointerHandler;
           
            public PurchaseCompleteModalItemRow(GameObject container, IItemSku item, IStoreImageService imageService, IStoreAudioService audioService, string audioTag, bool multipleItem)
            {
                _container = container;
                _imageService = imageService;
                _audioService = audioService;
                _item = item;
                itemAudioTag = audioTag;
                multipleItemPurchase = multipleItem;
                // SetReferences must run first because it assigns _itemImage and _nameLabel, which
                // SetPointerEvents adds handlers to.
                SetReferences();
                SetPointerEvents();
            }

            private void SetReferences()
            {
                if (multipleItemPurchase)
                {
                    _nameLabel = _container.transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_NAME_LABEL_MULTIPLE);
                    _itemImage = _container.transform.FindObjectGetComponent<Image>(PATH_IMAGE_MULTIPLE);
                }
                else
                {
                    _nameLabel = _container.transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_NAME_LABEL_SINGLE);
                    Image purchasedTicket = _container.transform.FindObjectGetComponent<Image>(PATH_PURCHASED_SINGLE);
                    Image itemTicket = _container.transform.FindObjectGetComponent<Image>(PATH_TICKET_SINGLE);
                    // In the single-item layout the PurchaseComplete child is switched on and the
                    // ItemTicket price child switched off.
                    purchasedTicket.gameObject.SetActive(true);
                    itemTicket.gameObject.SetActive(false);
                    _itemImage = _container.transform.FindObjectGetComponent<Image>(PATH_IMAGE_SINGLE);
                }
                _nameLabel.SetText(_item.item.name);
                // The image load starts here, in the constructor, before the caller parents the
                // row under the modal.
                LoadImage();
            }

            private void SetPointerEvents()
            {
                // A new PointerEventHandler goes on both the image and the label, so tapping
                // either one runs OnItemTap; Cleanup unsubscribes both.
                _itemImagePointerHandler = _itemImage.gameObject.AddComponent<PointerEventHandler>();
                _itemImagePointerHandler.OnTapAction += OnItemTap;

                _itemNamePointerHandler = _nameLabel.gameObject.AddComponent<PointerEventHandler>();
                _itemNamePointerHandler.OnTapAction += OnItemTap;
            }

            private void OnItemTap()
            {
                // The item's audioPath is passed as both path and id, which is why Cleanup can
                // stop the sound by that same value.
                _audioService.PlayRolloverSoundByPath(_item.audioPath, _item.audioPath, itemAudioTag);
            }
            private void LoadImage()
            {
                FullPath = _imageService.GetFullPath(_item.storeImage);
                _imageService.LoadTexture(FullPath, _itemImage, LoadImageSuccess, LoadImageFail, false);
            }

            /// <summary>
            /// The rect covers the whole texture, for example Rect(0, 0, 256, 128) for a 256x128
            /// image. The pivot is normalized: (0, 1) is top-left for multi-item rows and (0, 0.5)
            /// is middle-left for the single item.
            /// </summary>
            private void LoadImageSuccess(Texture2D texture)
            {
                if(multipleItemPurchase)
                {
                    _itemImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 1));
                }
                else
                {
                    _itemImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0.5f));
                }
            }

            private void LoadImageFail(string value)
            {
                // Only logs the item name and the service's message; the image keeps whatever
                // sprite the prefab had.
                Debug.LogErrorFormat("Failed to download item image {0}: {1}", _item.item.name, value);
            }

            /// <summary>
            /// Must be called before the row is dropped. It unsubscribes both taps, stops and
            /// releases the row's audio, and unloads the texture with the same path and callbacks
            /// used to load it. It then nulls the services, so the row cannot be used after this.
            /// </summary>
            public void Cleanup()
            {
                _itemImagePointerHandler.OnTapAction -= OnItemTap;
                _itemNamePointerHandler.OnTapAction -= OnItemTap;
                _audioService.StopSoundById(_item.audioPath);
                _audioService.ReleaseSoundByTag(itemAudioTag);
                _imageService.UnloadTexture(FullPath, _itemImage, LoadImageSuccess, LoadImageFail);
                _imageService = null;
                _audioService = null;
                FullPath = string.Empty;
            }
        }

        /// <summary>
        /// Recreated in Setup and walked by Cleanup so that every row's Cleanup runs.
        /// </summary>
        private List<PurchaseCompleteModalItemRow> itemRows;
        /// <summary>
        /// These public references are overwritten by the path lookups in SetupComponents, whatever
        /// the inspector had assigned.
        /// </summary>
        public GameObject m_blocker;
        public Button m_closeButton;

#pragma warning disable 0618

        public TextMeshProButton m_goToButton;

#pragma warning restore 0618

        public TextMeshProButton m_continueShoppingButton;
        public TextMeshProUGUI m_goToButtonText;
        public TextMeshProUGUI m_continueShoppingButtonText;
        /// <summary>
        /// Copied from the parameters in SetupParameters and invoked with ?.Invoke, so a null
        /// callback just skips straight to Close.
        /// </summary>
        public Action GoToAction;
        public Action ContinueShoppingAction;
        public TextMeshProUGUI m_ticketTotal;
        public TextMeshProUGUI m_ticketMessage;
        private ScrollRect m_scrollRect;
        private GameObject m_itemForSaleArea;
        private IStoreAnalyticsService _analyticsService;
        private IStoreImageService _imageService;
        private IStoreAudioService _audioService;
        /// <summary>
        /// True when itemsToShow has more than one entry. Setup sets it before SetupComponents,
        /// which depends on it to decide which paths to look up.
        /// </summary>
        private bool multipleItemPurchase;
        private PointerEventHandler leftButtonHandler;
        private PointerEventHandler rightButtonHandler;
        private PointerEventHandler closeButtonHandler;
        private PointerEventHandler blockerHandler;
        private PurchaseCompleteModalParameters paramData;

        protected override void Awake()
        {
            // Assigned before base.Awake so that the canvas group is already set when the base
            // modal's Awake runs.
            m_canvasGroup = transform.FindObjectGetComponent<CanvasGroup>(PATH_CANVAS_GROUP);
            base.Awake();
        }

        /// <summary>
        /// Hold only plays the button's voice-over, when one is configured; the action itself runs
        /// on tap.
        /// </summary>
        protected void OnRightButtonHold()
        {
            if (!string.IsNullOrEmpty(paramData.m_continueShoppingVO))
            {
                _audioService.PlaySoundById(paramData.m_continueShoppingVO, null, null, false);
            }
        }

        protected void OnLeftButtonHold()
        {
            if (!string.IsNullOrEmpty(paramData.m_goToVO))
            {
                _audioService.PlaySoundById(paramData.m_goToVO, null, null, false);
            }
        }

        /// <summary>
        /// Order: a cancel page view, then the click event for the current layout, then the
        /// caller's callback, then Close. The callback runs before Cleanup nulls paramData and the
        /// services.
        /// </summary>
        protected void OnRightButton()
        {
            _analyticsService.SendPageViewModalCancel();
        
            if (multipleItemPurchase)
            {
                _analyticsService.SendClickModalPurchaseCompleteContinueShopping();
            }
            else
            {
                _analyticsService.SendClickModalPurchaseCompleteSingleContinueShopping();
            }
            
            ContinueShoppingAction?.Invoke();
            
            // Close runs this class's override, which performs audio stop and cleanup.
            Close();
        }

        protected void OnLeftButton()
        {
            _analyticsService.SendPageViewModalCancel();
            
            if (multipleItemPurchase)
            {
                _analyticsService.SendClickModalPurchaseCompleteGoTo();
            }
            else
            {
                _analyticsService.SendClickModalPurchaseCompleteSingleGoTo();
            }
            
            GoToAction?.Invoke();
            
            Close();
        }

        /// <summary>
        /// Both the close tab and the background blocker route here, so tapping outside the panel
        /// dismisses the modal without invoking either callback.
        /// </summary>
        protected void OnCloseButton()
        {
            _analyticsService.SendPageViewModalCancel();
            Close();
        }

        /// <summary>
        /// itemsToShow must be non-null with at least one entry. Three items take the multi path;
        /// one item takes the single path; an empty list makes multipleItemPurchase false, and
        /// itemsToShow[0] then throws.
        /// </summary>
        public void Setup(PurchaseCompleteModalParameters param, IStoreAnalyticsService analyticsService, IStoreImageService imageService, IStoreAudioService audioService)
        {
            _analyticsService = analyticsService;
            _imageService = imageService;
            _audioService = audioService;
            paramData = param;
            // Computed before SetupComponents, which picks its lookups from this flag.
            // SetupParameters then writes to m_ticketMessage, which is found only in the multi
            // layout.
            multipleItemPurchase = paramData.itemsToShow.Count > 1;
            SetupComponents();
            SetupButtons();
            SetupParameters();

            itemRows = new List<PurchaseCompleteModalItemRow>();
            if(multipleItemPurchase)
            {
                SetupPurchasedItems(param.itemsToShow);
            }
            else
            {
                SetupPurchasedItem(param.itemsToShow[0]);
            }
        }

        protected void SetupComponents()
        {
            m_blocker = transform.FindGameObject(PATH_BLOCKER);
            m_closeButton = transform.FindObjectGetComponent<Button>(PATH_BUTTON_CLOSE);
            m_goToButton = transform.FindObjectGetComponent<TextMeshProButton>(PATH_LEFT_BUTTON);
            m_continueShoppingButton = transform.FindObjectGetComponent<TextMeshProButton>(PATH_RIGHT_BUTTON);
            m_goToButtonText = transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_LEFT_BUTTON_TEXT);
            m_continueShoppingButtonText = transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_RIGHT_BUTTON_TEXT);
            m_messagePro = transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_MESSAGE);
            m_titlePro = transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_TITLE);

            if(multipleItemPurchase)
            {
                m_scrollRect = transform.FindObjectGetComponent<ScrollRect>(PATH_SCROLLRECT);
                m_ticketTotal = transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_TOTAL_PRICE);
                m_ticketMessage = transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_TOTAL_PRICE_LABEL);
            }
            else
            {
                m_itemForSaleArea = transform.FindGameObject(PATH_ITEM_GROUP);
            }

            // Labels are set before the canvas update so that the measured sizes reflect the new
            // text.
            m_goToButtonText.SetText(paramData.m_goToText);
            m_continueShoppingButtonText.SetText(paramData.m_continueShoppingText);

            //Adjust Button widths to the larger of the two buttons.
            Canvas.ForceUpdateCanvases();
            //Now get the rectTransform for both buttons.
            RectTransform transformLeft = m_goToButton.GetComponent<RectTransform>();
            RectTransform transformRight = m_continueShoppingButton.GetComponent<RectTransform>();
            //Update size delta of preferred width for smaller button
            if (transformLeft != null && transformRight != null)
            {
                // Widens the narrower button to match the wider one. If left is 180 and right is
                // 140, the right LayoutElement gets a preferredWidth of 180; on a tie the else
                // branch sets left to the equal right width. A button with no LayoutElement is
                // left unchanged.
                if (transformLeft.sizeDelta.x > transformRight.sizeDelta.x)
                {
                    LayoutElement element = transformRight.gameObject.GetComponent<LayoutElement>();
                    if(element != null)
                        element.preferredWidth = transformLeft.sizeDelta.x; //float
                }
                else
                {
                    LayoutElement element = transformLeft.gameObject.GetComponent<LayoutElement>();
                    if (element != null)
                        element.preferredWidth = transformRight.sizeDelta.x;
                }
            }
        }

        protected void SetupButtons()
        {
            // Makes sure onClick does not hold this OnRightButton listener, so the tap reaches it
            // only through the pointer handler added below.
            m_continueShoppingButton.onClick.RemoveListener(OnRightButton);
            
            // Adds fresh handler components on each Setup call. Cleanup removes the subscriptions
            // but not the components.
            leftButtonHandler = m_goToButton.gameObject.AddComponent<PointerEventHandler>();
            rightButtonHandler = m_continueShoppingButton.gameObject.AddComponent<PointerEventHandler>();
            closeButtonHandler = m_closeButton.gameObject.AddComponent<PointerEventHandler>();
            blockerHandler = m_blocker.gameObject.AddComponent<PointerEventHandler>();
            leftButtonHandler.OnHoldAction += OnLeftButtonHold;
            rightButtonHandler.OnHoldAction += OnRightButtonHold;
            rightButtonHandler.OnTapAction += OnRightButton;
            leftButtonHandler.OnTapAction += OnLeftButton;
            closeButtonHandler.OnTapAction += OnCloseButton;
            blockerHandler.OnTapAction += OnCloseButton;
        }

        protected void SetupParameters()
        {
            // The title and message come from the base Modal parameters; the ticket label exists
            // only in the multi layout.
            m_titlePro.SetText(paramData.m_title);
            
            if(multipleItemPurchase)
            {
                m_ticketMessage.SetText(paramData.ticketTotalMessage);
            }

            m_messagePro.SetText(paramData.m_message);

            ContinueShoppingAction = paramData.m_continueShoppingCallback;

            GoToAction = paramData.m_goToCallback;
        }

        /// <summary>
        /// Sums item.item.tickets over all rows for the total label. For items of 5, 10 and 0
        /// tickets the total is 15, rows 0 and 2 keep the prefab color, and row 1 gets the stripe.
        /// </summary>
        protected void SetupPurchasedItems(List<IItemSku> purchasedItems)
        {
            int totalTickets = 0;
            IItemSku item;
            GameObject itemRowGO;
            for (int i = 0; i < purchasedItems.Count; i++)
            {
                item = purchasedItems[i];
                totalTickets = totalTickets + item.item.tickets;
                // Each row is named after its item and added to itemRows before parenting, so its
                // image load has already started.
                itemRowGO = Instantiate(Resources.Load(ITEM_ROW_PREFAB_NAME)) as GameObject;
                itemRowGO.name = item.item.name;
                itemRows.Add(new PurchaseCompleteModalItemRow(itemRowGO, item, _imageService, _audioService, paramData.audioTag, multipleItemPurchase));
                // The false argument keeps the prefab's local layout values instead of preserving
                // its world position under the scroll content.
                itemRowGO.transform.SetParent(m_scrollRect.content, false);

                if(i % 2 != 0)
                {
                    //If we are on an odd row, set the BG to be the zebra stripe color
                    itemRowGO.GetComponent<Image>().color = ZEBRA_STRIPE_COLOR;
                }
            }
            m_ticketTotal.SetText(totalTickets.ToString());
        }

         /// <summary>
         /// A single item uses the item-for-sale prefab placed under the item group, not the scroll
         /// list.
         /// </summary>
         protected void SetupPurchasedItem(IItemSku purchasedItem)
        {
            GameObject itemRowGO = Instantiate(Resources.Load(ITEM_FOR_SALE_PREFAB_NAME)) as GameObject;
            itemRowGO.name = purchasedItem.item.name;
            itemRows.Add(new PurchaseCompleteModalItemRow(itemRowGO, purchasedItem, _imageService, _audioService, paramData.audioTag, multipleItemPurchase));
            itemRowGO.transform.SetParent(m_itemForSaleArea.transform, false);
        }

        /// <summary>
        /// Unsubscribes every handler and cleans each row, then releases the modal's audio tag
        /// while paramData is still set, and only after that nulls the services and parameters.
        /// </summary>
        private void Cleanup()
        {
            leftButtonHandler.OnHoldAction -= OnLeftButtonHold;
            rightButtonHandler.OnHoldAction -= OnRightButtonHold;
            rightButtonHandler.OnTapAction -= OnRightButton;
            leftButtonHandler.OnTapAction -= OnLeftButton;
            closeButtonHandler.OnTapAction -= OnCloseButton;
            blockerHandler.OnTapAction -= OnCloseButton;

            for (int i = 0; i < itemRows.Count; i++)
            {
                itemRows[i].Cleanup();
            }

            _audioService.ReleaseSoundByTag(paramData.audioTag);
            _analyticsService = null;
            _imageService = null;
            _audioService = null;
            paramData = null;
        }   

        public override void Close()
        {
            // Runs before Cleanup because it reads paramData and _audioService, which Cleanup sets
            // to null.
            StopAudioVO();
            
            base.Close();
            Cleanup();
        }

        public override void Show()
        {
            // The voice-over starts only after the base modal is shown.
            base.Show();
            PlayAudioVO();
        }

        public static PurchaseCompleteModal Create(Transform parent, PurchaseCompleteModalParameters param, IStoreAnalyticsService analyticsService, IStoreImageService imageService, IStoreAudioService audioService)
        {
            // More than one item selects the outfit-complete prefab, and exactly one selects the
            // info prefab.
            string prefabName = param.itemsToShow.Count > 1 ? MULTIPLE_PREFAB_NAME : SINGLE_PREFAB_NAME;
            var newModal = Instantiate(Resources.Load(prefabName)) as GameObject;
            var component = newModal.AddComponent<PurchaseCompleteModal>();
            newModal.transform.SetParent(parent, false);
            // Setup runs before Hide, so the caller gets a fully built but hidden modal and must
            // call Show.
            component.Setup(param, analyticsService, imageService, audioService);
            component.Hide();
            return component;
        }

        private void PlayAudioVO()
        {
            if (!string.IsNullOrEmpty(paramData.m_showVO))
            {
                // m_showVO is the path to play and mainVOAudioID is passed for both the other
                // arguments; StopAudioVO stops by that id.
                _audioService.PlayContentSoundByPath(paramData.m_showVO, paramData.mainVOAudioID, paramData.mainVOAudioID);
            }
        }

        private void StopAudioVO()
        {
            // Uses the same condition as PlayAudioVO, so a stop is attempted only when a show
            // voice-over was configured.
            if (!string.IsNullOrEmpty(paramData.m_showVO))
            {
                _audioService.StopSoundById(paramData.mainVOAudioID);
            }
        }
    }
}

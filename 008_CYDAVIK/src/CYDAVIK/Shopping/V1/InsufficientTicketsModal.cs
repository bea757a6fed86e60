/*
 * Builds and runs a store modal that lists one or more item SKUs the player lacks tickets for,
 * with a close option, an earn-tickets button, a close tab and a tap-to-close backdrop. Create
 * loads a single-item or multi-item prefab based on the item count, attaches this component, runs
 * Setup and hides the result until Show is called. Setup finds child objects by path, wires
 * pointer handlers, fills texts and builds one row wrapper per item; each row loads its image and
 * plays item audio when tapped. Show plays the optional voice-over, and Close stops it, closes the
 * base modal, then unsubscribes everything, cleans up the rows and drops the services and
 * parameters.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.Interface;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Shopping.V1
{
    public class InsufficientTicketsModal : Modal
    {
        /// <summary>
        /// Child paths are resolved relative to the modal root; taps on the blocker overlay are
        /// routed to OnCloseButton.
        /// </summary>
        private static readonly string PATH_BLOCKER = "BG_Overlay";

		/// <summary>
		/// The left button is the close option and the right button is earn tickets; every path
		/// here is looked up in SetupComponents.
		/// </summary>
		private static readonly string PATH_BUTTON_CLOSE    	= "ScaleAnchor/Modal UI/CloseTab";
        private static readonly string PATH_CANVAS_GROUP	    = "ScaleAnchor/Modal UI";
        private static readonly string PATH_TITLE   	        = "ScaleAnchor/Modal UI/ModalTitle";
        private static readonly string PATH_RIGHT_BUTTON	    = "ScaleAnchor/Modal UI/Right Button";
        private static readonly string PATH_LEFT_BUTTON	        = "ScaleAnchor/Modal UI/Left Button";
        private static readonly string PATH_RIGHT_BUTTON_TEXT   = "ScaleAnchor/Modal UI/Right Button/Text";
        private static readonly string PATH_LEFT_BUTTON_TEXT	= "ScaleAnchor/Modal UI/Left Button/Text";
        private static readonly string PATH_MESSAGE		        = "ScaleAnchor/Modal UI/ModalMessage";
        /// <summary>
        /// The scroll rect and both total-price paths are looked up only in the multi-item layout.
        /// </summary>
        private static readonly string PATH_SCROLLRECT	        = "ScaleAnchor/Modal UI/MultiItemGroup";

        private static readonly string PATH_TOTAL_PRICE_LABEL   = "ScaleAnchor/Modal UI/GroupPriceTotal/TotalPrice";
        private static readonly string PATH_TOTAL_PRICE         = "ScaleAnchor/Modal UI/GroupPriceTotal/ItemTicket/ItemPrice";

        /// <summary>
        /// The item group is looked up only in the single-item layout, where the one item row is
        /// parented.
        /// </summary>
        private static readonly string PATH_ITEM_GROUP          = "ScaleAnchor/Modal UI/ItemGroup";
		
        /// <summary>
        /// Applied to rows with odd indices, so the second, fourth and later rows get the stripe.
        /// </summary>
        private static readonly Color   ZEBRA_STRIPE_COLOR      = new Color32(254, 254, 245, 255);

        /// <summary>
        /// Resources paths: Create picks MULTIPLE_PREFAB_NAME when itemsToShow has more than one
        /// entry and SINGLE_PREFAB_NAME otherwise.
        /// </summary>
        private static readonly string  SINGLE_PREFAB_NAME      = "!PrefabsForBuildOnly/PurchaseInfoModal";
        private static readonly string  MULTIPLE_PREFAB_NAME    = "!PrefabsForBuildOnly/PurchaseOutfitInfoModal";
        /// <summary>
        /// The item-line prefab is used for each row of the multi-item list, and the item-for-sale
        /// prefab for the single item.
        /// </summary>
        private static readonly string  ITEM_ROW_PREFAB_NAME    = "!PrefabsForBuildOnly/ItemLine";
        private static readonly string  ITEM_FOR_SALE_PREFAB_NAME    = "!PrefabsForBuildOnly/ItemForSale";

        /// <summary>
        /// m_title and m_message are read from the base Parameters in SetupParameters. itemsToShow
        /// must hold at least one entry, because the single-item path indexes element zero.
        /// </summary>
        public class InsufficientTicketsModalParameters : Parameters
        {
            /// <summary>
            /// Shown only in the multi-item layout, next to the summed ticket total.
            /// </summary>
            public string ticketTotalMessage;
            /// <summary>
            /// Each voice-over id or path here is skipped when null or empty.
            /// </summary>
            public string m_showVO;
            public string m_closeButtonVO;
            public string m_earnTicketsButtonVO;
            public string m_closeButtonText;
            public string m_rightButtonText;
            /// <summary>
            /// Copied into CloseOptionAction and EarnTicketsAction by SetupParameters; either may
            /// be null.
            /// </summary>
            public Action m_closeButtonCallback;
            public Action m_earnTicketsButtonCallback;
            public List<IItemSku> itemsToShow;
            /// <summary>
            /// Passed to every row and released in Cleanup, so all item sounds played under it are
            /// freed together.
            /// </summary>
            public string audioTag;
            public string mainVOAudioID;
        }

        /// <summary>
        /// Filled during Setup and walked in Cleanup so that each row can unhook its handlers and
        /// free its texture.
        /// </summary>
        private List<InsufficientTicketsModalItemRow> itemRows;
        /// <summary>
        /// SetupComponents reassigns these public references by path lookup, so values set in the
        /// inspector are overwritten.
        /// </summary>
        public GameObject               m_blocker;
        public Button                   m_closeButton;
        public TextMeshProButton        m_closeOptionButton;
        public TextMeshProButton        m_earnTicketsButton;
        public TextMeshProUGUI          m_closeOptionButtonText;
		public TextMeshProUGUI          m_earnTicketsButtonText;
		public Action                   CloseOptionAction;
		public Action                   EarnTicketsAction;
        public TextMeshProUGUI          m_ticketTotal;
        public TextMeshProUGUI          m_ticketMessage;

		private ScrollRect              m_scrollRect;
        private GameObject              m_itemForSaleArea;

        //Analytics
        private IStoreAnalyticsService _analyticsService;
        private IStoreImageService _imageService;
        private IStoreAudioService _audioService;

        /// <summary>
        /// Decides which child paths are looked up, which row prefab is loaded and how each row
        /// lays out its image.
        /// </summary>
        private bool multipleItemPurchase = false;

        /// <summary>
        /// Kept so that Cleanup can unsubscribe the same handler instances SetupButtons subscribed
        /// to.
        /// </summary>
        private PointerEventHandler leftButtonHandler;
        private PointerEventHandler rightButtonHandler;
        private PointerEventHandler closeButtonHandler;
        private PointerEventHandler blockerHandler;

        private InsufficientTicketsModalParameters paramData;

        /// <summary>
        /// The canvas group is looked up before base.Awake runs, so it is in place when the base
        /// modal initializes.
        /// </summary>
        protected override void Awake()
        {
            m_canvasGroup = transform.FindObjectGetComponent<CanvasGroup>(PATH_CANVAS_GROUP);
            base.Awake();
        }

        /// <summary>
        /// A hold plays the button's voice-over only; the tap handler runs the action.
        /// </summary>
        protected void OnRightButtonHold()
        {
            if (!string.IsNullOrEmpty(paramData.m_earnTicketsButtonVO))
            {
                _audioService.PlaySoundById(paramData.m_earnTicketsButtonVO);
            }
        }

        protected void OnLeftButtonHold()
        {
            if (!string.IsNullOrEmpty(paramData.m_closeButtonVO))
            {
                _audioService.PlaySoundById(paramData.m_closeButtonVO);
            }
        }

        /// <summary>
        /// Analytics and the callback run before Close, because Close ends in Cleanup, which nulls
        /// the services.
        /// </summary>
        protected void OnRightButton()
        {
            _analyticsService.SendPageViewModalCancel();
            _analyticsService.SendClickModalInsufficientTicketsEarnMoreTickets();
            if (EarnTicketsAction != null)
            {
                EarnTicketsAction();
            }

            Close();
        }

        protected void OnLeftButton()
		{
			_analyticsService.SendPageViewModalCancel();
			_analyticsService.SendClickModalInsufficientTicketsClose();
			if(CloseOptionAction != null)
			{
				CloseOptionAction();
			}

			Close();
		}

		/// <summary>
		/// Used by both the close tab and the blocker, and it runs no caller callback.
		/// </summary>
		protected void OnCloseButton()
		{
			_analyticsService.SendPageViewModalCancel();
			Close();
		}

		/// <summary>
		/// The order matters: multipleItemPurchase is set first because SetupComponents chooses its
		/// paths from it. Buttons and texts need those lookups, and itemRows must exist before any
		/// rows are added. For example, three items use the scroll-rect rows, while one item uses
		/// the item group.
		/// </summary>
		public void Setup(InsufficientTicketsModalParameters param,
            IStoreAnalyticsService analyticsService,
            IStoreImageService imageService, IStoreAudioService audioService)
        {
			_analyticsService = analyticsService;
            _imageService = imageService;
            _audioService = audioService;
            paramData = param;
            // With an empty list this is false, and the single-item branch then indexes element
            // zero of an empty list, which throws.
            multipleItemPurchase = paramData.itemsToShow.Count > 1;

            SetupComponents();
			SetupButtons();
            SetupParameters();

            itemRows = new List<InsufficientTicketsModalItemRow>();

            if (multipleItemPurchase)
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
            m_closeOptionButton = transform.FindObjectGetComponent<TextMeshProButton>(PATH_LEFT_BUTTON);
            m_earnTicketsButton = transform.FindObjectGetComponent<TextMeshProButton>(PATH_RIGHT_BUTTON);
            m_closeOptionButtonText = transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_LEFT_BUTTON_TEXT);
            m_earnTicketsButtonText = transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_RIGHT_BUTTON_TEXT);
            m_messagePro = transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_MESSAGE);
            m_titlePro = transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_TITLE);

            // Only one layout's extra parts are looked up, so the other layout's fields stay null.
            if (multipleItemPurchase)
            {
                m_scrollRect = transform.FindObjectGetComponent<ScrollRect>(PATH_SCROLLRECT);
                m_ticketTotal = transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_TOTAL_PRICE);
                m_ticketMessage = transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_TOTAL_PRICE_LABEL);
            }
            else
            {
                m_itemForSaleArea = transform.FindGameObject(PATH_ITEM_GROUP);
            }
             
			// The texts are set before the forced canvas update so that the buttons' sizes can
			// reflect them.
			m_closeOptionButtonText.SetText(paramData.m_closeButtonText);
			m_earnTicketsButtonText.SetText(paramData.m_rightButtonText);

			// Refresh layout so the button sizes reflect the new texts
			Canvas.ForceUpdateCanvases(); 

			// Equalizes the two buttons: the narrower one's LayoutElement gets the wider one's
			// width as its preferred width. For example, left 180 and right 140 gives the right
			// button a preferred width of 180. Equal widths fall through to the else branch, and a
			// missing LayoutElement skips the step.
			RectTransform leftRect = m_closeOptionButton.GetComponent<RectTransform>();
			RectTransform rightRect = m_earnTicketsButton.GetComponent<RectTransform>();
            if (leftRect != null &&
				rightRect != null)
            {  
                if (leftRect.sizeDelta.x > rightRect.sizeDelta.x)
                {
                    LayoutElement le = rightRect.gameObject.GetComponent<LayoutElement>();
                    if(le != null)
						le.preferredWidth = leftRect.sizeDelta.x;
					
                }
                else
                {
                    LayoutElement le = leftRect.gameObject.GetComponent<LayoutElement>();
					if(le != null)
						le.preferredWidth = rightRect.sizeDelta.x;
               }
            }
        }

        protected void SetupButtons()
        {
			// Removes OnRightButton from onClick so that tap input reaches the handlers only
			// through the PointerEventHandler components added below.
			m_earnTicketsButton.onClick.RemoveListener(OnRightButton);
            leftButtonHandler = m_closeOptionButton.gameObject.AddComponent<PointerEventHandler>();
            rightButtonHandler = m_earnTicketsButton.gameObject.AddComponent<PointerEventHandler>();
            closeButtonHandler = m_closeButton.gameObject.AddComponent<PointerEventHandler>();
            blockerHandler = m_blocker.gameObject.AddComponent<PointerEventHandler>();

            leftButtonHandler.OnHoldAction += OnLeftButtonHold;
            rightButtonHandler.OnHoldAction += OnRightButtonHold;
			rightButtonHandler.OnTapAction += OnRightButton;
            leftButtonHandler.OnTapAction += OnLeftButton;
			closeButtonHandler.OnTapAction += OnCloseButton;
            // A tap on the backdrop behaves the same as the close tab.
            blockerHandler.OnTapAction += OnCloseButton;
		}

        protected void SetupParameters()
        {
            m_titlePro.SetText(paramData.m_title);

            if (multipleItemPurchase)
            {
                m_ticketMessage.SetText(paramData.ticketTotalMessage);
            }

            m_messagePro.SetText(paramData.m_message);
			
			// Either action may be null; the button handlers check for null before invoking.
			EarnTicketsAction = paramData.m_earnTicketsButtonCallback;
			CloseOptionAction = paramData.m_closeButtonCallback;
		}

        /// <summary>
        /// Sums ticket costs while building rows. For example, costs 30, 45 and 10 make three rows,
        /// with row index 1 striped, and a total of 85.
        /// </summary>
        protected void SetupPurchasedItems(List<IItemSku> purchasedItems)
        {
			int totalTickets = 0;
			for(int i = 0; i < purchasedItems.Count; i++)
            {
                IItemSku item = purchasedItems[i];
				totalTickets += item.item.tickets;
                GameObject container = Instantiate(Resources.Load(ITEM_ROW_PREFAB_NAME)) as GameObject;
                container.name = item.item.name;
                itemRows.Add(new InsufficientTicketsModalItemRow(container, item,
                _imageService, _audioService, paramData.audioTag,multipleItemPurchase));
                // Passing false keeps the prefab's local layout values relative to the scroll
                // content rather than preserving world position.
                container.transform.SetParent(m_scrollRect.content, false);
                
                // Color every other row.
                if(i % 2 != 0)
                {
                    container.GetComponent<Image>().color = ZEBRA_STRIPE_COLOR;
                }
			}

			m_ticketTotal.SetText(totalTickets.ToString());
        }

        /// <summary>
        /// The single layout builds one row under the item group and shows no total.
        /// </summary>
        protected void SetupPurchasedItem(IItemSku purchasedItem)
        {
            GameObject container = Instantiate(Resources.Load(ITEM_FOR_SALE_PREFAB_NAME)) as GameObject;
            container.name = purchasedItem.item.name;
            itemRows.Add(new InsufficientTicketsModalItemRow(container, purchasedItem,
                    _imageService, _audioService, paramData.audioTag, multipleItemPurchase));
            container.transform.SetParent(m_itemForSaleArea.transform, false);
        }

        /// <summary>
        /// Runs from Close after the base modal closes. Handlers are unhooked first, then rows free
        /// their audio and textures, then this modal's audio tag is released before the references
        /// are nulled.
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
                itemRows[i].Cleanup();
            _audioService.ReleaseSoundByTag(paramData.audioTag);
            _analyticsService = null;
            _imageService = null;
            _audioService = null;
            paramData = null;
        }

        public override void Close()
        {
            // The voice-over is stopped before Cleanup, because StopAudioVO reads paramData and
            // the audio service, both of which Cleanup nulls.
            StopAudioVO();
            base.Close();
            Cleanup();
        }

        public override void Show()
        {
            base.Show();
            // The voice-over starts after the base Show has run.
            PlayAudioVO();
        }

        /// <summary>
        /// AddComponent on the instantiated prefab runs Awake immediately, so the canvas group is
        /// found before Setup. The modal is hidden at the end, so the caller must call Show.
        /// </summary>
        public static InsufficientTicketsModal Create(Transform parent, InsufficientTicketsModalParameters param,
                IStoreAnalyticsService analyticsService, IStoreImageService imageService, IStoreAudioService audioService)
        {
            string prefabName = param.itemsToShow.Count > 1 ? MULTIPLE_PREFAB_NAME : SINGLE_PREFAB_NAME;
            GameObject container = Instantiate(Resources.Load(prefabName)) as GameObject;
            InsufficientTicketsModal modal = container.AddComponent<InsufficientTicketsModal>();
            container.transform.SetParent(parent, false);
            modal.Setup(param,analyticsService, imageService, audioService);
            modal.Hide();
            return modal;
        }

        private void PlayAudioVO()
        {
            if (!string.IsNullOrEmpty(paramData.m_showVO))
            {
                // mainVOAudioID is passed for both id arguments, and StopAudioVO later stops the
                // sound by that same id.
                _audioService.PlayContentSoundByPath(paramData.m_showVO, paramData.mainVOAudioID, paramData.mainVOAudioID);
            }
        }

        private void StopAudioVO()
        {
            // Uses the same guard as PlayAudioVO, so only a voice-over that could have started is
            // stopped.
            if (!string.IsNullOrEmpty(paramData.m_showVO))
            {
                _audioService.StopSoundById(paramData.mainVOAudioID);
            }
        }

        /// <summary>
        /// Wraps one instantiated row: finds its labels and image, fills the name and ticket cost,
        /// loads the image and plays the item's sound when the image or name is tapped.
        /// </summary>
        protected class InsufficientTicketsModalItemRow
        {
            /// <summary>
            /// The multi-item row paths. The single layout uses its own name and price paths but
            /// shares PATH_IMAGE_MULTIPLE for the image.
            /// </summary>
            private static readonly string PATH_IMAGE_MULTIPLE = "ItemImage";
            private static readonly string PATH_NAME_LABEL_MULTIPLE = "ItemName";
            private static readonly string PATH_TICKET_LABEL_MULTIPLE = "ItemTicket/ItemPrice";
            private static readonly string PATH_REMOVE_BUTTON_MULTIPLE = "Trash";

            private static readonly string PATH_NAME_LABEL_SINGLE = "ItemName";
            private static readonly string PATH_TICKET_LABEL_SINGLE = "ItemName/ItemTicket/ItemPrice";

            private string itemAudioTag;
            private GameObject _container;
            private IStoreImageService _imageService;
            private IStoreAudioService _audioService;
            private IItemSku _item;
            private Image _itemImage;
            private TextMeshProUGUI _nameLabel;
            private bool multipleItemPurchase;
            private PointerEventHandler _itemImagePointerHandler;
            private PointerEventHandler _itemNamePointerHandler;

            public InsufficientTicketsModalItemRow(GameObject container, IItemSku item,
                IStoreImageService imageService, IStoreAudioService audioService,string audioTag,bool multipleItem)
            {
                _container = container;
                _imageService = imageService;
                _audioService = audioService;
                _item = item;
                itemAudioTag = audioTag;
                multipleItemPurchase = multipleItem;
                SetReferences();
                SetPointerEvents();
            }

            private void SetReferences()
            {
                TextMeshProUGUI priceLabel;
                if (multipleItemPurchase)
                {
                    _nameLabel = _container.transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_NAME_LABEL_MULTIPLE);
                    priceLabel = _container.transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_TICKET_LABEL_MULTIPLE);
                    _itemImage = _container.transform.FindObjectGetComponent<Image>(PATH_IMAGE_MULTIPLE);
                    Button removeButton = _container.transform.FindObjectGetComponent<Button>(PATH_REMOVE_BUTTON_MULTIPLE);
                    // In this modal the remove (trash) button of a multi-item row is hidden, so
                    // items cannot be removed from the list.
                    removeButton.gameObject.SetActive(false);
                }
                else
                {
                    _nameLabel = _container.transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_NAME_LABEL_SINGLE);
                    priceLabel = _container.transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_TICKET_LABEL_SINGLE);
                    // The single layout also finds its image at the "ItemImage" path.
                    _itemImage = _container.transform.FindObjectGetComponent<Image>(PATH_IMAGE_MULTIPLE);
                }


                _nameLabel.SetText(_item.item.name);
                priceLabel.SetText(_item.item.tickets.ToString());

                // The image loads asynchronously through the image service and completes in
                // LoadImageSuccess or LoadImageFail.
                LoadImage();
            }

            private void SetPointerEvents()
            {
                // Both the image and the name label respond to taps with the same item sound.
                _itemImagePointerHandler = _itemImage.gameObject.AddComponent<PointerEventHandler>();
                _itemImagePointerHandler.OnTapAction += OnItemTap;

                _itemNamePointerHandler = _nameLabel.gameObject.AddComponent<PointerEventHandler>();
                _itemNamePointerHandler.OnTapAction += OnItemTap;
            }

            private void OnItemTap()
            {
                // audioPath serves as both the path and the sound id, and Cleanup stops the sound
                // by that id.
                _audioService.PlayRolloverSoundByPath(_item.audioPath, _item.audioPath, itemAudioTag);
            }

            /// <summary>
            /// Stored so that Cleanup unloads exactly the path that was loaded; it is reset to
            /// empty afterward.
            /// </summary>
            private string FullPath = string.Empty;

            private void LoadImage()
            {
                FullPath = _imageService.GetFullPath(_item.storeImage);
                _imageService.LoadTexture(FullPath, _itemImage,
                    LoadImageSuccess, LoadImageFail);
            }

            /// <summary>
            /// Multi-item rows use the whole texture with a top-left pivot. Single rows shrink the
            /// image rect to the texture size only when the texture is shorter than the rect. For
            /// example, a 200x200 rect with a 128x96 texture becomes 128x96, while a 256x256
            /// texture leaves the rect unchanged. The sprite then gets a left-middle pivot.
            /// </summary>
            private void LoadImageSuccess(Texture2D texture)
            {
                if (multipleItemPurchase)
                {
                    _itemImage.sprite = Sprite.Create(texture, 
                        new Rect(0, 0, texture.width, texture.height),
                        new Vector2(0f, 1f));
                    return;
                }

                if (texture.height < _itemImage.rectTransform.sizeDelta.y)
                {
                    _itemImage.rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
                }

                _itemImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
                    new Vector2(0f, 0.5f));
            }

            /// <summary>
            /// Only logs the item name and the error text; the image keeps whatever sprite it had.
            /// </summary>
            private void LoadImageFail(string value)
            {
                Debug.LogErrorFormat("Failed to download item image {0}: {1}", _item.item.name, value);
            }

            /// <summary>
            /// Unhooks both tap handlers, stops and releases the item audio, and unloads the
            /// texture with the same path and callbacks used to load it, then drops the services.
            /// The item reference is kept.
            /// </summary>
            public void Cleanup()
            {
                _itemImagePointerHandler.OnTapAction -= OnItemTap;
                _itemNamePointerHandler.OnTapAction -= OnItemTap;
                _audioService.StopSoundById(_item.audioPath);
                _audioService.ReleaseSoundByTag(itemAudioTag);
                _imageService.UnloadTexture(FullPath, _itemImage,
                    LoadImageSuccess, LoadImageFail);
                _imageService = null;
                _audioService = null;
                FullPath = string.Empty;
            }
        }

    }
}

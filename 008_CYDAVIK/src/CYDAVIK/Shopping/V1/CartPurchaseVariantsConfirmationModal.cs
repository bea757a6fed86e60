/*
 * Confirmation modal for buying one item that has several variant skus, with a row of swatches to
 * switch between them. Create instantiates the prefab, adds this component and runs Setup, then
 * hides the modal until Show. Setup finds the UI by path, builds the item display and its
 * swatches, wires pointer handlers and fills the texts. Choosing a swatch replaces
 * paramData.itemSku with that variant, and accept passes it on as a one-element list. Close
 * reports the current variant through m_closeCallback, then Cleanup unhooks the handlers and drops
 * the services.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.IOC.V1.Data;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.Interface;
using CYDAVIK.Store.IOC.Interface;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Shopping.V1
{
	public class CartPurchaseVariantsConfirmationModal : Modal
	{
		/// <summary>
		/// These paths are relative to the modal's root; the PATH_ITEM_* paths below are relative
		/// to the instantiated item display instead.
		/// </summary>
		private static readonly string PATH_BLOCKER = "BG_Overlay";
		private static readonly string PATH_BUTTON_CLOSE = "ScaleAnchor/Modal UI/TopSection/CloseTab";
		private static readonly string PATH_CANVAS_GROUP = "ScaleAnchor/Modal UI";
		private static readonly string PATH_BUTTON_ACCEPT = "ScaleAnchor/Modal UI/GroupPriceTotal/Right Button";
		private static readonly string PATH_BUTTON_CANCEL = "ScaleAnchor/Modal UI/GroupPriceTotal/Left Button";
		private static readonly string PATH_MESSAGE = "ScaleAnchor/Modal UI/TopSection/ModalMessage";
		private static readonly string PATH_ALREADY_OWNED = "ScaleAnchor/Modal UI/TopSection/AlreadyOwnMessage";
		private static readonly string PATH_TITLE = "ScaleAnchor/Modal UI/TopSection/ModalTitle";
		private static readonly string PATH_ACCEPT_BUTTON = "ScaleAnchor/Modal UI/GroupPriceTotal/Right Button/Text";
		private static readonly string PATH_CANCEL_BUTTON = "ScaleAnchor/Modal UI/GroupPriceTotal/Left Button/Text";
		private static readonly string PATH_ITEM_CONTAINER = "ScaleAnchor/Modal UI/ItemGroup";
		private static readonly string PATH_ITEM_IMAGE = "ItemInfo/ItemImage";
		private static readonly string PATH_ITEM_NAME = "ItemInfo/ItemName";
		private static readonly string PATH_ITEM_TICKET_COUNT = "ItemInfo/ItemName/ItemTicket/ItemPrice";
		
		private static readonly string PATH_ITEM_SWATCH_CONTAINTER = "SwatchBox/content";
		private static readonly string PATH_ITEM_SWATCH_AREA = "SwatchBox";
		
		private static readonly string PATH_MATH_MY_TICKETS =
			"ScaleAnchor/Modal UI/GroupPriceTotal/ConfirmMath/MyTicketsCount";

		private static readonly string PATH_MATH_ITEM_NAME =
			"ScaleAnchor/Modal UI/GroupPriceTotal/ConfirmMath/ItemForPurchase";
		private static readonly string PATH_MATH_ITEM_TICKETS =
			"ScaleAnchor/Modal UI/GroupPriceTotal/ConfirmMath/ItemForPurchaseCount";
		private static readonly string PATH_MATH_TICKETS_REMAINING =
			"ScaleAnchor/Modal UI/GroupPriceTotal/ConfirmMath/TicketsLeftCount";

		/// <summary>
		/// Prefab paths passed to Resources.Load.
		/// </summary>
		private static readonly string PREFAB_NAME = "!PrefabsForBuildOnly/PurchaseItemwSwatchesModal";

		private static readonly string ITEM_WITH_SWATCHES_PREFAB = "!PrefabsForBuildOnly/ItemDisplayWSwatches";
		private static readonly string SWATCH_CELL_PREFAB = "!PrefabsForBuildOnly/Shopping/SwatchCell";
		
		/// <summary>
		/// Tag shared by every rollover sound from OnItemTap, so Cleanup can release them all
		/// together.
		/// </summary>
		private static readonly string ITEM_AUDIO_TAG = "StoreConfirmationModalAudioTag";
		
		/// <summary>
		/// itemSku is the variant shown first and is replaced whenever a swatch is chosen;
		/// m_filterOwned drops owned variants from the swatch row.
		/// </summary>
		public class CartPurchaseVariantsParameters : Parameters
		{
			public System.Action<List<IItemSku>> m_acceptItemCallback;
			public System.Action<List<IItemSku>> m_removeItemCallback;
			public System.Action<IItemSku> m_closeCallback;
			public string ticketTotalMessage;
			public string m_showVO;
			public string m_cancelVO;
			public string m_acceptVO;
			public string m_removeVO;
			public string m_removeSFX;
			public string m_acceptText;
			public string m_cancelText;
			public string m_alreadyOwnText;
			public string m_alreadyOwnVO;
			public IItemSku itemSku;
			public bool m_filterOwned;
		}

		public GameObject m_blocker;
		public Button m_closeButton;
		public TextMeshProButton m_cancelButton;
		public TextMeshProUGUI m_AlreadyOwnedPro;
		public TextMeshProUGUI m_ticketTotal;
		public Image m_itemImage;
		public TextMeshProUGUI m_itemName;

		private ScrollRect m_scrollRect;
		private Transform m_itemContainer;
		
		private TextMeshProUGUI m_mathMyTicketsText;
		private TextMeshProUGUI m_mathItemNameText;
		private TextMeshProUGUI m_mathItemTicketsText;
		private TextMeshProUGUI m_mathTicketsRemainingText;

		private TextMeshProUGUI m_cancelButtonText;
		private TextMeshProUGUI m_acceptButtonText;
		
		private IStoreAnalyticsService _analyticsService;
		private IStoreImageService _imageService;
		private IStoreAudioService _audioService;
		private IUserDataService _userDataService;

		private PointerEventHandler cancelButtonHandler = null;
		private PointerEventHandler acceptButtonHandler = null;
		private PointerEventHandler closeButtonHandler = null;
		private PointerEventHandler blockerHandler = null;

		private CartPurchaseVariantsParameters paramData = null;
		
		protected override void Awake()
		{
			// Canvas group and accept button are assigned before base.Awake runs.
			m_canvasGroup = transform.FindObjectGetComponent<CanvasGroup>(PATH_CANVAS_GROUP);
			m_acceptButton = transform.FindObjectGetComponent<TextMeshProButton>(PATH_BUTTON_ACCEPT);
			
			base.Awake();
		}

		protected void OnAcceptHold()
		{
			// A hold plays the voice line only when an id was supplied.
			if (!string.IsNullOrEmpty(paramData.m_acceptVO))
			{
				_audioService.PlaySoundById(paramData.m_acceptVO);
			}
		}

		protected void OnCancelHold()
		{
			if (!string.IsNullOrEmpty(paramData.m_cancelVO))
			{
				_audioService.PlaySoundById(paramData.m_cancelVO);
			}
		}

		/// <summary>
		/// Id of the voice line last started by PlayAudioVO; it prevents restarting the same line
		/// and tells StopAudioVO what to stop.
		/// </summary>
		private string voId = string.Empty;
		
		
		protected override void OnAcceptButton()
		{
			_analyticsService.SendClickModalCartPurchaseSingleAccept();

			if (paramData.m_acceptItemCallback != null)
			{
				// itemSku may have changed through OnSwatchSelected, so the callback gets
				// whichever variant is selected now.
				List<IItemSku> list = new List<IItemSku>();
				list.Add(paramData.itemSku);
				paramData.m_acceptItemCallback(list);
			}
			
			base.OnAcceptButton();
		}

		protected override void OnCancelButton()
		{
			_analyticsService.SendClickModalCartPurchaseSingleCancel();
			_analyticsService.SendPageViewModalCancel();
			base.OnCancelButton();
		}

		/// <summary>
		/// Used by both the close tab and the background blocker.
		/// </summary>
		protected void OnCloseButton()
		{
			_analyticsService.SendClickModalCartPurchaseClose();
			_analyticsService.SendPageViewModalCancel();
			Close();
		}

		public void Setup(CartPurchaseVariantsParameters param, IStoreAnalyticsService analyticsService, 
			IStoreImageService imageService, IStoreAudioService audioService, IUserDataService userDataService, IButtonFactory buttonFactory)
		{
			_analyticsService = analyticsService;
			_imageService = imageService;
			_audioService = audioService;
			_userDataService = userDataService;
			
			paramData = param;
			
			// Order matters: base components must exist before SetupItem writes the math texts,
			// and m_AlreadyOwnedPro must exist before SetupParameters calls UpdateMessage.
			SetupBaseComponents();
			SetupItemComponents();
			SetupItem();
			SetupButtons();
			SetupParameters();
		}
		
		protected void SetupBaseComponents()
		{
			m_blocker = transform.FindGameObject(PATH_BLOCKER);
			m_closeButton = transform.FindObjectGetComponent<Button>(PATH_BUTTON_CLOSE);
			m_cancelButton = transform.FindObjectGetComponent<TextMeshProButton>(PATH_BUTTON_CANCEL);

			m_messagePro = transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_MESSAGE);
			m_AlreadyOwnedPro = transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_ALREADY_OWNED);
			
			m_titlePro = transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_TITLE);
			m_acceptButtonText = transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_ACCEPT_BUTTON);
			m_cancelButtonText = transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_CANCEL_BUTTON);

			// m_message, like m_title and the accept and cancel callbacks, comes from the base
			// Parameters.
			m_messagePro.text = paramData.m_message;
			m_AlreadyOwnedPro.text = paramData.m_alreadyOwnText;
			
			m_mathItemNameText = transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_MATH_ITEM_NAME);
			m_mathItemTicketsText = transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_MATH_ITEM_TICKETS);
			
			m_mathMyTicketsText = transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_MATH_MY_TICKETS);
			m_mathTicketsRemainingText = transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_MATH_TICKETS_REMAINING);
		}

		protected void SetupItemComponents()
		{
			m_itemContainer = base.transform.Find(PATH_ITEM_CONTAINER);
		}
		
		protected void SetupItem()
		{
			m_itemGameobject = Instantiate(Resources.Load(ITEM_WITH_SWATCHES_PREFAB)) as GameObject;
			m_itemGameobject.name = paramData.itemSku.item.name;
			// SetParent keeps world transform by default, so the scale is reset to one afterwards.
			m_itemGameobject.transform.SetParent(m_itemContainer);
			m_itemGameobject.transform.localScale = Vector3.one;
			m_itemGameobject.SetActive(true);
				
			itemImage = m_itemGameobject.transform.FindObjectGetComponent<Image>(PATH_ITEM_IMAGE);
			itemName = m_itemGameobject.transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_ITEM_NAME);
			itemTicketCount = m_itemGameobject.transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_ITEM_TICKET_COUNT);
			
			m_itemSwatchContainer = m_itemGameobject.transform.Find(PATH_ITEM_SWATCH_CONTAINTER);
			m_itemSwatchArea = m_itemGameobject.transform.Find(PATH_ITEM_SWATCH_AREA);
			m_scrollRectSwatches = m_itemGameobject.transform.FindObjectGetComponent<ScrollRect>(PATH_ITEM_SWATCH_AREA);
			
			// Tapping the item's image or name plays the item's audio through OnItemTap.
			_itemImagePointerHandler = itemImage.gameObject.AddComponent<PointerEventHandler>();
			_itemImagePointerHandler.OnTapAction += OnItemTap;
			_itemNamePointerHandler = itemName.gameObject.AddComponent<PointerEventHandler>();
			_itemNamePointerHandler.OnTapAction += OnItemTap;
			
			// Clear swatch container
			int childCount = m_itemSwatchContainer.childCount;
			// Removes the swatch cells the prefab ships with, counting down from the last child.
			for (int i = childCount - 1; i >= 0; i--)
			{
				Destroy(m_itemSwatchContainer.GetChild(i).gameObject);
			}
			
			SetupItemMath();
			LoadItem();
			SetupItemSwatches();
		}

		private PointerEventHandler _itemImagePointerHandler;
		private PointerEventHandler _itemNamePointerHandler;

		private GameObject m_itemGameobject;
		
		private Image itemImage;
		private TextMeshProUGUI itemName;
		private TextMeshProUGUI itemTicketCount;
		
		private Transform m_itemSwatchContainer;
		private Transform m_itemSwatchArea;
		private ScrollRect m_scrollRectSwatches;
		
		private List<ItemSwatchCell> m_swatches;
		
		
		protected void SetupItemMath()
		{
			// The text begins with a TextMeshPro red color tag. Values use "{0:n0}": thousands
			// grouped, no decimals. For example, 1500 points and a 400-ticket item show "1,500",
			// "– 400" and "1,100". A cost above the balance shows a negative remainder.
			m_mathItemNameText.SetText("<color=red>" + paramData.itemSku.item.name);
			
			int userPoints = _userDataService.GetCurrentUser().m_points.Value;
			m_mathMyTicketsText.SetText(string.Format("{0:n0}", userPoints));

			int itemCost = paramData.itemSku.item.tickets;
			m_mathItemTicketsText.SetText(string.Format("– {0:n0}", itemCost));

			int remainder = userPoints - itemCost;
			m_mathTicketsRemainingText.SetText(string.Format("{0:n0}", remainder));
		}

		protected void LoadItem()
		{
			itemName.SetText(paramData.itemSku.item.name);
			itemTicketCount.SetText(paramData.itemSku.item.tickets.ToString());

			LoadItemImage();
		}

		protected void UpdateItemImage()
		{
			LoadItemImage();
		}

		protected void LoadItemImage()
		{
			// On success the sprite spans the whole texture with a left-middle pivot of (0, 0.5).
			string imagePath = _imageService.GetFullPath(paramData.itemSku.storeImage);
			_imageService.LoadTexture(imagePath, itemImage, LoadItemImageSuccess, LoadItemImageFail);
		}

		protected void LoadItemImageSuccess(Texture2D texture)
		{
			itemImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0.5f));
		}

		protected void LoadItemImageFail(string value)
		{
			string imagePath = _imageService.GetFullPath(paramData.itemSku.storeImage);
			// On failure the same path and callbacks are passed to UnloadTexture.
			_imageService.UnloadTexture(imagePath, itemImage, LoadItemImageSuccess, LoadItemImageFail);
		}

		/// <summary>
		/// Swatches are built from a copy of the item's skus, filtered to unowned ones when
		/// m_filterOwned is set. Each candidate's index in the full skus list becomes its cell
		/// index, so it matches currentSku. selectedIndex is a position within candidates and
		/// m_swatches. Example: skus [A owned, B, C], currentSku 2, filtering on gives candidates
		/// [B, C], cells 1 and 2, selectedIndex 1.
		/// </summary>
		protected void SetupItemSwatches()
		{
			m_swatches = new List<ItemSwatchCell>();
			
			bool filterSkus = paramData.m_filterOwned;
			
			List<IItemSku> skus = paramData.itemSku.item.skus;
			List<IItemSku> candidates = new List<IItemSku>(skus); 
			if (filterSkus)
			{
				candidates = candidates.FindAll(sk => sk.isOwned == false);
			}
			
			int count = candidates.Count;
			
			// With zero or one candidate the swatch area is hidden and no cells are made.
			if (count <= 1)
			{
				m_itemSwatchArea.gameObject.SetActive(false);
				return;
			}
			
			int selectedIndex = 0;
			int currentIndex = paramData.itemSku.item.currentSku;
			
			for (int i = 0; i < count; ++i)
			{
				int skuIndex = skus.IndexOf(candidates[i]);
				if (skuIndex == currentIndex)
				{
					selectedIndex = i;
				}
				SetupItemSwatch(skuIndex);
			}
			
			ItemSwatchScroll(selectedIndex);
		}
		
		protected void ItemSwatchScroll(int scrollToIndex)
		{
			// Forces layout so the newly added cells have current positions before their corners
			// are read.
			Canvas.ForceUpdateCanvases();
			
			Vector3[] viewportCorners = new Vector3[4];
			m_scrollRectSwatches.viewport.GetWorldCorners(viewportCorners);
			// GetWorldCorners returns bottom-left, top-left, top-right, bottom-right, so corner 3
			// minus corner 1 has the width as its x.
			Vector3 viewWidth = viewportCorners[3]-viewportCorners[1];
			float viewXMin = viewWidth.x;
			
			Vector3[] contentRect = new Vector3[4];
			m_scrollRectSwatches.content.GetWorldCorners(contentRect);
			Vector3 contentWidth = contentRect[3]-contentRect[1];
			float contentXMax = contentWidth.x;

			// where's the child?
			RectTransform cellRectTransform = m_swatches[scrollToIndex].gameObject.GetComponent<RectTransform>();
			Vector3[] cellRect = new Vector3[4];
			cellRectTransform.GetWorldCorners(cellRect);
			
			Vector3[] cellRectWorldToContent = new Vector3[4];
			// Cell corners are made relative to the content's top-left corner.
			cellRectWorldToContent[0] = cellRect[0] - contentRect[1];
			cellRectWorldToContent[1] = cellRect[1] - contentRect[1];
			cellRectWorldToContent[2] = cellRect[2] - contentRect[1];
			cellRectWorldToContent[3] = cellRect[3] - contentRect[1];
			
			Vector3 cellWidth = cellRectWorldToContent[3]-cellRectWorldToContent[1];
			float cellXMin = cellWidth.x+10;
			float cellXMax = cellRectWorldToContent[1].x + cellXMin;
			
			// Example: viewport 300, content 900, cell offset 500 and width 80 give cellXMax
			// 500+80+10 = 590, so (590-300)/(900-300) ≈ 0.483.
			float scrollTo = (cellXMax - viewXMin)/(contentXMax-viewXMin);
			
			
			m_scrollRectSwatches.horizontalNormalizedPosition = scrollTo;
		}
		
		protected void SetupItemSwatch(int index)
		{
			// index points into the item's full skus list and names the cell "Swatch - index".
			GameObject swatchCell = Instantiate(Resources.Load(SWATCH_CELL_PREFAB)) as GameObject;
			swatchCell.name = "Swatch - " + index; 
			swatchCell.transform.SetParent(m_itemSwatchContainer);
			swatchCell.transform.localScale = Vector3.one;
			swatchCell.SetActive(true);
			
			ItemSwatchCell itemSwatchCell = swatchCell.AddComponent<ItemSwatchCell>();
			string imagePath = paramData.itemSku.item.skus[index].swatchImage;
			itemSwatchCell.LoadImage(_imageService, imagePath, index, OnSwatchSelected, null);

			if (index == paramData.itemSku.item.currentSku)
			{
				itemSwatchCell.SetSelected(true);
			}
			
			// Cells are appended in candidate order, so a position in m_swatches matches
			// selectedIndex in SetupItemSwatches.
			m_swatches.Add(itemSwatchCell);
		}
		
		protected void OnSwatchSelected(int index)
		{
			// Stores the choice on the item and makes that variant the modal's sku, so accept and
			// Close both use it.
			paramData.itemSku.item.currentSku = index;
			paramData.itemSku = paramData.itemSku.item.skus[index];
			UpdateItemImage();
			// Ownership may differ between variants, so the message and voice line are refreshed.
			UpdateMessage();
			_analyticsService.SendClickItemVariant(paramData.itemSku.sku);
			
			for (int i = 0; i <  m_itemSwatchContainer.childCount; i++)
			{
				ItemSwatchCell itemSwatchCell = m_itemSwatchContainer.GetChild(i).GetComponent<ItemSwatchCell>();
				// Each cell is told the chosen sku index so it can update its own selection state.
				itemSwatchCell.OnSiblingSwatchSelected(index);
			}
		}

		protected void SetupButtons()
		{
			// The accept button is driven by the pointer handler's tap below rather than its own
			// click listener.
			m_acceptButton.onClick.RemoveListener(OnAcceptButton);
			cancelButtonHandler = m_cancelButton.gameObject.AddComponent<PointerEventHandler>();
			acceptButtonHandler = m_acceptButton.gameObject.AddComponent<PointerEventHandler>();
			closeButtonHandler = m_closeButton.gameObject.AddComponent<PointerEventHandler>();
			blockerHandler = m_blocker.gameObject.AddComponent<PointerEventHandler>();

			// A hold plays the button's voice line; a tap performs the action.
			cancelButtonHandler.OnHoldAction += OnCancelHold;
			acceptButtonHandler.OnHoldAction += OnAcceptHold;
			
			acceptButtonHandler.OnTapAction += OnAcceptButton;
			cancelButtonHandler.OnTapAction += OnCancelButton;
			closeButtonHandler.OnTapAction += OnCloseButton;
			blockerHandler.OnTapAction += OnCloseButton;
		}

		protected void SetupParameters()
		{
			m_titlePro.SetText(paramData.m_title);
			
			m_acceptButtonText.SetText(paramData.m_acceptText);
			m_cancelButtonText.SetText(paramData.m_cancelText);
			
			// The base Modal's Accept and Cancel are taken from the parameters' base callbacks.
			Accept = paramData.m_acceptCallback;
			Cancel = paramData.m_cancelCallback;
			
			UpdateMessage();
		}

		private void UpdateMessage()
		{
			bool playVO = false;
			// Shows either the already-owned text or the normal message, depending on the current
			// variant's isOwned, then updates the voice line.
			if(paramData.itemSku.isOwned)
			{
				m_AlreadyOwnedPro.gameObject.SetActive(paramData.itemSku.isOwned);
				m_messagePro.gameObject.SetActive(!paramData.itemSku.isOwned);
				playVO = true;
			}
			else
			{
				m_AlreadyOwnedPro.gameObject.SetActive(paramData.itemSku.isOwned);
				m_messagePro.gameObject.SetActive(!paramData.itemSku.isOwned);
				playVO = true;
			}
			
			if(playVO)
			{
				PlayAudioVO();
			}
		}


		private void Cleanup()
		{
			// Undoes every subscription made in SetupButtons and SetupItem.
			cancelButtonHandler.OnHoldAction -= OnCancelHold;
			acceptButtonHandler.OnHoldAction -= OnAcceptHold;
			
			acceptButtonHandler.OnTapAction -= OnAcceptButton;
			cancelButtonHandler.OnTapAction -= OnCancelButton;
			closeButtonHandler.OnTapAction -= OnCloseButton;
			blockerHandler.OnTapAction -= OnCloseButton;

			_itemImagePointerHandler.OnTapAction -= OnItemTap;
			_itemNamePointerHandler.OnTapAction -= OnItemTap;

			
			// Stops the current item's audio and releases all rollover sounds under the item tag.
			_audioService.StopSoundById(paramData.itemSku.audioPath);
			_audioService.ReleaseSoundByTag(ITEM_AUDIO_TAG);
			
			_analyticsService = null;
			_audioService = null;
			_imageService = null;
		}

		public override void Close()
		{
			// The voice line is stopped first while _audioService is still set, because Cleanup
			// clears it.
			StopAudioVO();
			if (paramData.m_closeCallback != null)
			{
				// Reports the variant at item.currentSku, e.g. after choosing swatch 2 the
				// callback gets skus[2].
				paramData.m_closeCallback(paramData.itemSku.item.skus[paramData.itemSku.item.currentSku]);
			}
			
			base.Close();
			Cleanup();
		}

		public override void Show()
		{
			base.Show();
			
			// PlayAudioVO does nothing if the same line was already started during Setup.
			PlayAudioVO();
		}
		
		public static CartPurchaseVariantsConfirmationModal Create(Transform parent, CartPurchaseVariantsParameters param, 
			IStoreAnalyticsService analyticsService, IStoreImageService imageService, 
			IStoreAudioService audioService, IUserDataService userDataService, IButtonFactory buttonFactory)
		{
			GameObject go = null;

			go = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
			
			
			CartPurchaseVariantsConfirmationModal modal = go.AddComponent<CartPurchaseVariantsConfirmationModal>();
			// Passing false keeps the prefab's local layout under the new parent.
			go.transform.SetParent(parent, false);
			go.transform.localScale = Vector3.one;
			
			modal.Setup(param, analyticsService, imageService, audioService, userDataService, buttonFactory);
			// Left hidden after setup until the caller calls Show.
			modal.Hide();
			
			return modal;
		}
		
		private void PlayAudioVO()
		{
			string newId = string.Empty;

			// The line is chosen by ownership: an owned variant gets m_alreadyOwnVO, any other
			// gets m_showVO.
			if (paramData.itemSku.isOwned)
			{
				newId = paramData.m_alreadyOwnVO;
			}
			else
			{
				newId = paramData.m_showVO;
			}
			
			// Only a changed id stops the old line and starts the new one; an empty new id stops
			// the old line without playing anything.
			if(newId != voId)
			{
				StopAudioVO();
				voId = newId;
				if(!string.IsNullOrEmpty(voId))
				{
					_audioService.PlaySoundById(voId);
				}
			}
		}
		
		private void StopAudioVO()
		{
			if(!string.IsNullOrEmpty(voId))
			{
				_audioService.StopSoundById(voId);
			}
		}	
		
		private void OnItemTap()
		{
			// The item's audio path is passed both as path and as id, under the shared item tag.
			_audioService.PlayRolloverSoundByPath(paramData.itemSku.audioPath, paramData.itemSku.audioPath, ITEM_AUDIO_TAG);
		}
	}
}

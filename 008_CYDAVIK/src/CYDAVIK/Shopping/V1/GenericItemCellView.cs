/*
 * A shop grid cell that shows one item: it finds its child UI parts by transform path, fills in
 * the name, ticket price and new banner from an IItem, and loads the current SKU's store image
 * through the image service, showing a spinner while it waits. Setup is lazy: the first SetData
 * stores the services and resolves the children, and later calls only swap the item. Clicks,
 * holds, ticket-corner clicks and variant changes are raised again as events that carry the item's
 * current SKU. Clear stops the pending image load and drops the item. CleanUp also drops every
 * reference, so the next SetData sets the cell up again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CYDAVIK.Store;
using CYDAVIK.Store.IOC.Interface;
using CYDAVIK.Store.Interface;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.KrakenIoc;

namespace CYDAVIK.Shopping.V1
{
	public class GenericItemCellView : MonoBehaviour
	{
		/// <summary>
		/// Signature of the four public events; each handler passes Data.skus[Data.currentSku], the
		/// SKU shown at that moment.
		/// </summary>
		public delegate void ShoppingItemPointerEvent( IItemSku itemSku );

		protected IStoreAssetService _assetService;
		protected IStoreImageService _imageService;
		protected IButtonFactory _buttonFactory;
		protected IItemVariantSelectorFactory _variantSelectorFactory;
		protected IStoreAudioService _audioService;
		protected IStoreAnalyticsService _analyticsService;

		/// <summary>
		/// Item on display; null before the first SetData with an item and after Clear or CleanUp.
		/// The click handlers index Data.skus with no check, so they need it set.
		/// </summary>
		protected IItem Data;
		/// <summary>
		/// Resolved path of the last image request; OnImageRetrieveSuccess ignores results while it
		/// is null or empty, and KillDownloadTexture unloads by it.
		/// </summary>
		private string FullImagePath;

		/// <summary>
		/// Paths below are relative to this cell and passed to transform.Find; the name text sits
		/// inside the Swatches object that also hosts the variant selector.
		/// </summary>
		private const string ITEM_IMAGE_TRANSFORM = "Item Image";
		private const string NAME_TEXTBOX_TRANSFORM = "Swatches/DefaultSwatch/Item Name";
		private const string TICKET_TEXTBOX_TRANSFORM = "TicketPrice";
		protected const string CORNER_BUTTON_TRANSFORM = "CornerButton";
		private const string TICKET_IMAGE_TRANSFORM = "Ticket Image";
		private const string NEW_BANNER_TRANSFORM = "New image";
		private const string DEFAULT_BACKGROUND = "BGs/Default";
		private const string LOADING_SPINNER_TRANSFORM = "LoadingShadow";
		private const string VARIANT_SELECTOR_TRANSFORM = "Swatches";

		private Image ItemImage;
		private Button ItemButton;
		private Button CornerButton;
		protected Image TicketImage;
		private Image NewBannerImage;
		private TextMeshProUGUI NameTextBox;
		private TextMeshProUGUI TicketTextBox;
		protected IItemVariantSelector VariantSelector;
		private Image LoadingSpinner;

		private IButtonEvents CornerButtonEventHandler;
		private IButtonEvents ItemButtonEventHandler;

		public event ShoppingItemPointerEvent OnItemClicked;
		public event ShoppingItemPointerEvent OnItemHold;
		public event ShoppingItemPointerEvent OnTicketClicked;
		public event ShoppingItemPointerEvent OnVariantClicked;

		private const string AUDIO_TAG = "ItemCellViewAudio";
		protected Image DefaultBackground;

		/// <summary>
		/// Set at the end of LazyLoadProperties and reset by CleanUp; SetData runs setup only while
		/// it is false.
		/// </summary>
		private bool _setupComplete;

		protected virtual void SetServices( IStoreImageService imageService, IStoreAssetService assetService, IButtonFactory buttonFactory, IItemVariantSelectorFactory variantSelectorFactory, IStoreAudioService audioService, IStoreAnalyticsService analyticsService )
		{
			_imageService = imageService;
			_assetService = assetService;
			_buttonFactory = buttonFactory;
			_variantSelectorFactory = variantSelectorFactory;
			_audioService = audioService;
			_analyticsService = analyticsService;
		}

		/// <summary>
		/// Needs SetServices first, because it uses both factories. GetComponentFromTransform only
		/// fills null fields, and ItemImage and ItemButton come from the same child.
		/// </summary>
		protected virtual void LazyLoadProperties()
		{
			GetComponentFromTransform<Image>(ref ItemImage, ITEM_IMAGE_TRANSFORM);
			GetComponentFromTransform<Image>(ref NewBannerImage, NEW_BANNER_TRANSFORM);
			GetComponentFromTransform<TextMeshProUGUI>(ref NameTextBox, NAME_TEXTBOX_TRANSFORM);
			// Builds the nested path "CornerButton/Ticket Image/TicketPrice".
			GetComponentFromTransform<TextMeshProUGUI>(ref TicketTextBox, CORNER_BUTTON_TRANSFORM + "/" + TICKET_IMAGE_TRANSFORM + "/" + TICKET_TEXTBOX_TRANSFORM);
			GetComponentFromTransform<Button>(ref ItemButton, ITEM_IMAGE_TRANSFORM);
			GetComponentFromTransform<Button>(ref CornerButton, CORNER_BUTTON_TRANSFORM);
			GetComponentFromTransform<Image>(ref TicketImage, CORNER_BUTTON_TRANSFORM + "/" + TICKET_IMAGE_TRANSFORM);

			// The selector is made fresh on every setup rather than through the null-checked
			// helper.
			VariantSelector = _variantSelectorFactory.Create(transform.Find(VARIANT_SELECTOR_TRANSFORM).gameObject);

			GetComponentFromTransform<Image>(ref DefaultBackground, DEFAULT_BACKGROUND);
			GetComponentFromTransform<Image>(ref LoadingSpinner, LOADING_SPINNER_TRANSFORM);
			// Hidden until a load starts.
			LoadingSpinner.gameObject.SetActive(false);

			// The button wrappers need the Button fields found above, so this must come after
			// them.
			CornerButtonEventHandler = _buttonFactory.Create(CornerButton.gameObject);
			CornerButtonEventHandler.OnClick += OnTicketButtonClick;

			ItemButtonEventHandler = _buttonFactory.Create(ItemButton.gameObject);
			ItemButtonEventHandler.OnClick += OnItemButtonClick;
			ItemButtonEventHandler.OnHold += OnItemButtonHold;

			_setupComplete = true;
		}

        /// <summary>
        /// The handlers are null if the cell was never set up, hence the checks before
        /// unsubscribing.
        /// </summary>
        public void OnDestroy()
		{
			if (CornerButtonEventHandler != null)
			{
				CornerButtonEventHandler.OnClick -= OnTicketButtonClick;
			}

			if (ItemButtonEventHandler != null)
			{
				ItemButtonEventHandler.OnClick -= OnItemButtonClick;
				ItemButtonEventHandler.OnHold -= OnItemButtonHold;
			}

			CleanUp();
		}

		private void OnItemButtonClick()
		{
			// Value of touchCount greater than one means the user has multiple touch points (ie. 2 fingers) and we do not want to register this as a select event when zooming
			if (Input.touchCount < 2)
			{
				if (OnItemClicked != null)
				{
					OnItemClicked(Data.skus[Data.currentSku]);
				}
			}
		}

		private void OnItemButtonHold()
		{
			// Same two-touch filter as the click handler.
			if (Input.touchCount < 2)
			{
				if (OnItemHold != null)
				{
					OnItemHold(Data.skus[Data.currentSku]);
				}
			}
		}

		/// <summary>
		/// Unlike item clicks, ticket clicks are not filtered by touch count.
		/// </summary>
		private void OnTicketButtonClick()
		{
			if (OnTicketClicked != null)
			{
				OnTicketClicked(Data.skus[Data.currentSku]);
			}
		}

		private void OnVariantButtonClick()
		{
			if (OnVariantClicked != null)
			{
				OnVariantClicked(Data.skus[Data.currentSku]);
			}
		}

		/// <summary>
		/// Service arguments are used only on the first call, or the first after CleanUp. A null
		/// itemData keeps the previous item and display unchanged.
		/// </summary>
		public void SetData(IItem itemData, IScrollController scrollController, IStoreImageService imageService, IStoreAssetService assetService, IButtonFactory buttonFactory, IItemVariantSelectorFactory variantSelectorFactory, IStoreAudioService audioService, IStoreAnalyticsService analyticsService)
		{
			if (!_setupComplete)
			{
				SetServices(imageService, assetService, buttonFactory, variantSelectorFactory, audioService, analyticsService);
				LazyLoadProperties();
			}
			
			if (itemData != null)
			{
				gameObject.name = itemData.name;
				Data = itemData;
				UpdateInfo(scrollController);
			}
		}

		/// <summary>
		/// KillDownload must run before Data is cleared, since it reads Data to find the SKU whose
		/// load it stops. Unsubscribing here keeps the next UpdateInfo from adding a second
		/// handler.
		/// </summary>
		public void Clear()
		{
			if (ItemImage != null)
			{
				ItemImage.gameObject.SetActive(false);
			}
			KillDownload();
			Data = null;

			if (VariantSelector != null)
			{
				VariantSelector.OnVariantSelected -= OnVariantSelected;
				VariantSelector.OnShow -= OnVariantSelectorShow;
				VariantSelector.Clear();
			}
		}

		private void UpdateInfo(IScrollController scrollController)
		{
			// Subscribes on every call; the paired removal in Clear keeps it to one handler,
			// because the row view clears each cell before filling it.
			VariantSelector.Setup(_imageService, scrollController, Data);
			VariantSelector.OnVariantSelected += OnVariantSelected;
			VariantSelector.OnShow += OnVariantSelectorShow;

			NewBannerImage.gameObject.SetActive(Data.isNew);
			NameTextBox.SetText(Data.name);
			TicketTextBox.SetText(Data.tickets.ToString());
			Load();
		}

		/// <summary>
		/// Always takes the texture path from storeImage. The selected and owned hooks run before
		/// the load starts.
		/// </summary>
		private void Load()
		{
			int currentSku = Data.currentSku;
			IItemSku itemToLoad = Data.skus[currentSku];

			SetSelected(Data.isSelected);
			SetIsOwned();
			EnableLoadingGraphics();

			LoadTexture(itemToLoad);
		}

		/// <summary>
		/// Resolves a path from the manifest URL and asks the asset service to load by SKU; the
		/// outcome arrives in LoadAssetBundleSuccess or LoadAssetBundleFail.
		/// </summary>
		private void LoadAssetBundle(IItemSku itemToLoad)
		{
			string url = itemToLoad.manifest.url;
			FullImagePath = _imageService.GetFullPath(url);
			_assetService.Load(itemToLoad.sku, itemToLoad.manifest, LoadAssetBundleSuccess, LoadAssetBundleFail);
		}

		private void LoadTexture(IItemSku itemToLoad)
		{
			string url = itemToLoad.storeImage;
			FullImagePath = _imageService.GetFullPath(url);
			EnableLoadingGraphics();

			// Load a 2D Texture (usually JPG or PNG)
			// Note: To override existing loaded texture file, set assetCached to false; set to true when you know the texture is loaded already and may have different file path than what is set in the imageService.
			_imageService.LoadTexture(FullImagePath, ItemImage, OnImageRetrieveSuccess, OnImageRetrieveFail, false);
		}

		/// <summary>
		/// Only a non-null texture is shown; otherwise the spinner stays. The sprite rect covers
		/// the whole texture with pivot Vector2.up and 100 pixels per unit, so a 256x256 texture
		/// becomes a 2.56-unit sprite.
		/// </summary>
		private void LoadAssetBundleSuccess(IAssetData assetData)
		{
			if (assetData.texture != null)
			{
				Rect rect = new Rect(0, 0, assetData.texture.width, assetData.texture.height);
				Sprite itemSprite = Sprite.Create(assetData.texture, rect, Vector2.up, 100);
				SetImage(itemSprite);
				DisableLoadingGraphics();
			}
		}

		/// <summary>
		/// Only logs; unlike OnImageRetrieveFail, it leaves the spinner as it is.
		/// </summary>
		private void LoadAssetBundleFail(IAssetData assetData)
		{
			Debug.LogErrorFormat("Could not retrieve asset : {0}", assetData.manifest.url);
		}

		private void OnImageRetrieveSuccess(Texture2D textureAsset)
		{
			// The path check drops a result that arrives after CleanUp has cleared FullImagePath.
			if (textureAsset != null && !string.IsNullOrEmpty(FullImagePath))
			{
				Rect rect = new Rect(0, 0, textureAsset.width, textureAsset.height);
				Sprite itemSprite = Sprite.Create(textureAsset, rect, Vector2.up, 100);
				SetImage(itemSprite);
				DisableLoadingGraphics();
			}
		}

		private void OnImageRetrieveFail(string imagePath)
		{
			Debug.LogErrorFormat("Could not retrieve image: {0}", imagePath);
			DisableLoadingGraphics();
		}

		/// <summary>
		/// Clear hid the image child; it is shown again only once a sprite arrives.
		/// </summary>
		private void SetImage(Sprite sprite)
		{
			if (ItemImage != null)
			{
				ItemImage.sprite = sprite;
				ItemImage.gameObject.SetActive(true);
			}
		}
		
		/// <summary>
		/// hasBundle picks the path to stop; the bundle path also stops the texture load, since Load
		/// always uses the texture path.
		/// </summary>
		private void KillDownload()
		{
			if (Data == null)
			{
				return;
			}

			int currentSku = Data.currentSku;
			IItemSku itemToLoad = Data.skus[currentSku];

			if (itemToLoad.hasBundle)
			{
				KillDownloadAssetBundle();
				KillDownloadTexture();
			}
			else
			{
				KillDownloadTexture();
			}
		}

		private void KillDownloadTexture()
		{
			DisableLoadingGraphics();

			// Passes the same path, image and callbacks that LoadTexture registered.
			if (!string.IsNullOrEmpty(FullImagePath))
			{
				_imageService.UnloadTexture(FullImagePath, ItemImage, OnImageRetrieveSuccess, OnImageRetrieveFail);
			}
		}

		private void KillDownloadAssetBundle()
		{
		}

		/// <summary>
		/// No null check, so it needs LazyLoadProperties to have run. DisableLoadingGraphics allows
		/// a null spinner, as after CleanUp.
		/// </summary>
		private void EnableLoadingGraphics()
		{
			LoadingSpinner.gameObject.SetActive(true);
		}

		private void DisableLoadingGraphics()
		{
			if (LoadingSpinner != null)
			{
				LoadingSpinner.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Empty hook for subclasses; Load and RefreshCellView call it before each image load.
		/// </summary>
		protected virtual void SetSelected(bool selected)
		{
		}

		/// <summary>
		/// Selecting the current index does nothing. Example: with currentSku 0, picking 2 sets
		/// currentSku to 2, OnVariantClicked receives skus[2], and Load fetches skus[2].storeImage.
		/// </summary>
		private void OnVariantSelected(int variantIndex)
		{
			if (Data.currentSku != variantIndex)
			{
				Data.currentSku = variantIndex;

				SetIsOwned();

				OnVariantButtonClick();
				Load();
			}
		}

		protected virtual void SetIsOwned()
		{
		}

		/// <summary>
		/// Analytics are sent only when the selector opens, not when it closes.
		/// </summary>
		private void OnVariantSelectorShow(bool isShown)
		{
			if (isShown)
			{
				_analyticsService.SendClickVariantSelector();
			}
		}

		/// <summary>
		/// A missing child makes Find return null, and the GetComponent call then throws.
		/// </summary>
		protected void GetComponentFromTransform<T>(ref T newComponent, string transformPath)
		{
			if (newComponent == null)
			{
				newComponent = transform.Find(transformPath).GetComponent<T>();
			}
		}

		/// <summary>
		/// Reached through the row view's refresh. It returns early for empty cells; otherwise it
		/// reloads the image and moves the selector back to currentSku.
		/// </summary>
		public void RefreshCellView()
		{
			if (Data == null)
			{
				return;
			}

			SetSelected(Data.isSelected);
			SetIsOwned();
			Load();
			VariantSelector.SelectVariant(Data.currentSku);
		}

		/// <summary>
		/// KillDownload runs first, while Data and FullImagePath are still set. Resetting
		/// _setupComplete makes the next SetData resolve services and children again.
		/// </summary>
		protected virtual void CleanUp()
		{
			KillDownload();

			_assetService = null;
			_imageService = null;
			_buttonFactory = null;
			_variantSelectorFactory = null;
			
			if (_audioService != null)
			{
				_audioService.ReleaseSoundByTag(AUDIO_TAG);
				_audioService = null;
			}
			_analyticsService = null;

			if (Data != null)
			{
				Data = null;
			}

			FullImagePath = null;
			ItemImage = null;
			ItemButton = null;
			CornerButton = null;
			TicketImage = null; 
			NewBannerImage = null;
			NameTextBox = null;
			TicketTextBox = null;
			VariantSelector = null;
			LoadingSpinner = null;
			CornerButtonEventHandler = null;
			ItemButtonEventHandler = null;
			DefaultBackground = null;
			OnItemClicked = null;
			OnTicketClicked = null;
			OnVariantClicked = null;

			_setupComplete = false;
		}
	}
}

/*
 * Runs the library header: it builds one menu button per model category and opens the category
 * selector from the category button. The overlay or close button dismisses the selector, and a
 * chosen category is reported through CategorySelected. After the model changes, Refresh switches
 * between the library and category headers, downloads the category icon and moves the selected
 * mark. Button order in _categoryButtons follows _model.Categories at setup, and Refresh relies on
 * that to turn a found index into a button. IsOpen drives the header's animator.
 */
using System.Collections.Generic;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.MyLibrary.V1.Models.Interfaces;
using CYDAVIK.MyLibrary.V1.Payloads.Interfaces;
using CYDAVIK.MyLibrary.V1.Services.Interfaces;
using CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine;

namespace CYDAVIK.MyLibrary.V1.ViewControllers
{

	public class HeaderViewController : ViewController<IHeaderView>, IHeaderViewController
	{
		public event HeaderCategorySelectedHandler CategorySelected;

		[Inject]
		protected ILibraryModel _model = null;

		[Inject]
		protected IViewFactory _viewFactory = null;

		[Inject]
		protected IMyLibraryAPIService _apiService = null;

		[Inject]
		protected IMyLibraryAnalyticsService _analyticsService = null;

		private const string CATEGORY_BUTTON_PREFAB = "Prefab/Category_Button";
		private const string CATEGORY_MENU_BI_KEY = "category-menu";

		private bool _isOpen;
		private List<ICategoryButtonViewController> _categoryButtons;
		private PointerEventHandler _categoryPointerEventHandler;
		private PointerEventHandler _overlayPointerEventHandler;
		private PointerEventHandler _closePointerEventHandler;
		/// <summary>
		/// Index into _categoryButtons of the marked button; it starts at 0, so the first Refresh
		/// that shows a category clears button 0.
		/// </summary>
		private int _selectedCategoryButton;
		/// <summary>
		/// Path of the last requested icon, kept so Cleanup can cancel that request.
		/// </summary>
		private string _currentCategoryIconPath;

		public bool IsOpen
		{
			get
			{
				return _isOpen;
			}

			// Each set writes the animator's IsOpen parameter, even when the value is unchanged.
			set
			{
				_isOpen = value;
				View.Animator.SetBool(IS_OPEN_HASH, _isOpen);
			}
		}

		/// <summary>
		/// Hashed once per instance, so the setter does not hash the name on every call.
		/// </summary>
		private int IS_OPEN_HASH = Animator.StringToHash("IsOpen");

		public override void OnViewSetup(IView view)
		{
			base.OnViewSetup(view);

			_categoryPointerEventHandler = View.CategoryButton.AddComponent<PointerEventHandler>();
			_categoryPointerEventHandler.OnTapAction += ShowCategorySelector;

			_overlayPointerEventHandler = View.CategorySelectorOverlay.AddComponent<PointerEventHandler>();
			_overlayPointerEventHandler.OnTapAction += DismissCategorySelector;

			_closePointerEventHandler = View.CloseButton.AddComponent<PointerEventHandler>();
			_closePointerEventHandler.OnTapAction += DismissCategorySelector;

			// Runs after the tap handlers are wired, and builds the menu from whatever categories
			// the model holds at this point.
			Setup();
		}

		public override void OnViewDestroy()
		{
			base.OnViewDestroy();

			if (_categoryPointerEventHandler != null)
			{
				_categoryPointerEventHandler.OnTapAction -= ShowCategorySelector;
			}

			if (_overlayPointerEventHandler != null)
			{
				_overlayPointerEventHandler.OnTapAction -= DismissCategorySelector;
			}

			if (_closePointerEventHandler != null)
			{
				_closePointerEventHandler.OnTapAction -= DismissCategorySelector;
			}

			Cleanup();
		}

		private void Setup()
		{
			_categoryButtons = new List<ICategoryButtonViewController>();

			var cats = _model.Categories;
			var catPrefab = Resources.Load<GameObject>(CATEGORY_BUTTON_PREFAB);

			for (int i = 0; i < cats.Count; i++)
			{
				var catButtonObj = GameObject.Instantiate<GameObject>(catPrefab);
				// worldPositionStays false keeps the prefab's local layout under the container,
				// and SetAsLastSibling keeps the buttons in model order.
				catButtonObj.transform.SetParent(View.CategorySelectorButtonsContainer, false);
				catButtonObj.transform.SetAsLastSibling();
				var catButtonViewController = _viewFactory.Create<ICategoryButtonViewController>(catButtonObj);
				catButtonViewController.Populate(cats[i]);
				catButtonViewController.OnPress += OnCategoryButtonPressed;

				_categoryButtons.Add(catButtonViewController);
			}
		}

		private void Cleanup()
		{
			for (int i = 0; i < _categoryButtons.Count; i++)
			{
				_categoryButtons[i].OnPress -= OnCategoryButtonPressed;
			}

			// Cancel any active image requests
			if (!string.IsNullOrEmpty(_currentCategoryIconPath))
			{
				// Passes the same domain, path and callbacks that SetIconImage gave to
				// RequestImage.
				_apiService.CancelImageRequest(
					APIDomain.CDN_CONTENT_ROOT,
					_currentCategoryIconPath,
					OnIconImageDownloadSuccess,
					OnIconImageDownloadFailure);
			}
		}

		private void SetIconImage(string path)
		{
			// Hide icon
			View.CategoryIcon.gameObject.SetActive(false);
			// The icon is also made fully transparent at once, so the success handler's fade
			// starts from zero alpha.
			View.CategoryIcon.CrossFadeAlpha(0f, 0f, true);

			_currentCategoryIconPath = path;

			// Request image from API Service
			_apiService.RequestImage(
				APIDomain.CDN_CONTENT_ROOT,
				path,
				OnIconImageDownloadSuccess,
				OnIconImageDownloadFailure);
		}

		/// <summary>
		/// Every opening sends a selector click event before the selector is shown.
		/// </summary>
		public void ShowCategorySelector()
		{
			_analyticsService.SendCategorySelectorClick();

			View.CategorySelector.SetActive(true);
		}

		/// <summary>
		/// Dismisses the category selector.
		/// </summary>
		private void DismissCategorySelector()
		{
			View.CategorySelector.SetActive(false);
		}

		private void OnIconImageDownloadSuccess(Texture2D iconImageTexture)
		{
			// The sprite covers the whole texture, with its pivot at the bottom-left corner.
			View.CategoryIcon.sprite = Sprite.Create(iconImageTexture, new Rect(0f, 0f, iconImageTexture.width, iconImageTexture.height), Vector2.zero);
			View.CategoryIcon.gameObject.SetActive(true);
			View.CategoryIcon.CrossFadeAlpha(1f, 0.5f, true);
		}

		/// <summary>
		/// A failed download leaves the icon hidden, as SetIconImage left it.
		/// </summary>
		private void OnIconImageDownloadFailure(string errorMessage)
		{
		}

		public void Refresh()
		{
			if (_model.SelectedCategory == null)
			{
				View.CategoryUI.SetActive(false);
				View.LibraryUI.SetActive(true);
			}
			else
			{
				View.LibraryUI.SetActive(false);
				View.CategoryUI.SetActive(true);

				// Assumes at least one category button exists, because the old selection is
				// cleared by index before the new one is looked up.
				ICategoryKeyInfo catInfo = _model.SelectedCategory.Info;

				View.CategoryTitle.SetText(catInfo.Label);
				SetIconImage(catInfo.Icon);

				// Refresh selected category button state
				_categoryButtons[_selectedCategoryButton].SetSelected(false);

				// The index found in _model.Categories is used directly on _categoryButtons. With
				// keys a, b, c and c selected, button 2 is marked. A missing key gives -1, so the
				// old index is kept and no button stays selected.
				int s_index = _model.Categories.FindIndex(x => { return x.CategoryKey.Equals(catInfo.CategoryKey); });

				if (s_index > -1)
				{
					_selectedCategoryButton = s_index;
					_categoryButtons[_selectedCategoryButton].SetSelected(true);
				}
			}
		}

		private void OnCategoryButtonPressed(string categoryKey)
		{
			_analyticsService.SendCategorySelected(categoryKey, CATEGORY_MENU_BI_KEY);

			// The analytics event goes out first; listeners then get the key, and only after that
			// is the selector closed.
			if (CategorySelected != null)
			{
				CategorySelected(categoryKey);
			}

			DismissCategorySelector();
		}
	}
}

/*
 * Drives one horizontally scrolling shelf of books: OnViewSetup must run first, since it resolves
 * and configures the pooled scroller and item mutator that Populate later points at each shelf's
 * book list. Every item the scroller instantiates gets a book controller that reports selections
 * to this row. Holding the coloured plaque or the all-books button plays rollover audio. Tapping
 * either sends an analytics event and passes the category key to CategorySelectedCallback. The
 * all-books button is repositioned on every scroll change so it follows the right end of the book
 * content.
 */
using System;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.MyLibrary.V1.ItemMutators.Interfaces;
using CYDAVIK.MyLibrary.V1.Models.Interfaces;
using CYDAVIK.MyLibrary.V1.Payloads.Interfaces;
using CYDAVIK.MyLibrary.V1.Services.Interfaces;
using CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Events;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;
using CYDAVIK.UIServices.V1.Interfaces;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.MyLibrary.V1.ViewControllers
{
	public class CategoryRowViewController : BookRowViewController<ICategoryRowView>, ICategoryRowViewController
	{
		/// <summary>
		/// Receives the category key on a plaque or all-books tap; it is cleared in OnViewDestroy.
		/// </summary>
		public Action<string> CategorySelectedCallback { get; set; }

		[Inject]
		protected IMyLibraryAudioService _audioService = null;

		[Inject]
		protected IMyLibraryAnalyticsService _analyticsService = null;

		[Inject]
		protected ILibraryModel _model = null;

		/// <summary>
		/// Plaque colours chosen by row index modulo the eight entries; for example, row 9 takes
		/// entry 9 % 8 = 1, the second colour.
		/// </summary>
		private static Color32[] rowColors = new [] {
			new Color32(19, 106, 228, 0xff),
			new Color32(255, 68, 10, 0xff),
			new Color32(255, 156, 0, 0xff),
			new Color32(95, 0, 175, 0xff),
			new Color32(0, 97, 188, 0xff),
			new Color32(0, 106, 22, 0xff),
			new Color32(225, 127, 55, 0xff),
			new Color32(0, 131, 139, 0xff)
		};

		private PointerEventHandler _moreBooksPointerEventHandler;
		private PointerEventHandler _plaquePointerEventHandler;
		private IPooledScrollRect _pooledScroller;
		private IBookCollectionItemMutator _itemMutator;
		/// <summary>
		/// Amount subtracted from the content's right edge to place the all-books button; Populate
		/// sets it to the button width plus 40.
		/// </summary>
		private float _allBooksOffset;
		private string _categoryKey = string.Empty;
		private string _rolloverPath = string.Empty;
		private string _moreRolloverPath = string.Empty;
		private const string PLAQUE_BI_KEY = "ribbon";
		private const string ALL_BOOKS_BI_KEY = "all-btn";

		public override void OnViewSetup(IView view)
		{
			base.OnViewSetup(view);

			var container = Context.GetContext<MyLibraryContext>().Container;
			_pooledScroller = container.Resolve<IPooledScrollRect>(View.ScrollRect.gameObject);

			_pooledScroller.ItemSpacing = 25f;
			// Wide phones get a left padding of 55 instead of 25, while the right padding stays
			// 180 either way.
			if (CYDAVIK.Core.V1.Settings.QualityManager.IsWidePhone)
			{
				_pooledScroller.Padding = new RectOffset (55, 180, 0, 0);
			}
			else
			{
				_pooledScroller.Padding = new RectOffset (25, 180, 0, 0);
			}

			// The same mutator goes to the scroller and stays here, so Populate can hand it each
			// shelf's books.
			_itemMutator = container.Resolve<IBookCollectionItemMutator>();
			_pooledScroller.ItemMutator = _itemMutator;
			_pooledScroller.ItemPrefab = Resources.Load<RectTransform>(BOOK_PREFAB);
			_pooledScroller.ItemInstantiated += OnBookInstantiated;

			View.ScrollRect.onValueChanged.AddListener(OnScrollValueChanged);
		}

		/// <summary>
		/// Detaches the handlers and scroll listener that setup added; the null checks cover a row
		/// destroyed before Populate ever ran.
		/// </summary>
		public override void OnViewDestroy()
		{
			base.OnViewDestroy();

			BookSelectedCallback = null;

			if (_moreBooksPointerEventHandler != null)
			{
				_moreBooksPointerEventHandler.OnHoldAction -= OnMoreButtonHold;
				_moreBooksPointerEventHandler.OnTapAction -= OnMoreButtonTap;
			}

			if (_plaquePointerEventHandler != null)
			{
				_plaquePointerEventHandler.OnHoldAction -= OnPlaqueHold;
				_plaquePointerEventHandler.OnTapAction -= OnPlaqueTap;
			}

			View.ScrollRect.onValueChanged.RemoveListener(OnScrollValueChanged);

			if (CategorySelectedCallback != null)
			{
				CategorySelectedCallback = null;
			}
		}

		/// <summary>
		/// Can run again with a different shelf: scroll position returns to the start, and the
		/// colour, audio paths, key and books are all replaced.
		/// </summary>
		public override void Populate(IBookShelf payload, int index)
		{
			DataProviderIndex = index;

			View.Title.SetText(payload.Label);
			View.ScrollRect.horizontalNormalizedPosition = 0f;
			View.Plaque.color = rowColors[DataProviderIndex % rowColors.Length];

			_rolloverPath = payload.RolloverAudioPath;
			// The all-books audio comes from the model rather than the shelf, so
			// GeneralCategoryInfo must be set before rows are populated.
			_moreRolloverPath = _model.GeneralCategoryInfo.AllAudio.Path;
			_categoryKey = payload.CategoryKey;

			_itemMutator.SetDataProvider(payload.Books);
			_pooledScroller.ModelProvider = payload.Books;

			SetupPointerEventHandlers(payload);

			// Calculate default "all books" button offset.
			_allBooksOffset = View.AllBooksButton.sizeDelta.x + 40f;
		}

		protected void SetupPointerEventHandlers(IBookShelf payload)
		{
			// Each handler component is added once per row; later Populate calls find it set and
			// add no second component or subscription.
			if (_moreBooksPointerEventHandler == null)
			{
				_moreBooksPointerEventHandler = View.AllBooksButton.gameObject.AddComponent<PointerEventHandler>();
				_moreBooksPointerEventHandler.OnHoldAction += OnMoreButtonHold;
				_moreBooksPointerEventHandler.OnTapAction += OnMoreButtonTap;

				// On first setup only, the all-books container is made transparent at once, the
				// button is shown, and after a 2 s delay the container fades in over 0.5 s.
				View.AllBooksContainer.DOFade(0, 0f);
				View.AllBooksButton.gameObject.SetActive(true);
				View.AllBooksContainer.DOFade (1f, 0.5f).SetDelay (2f);
			}

			if (_plaquePointerEventHandler == null)
			{
				_plaquePointerEventHandler = View.Plaque.gameObject.AddComponent<PointerEventHandler>();
				_plaquePointerEventHandler.OnHoldAction += OnPlaqueHold;
				_plaquePointerEventHandler.OnTapAction += OnPlaqueTap;
			}
		}

		private void OnBookInstantiated(object sender, GameObjectInstantiatedEventArgs e)
		{
			var controller = _viewFactory.Create<IBookItemViewController>(e.GameObject);
			controller.BookSelected += OnBookItemSelected;

			_books.Add(controller);
		}

		/// <summary>
		/// Keeps the button's y and sets its x to the content x plus width minus _allBooksOffset;
		/// for content at x = -300 and 1500 wide with a 120-wide button (offset 160), x becomes
		/// 1040.
		/// </summary>
		private void OnScrollValueChanged(Vector2 value)
		{
			// Snap "more books" button placement to scroll
			View.AllBooksButton.anchoredPosition = new Vector2(
				View.BookContainer.anchoredPosition.x + View.BookContainer.rect.width - _allBooksOffset,
				View.AllBooksButton.anchoredPosition.y);
		}

		private void OnMoreButtonHold()
		{
			_audioService.PlayRolloverAudio(_moreRolloverPath, APIDomain.CDN_CONTENT_ROOT);
		}

		private void OnPlaqueHold()
		{
			// Play category rollover audio
			_audioService.PlayRolloverAudio(_rolloverPath, APIDomain.CDN_CONTENT_ROOT);
		}

		/// <summary>
		/// Plaque and all-books taps differ only in the source key sent with the analytics event.
		/// </summary>
		private void OnPlaqueTap()
		{
			_analyticsService.SendCategorySelected(_categoryKey, PLAQUE_BI_KEY);

			GoToCategory();
		}

		private void OnMoreButtonTap()
		{
			_analyticsService.SendCategorySelected(_categoryKey, ALL_BOOKS_BI_KEY);

			GoToCategory();
		}

		/// <summary>
		/// Without a callback set, a tap only sends analytics.
		/// </summary>
		private void GoToCategory()
		{
			if (CategorySelectedCallback != null)
			{
				CategorySelectedCallback(_categoryKey);
			}
		}
	}
}

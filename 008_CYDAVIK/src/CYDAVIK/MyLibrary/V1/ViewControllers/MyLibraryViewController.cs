/*
 * Controls the library screen: setup hides the progress indicator, sends a shell panel message and
 * wires the back button. It then fetches either the full library or, when the navigation
 * parameters hold a zone, the user's categories so that zone opens directly. The header and book
 * selector are created once, after the first successful payload, and their events lead into
 * LoadCategory or navigation. LoadCategory tracks the most recent request so that only its
 * response changes the model. Back from a category clears the selection and refetches the library;
 * back from the library requests navigation to the site map.
 */
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UIServices.V1.Interfaces;
using CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces;
using CYDAVIK.MyLibrary.V1.Services.Interfaces;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.MyLibrary.V1.Payloads.Interfaces;
using CYDAVIK.MyLibrary.V1.Models.Interfaces;
using CYDAVIK.KrakenIoc.Core.V1;
using UnityEngine;

namespace CYDAVIK.MyLibrary.V1.ViewControllers
{
	public class MyLibraryViewController : ViewController<IMyLibraryView>, IMyLibraryViewController
	{
		[Inject]
		protected IMyLibraryAPIService _apiService = null;

		[Inject]
		protected IMyLibraryAnalyticsService _analyticsService = null;

		[Inject]
		protected ILibraryModel _model = null;

		[Inject]
		protected IViewFactory _viewFactory = null;

		private IHeaderViewController _header;
		private IBookSelectorViewController _bookSelector;

		/// <summary>
		/// Last scroll value seen by OnBookSelectorScrollChange, compared with the new one to tell
		/// scroll direction.
		/// </summary>
		private Vector2 _previousScrollPosition = Vector2.one;
		/// <summary>
		/// Zone key taken from the navigation parameters; it is cleared whenever the full library
		/// is fetched.
		/// </summary>
		private string _navigationCategory = string.Empty;
		/// <summary>
		/// Key of the latest category request; it is empty when none is pending, and success
		/// responses for any other key are dropped.
		/// </summary>
		private string _requestedCategory = string.Empty;

		public override void OnViewSetup(IView view)
		{
			base.OnViewSetup(view);

			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
			Transmitter.instance.Send(new ChangeShellPanelSC(false));

			Setup();
		}

		public override void OnViewDestroy()
		{
			base.OnViewDestroy();

			View.BackButton.onClick.RemoveListener(OnBackButtonPressed);

			if (_bookSelector != null)
			{
				_bookSelector.ScrollValueChanged -= OnBookSelectorScrollChange;
				_bookSelector.BookSelected -= OnBookSelected;
				_bookSelector.CategorySelected -= LoadCategory;
			}

			if (_header != null)
			{
				_header.CategorySelected -= OnCategorySelected;
			}
		}

		private void OnBackButtonPressed()
		{
			if (_model.SelectedCategory == null)
			{
				Transmitter.instance.Send(new NavigationEventRequestedSC("SiteMap", null));
			}
			else
			{
				// Clearing the selection first makes the header show the library view when the new
				// payload refreshes it.
				_model.SelectedCategory = null;
				GetBuildLibraryPayload();
			}
		}

		/// <summary>
		/// The device back button takes the same path as the on-screen one.
		/// </summary>
		public void HandleSC(NativeBackButtonPressedSC command)
		{
			OnBackButtonPressed();
		}

		private void Setup()
		{
			View.BackButton.onClick.AddListener(OnBackButtonPressed);

			var navParams = SceneLoader.instance.navigateParameters;

			// Switch build to category building mode if we are returning to a world
			if (navParams.ContainsKey("zone"))
			{
				_navigationCategory = navParams["zone"];

				// OnGetUserCategoriesFailure is passed for both of the last two callbacks, so
				// either failure only logs.
				_apiService.GetUserCategories(OnGetUserCategoriesSuccess, OnGetUserCategoriesFailure, OnGetUserCategoriesFailure);
			}
			else
			{
				GetBuildLibraryPayload();
			}
		}

		private void GetBuildLibraryPayload()
		{
			_navigationCategory = string.Empty;

			_apiService.GetBuildLibrary(OnBuildLibraryPayloadSuccess, OnBuildLibraryPayloadFailure, OnBuildLibraryPayloadFailure);
		}

		private void OnBuildLibraryPayloadSuccess(IBuildLibraryPayload payload)
		{
			// The model is filled before CheckComponents and Refresh, so the header and selector
			// are created and refreshed against the new library data.
			_model.Populate(payload);

			var container = Context.GetContext<MyLibraryContext>().Container;

			CheckComponents();

			_header.Refresh();
			_bookSelector.Populate(BookSelectionMode.MULTI_CATEGORY);

			SendPageView("main");
		}

		private void OnBuildLibraryPayloadFailure()
		{
			Debug.Log("<color=red> Failed to obtain BuildLibrary payload </color>");
		}

		/// <summary>
		/// Opens the zone only if the payload has info for its key; a zone key missing from
		/// CategoryInfo falls back to the full library, which also clears _navigationCategory.
		/// </summary>
		private void OnGetUserCategoriesSuccess(IGetUserCategoriesPayload payload)
		{
			// Ensure category definition is valid
			if (payload.CategoryInfo.ContainsKey(_navigationCategory))
			{
				_model.SetCategories(payload.Categories, payload.CategoryInfo);

				CheckComponents();

				LoadCategory(_navigationCategory);
			}
			else
			{
				GetBuildLibraryPayload();
			}
		}

		private void OnGetUserCategoriesFailure()
		{
			Debug.Log("<color=red> Failed to obtain GetUserCategories payload </color>");
		}

		/// <summary>
		/// Creates each child controller and subscribes to it only the first time; later payloads
		/// reuse them, and OnViewDestroy removes these subscriptions.
		/// </summary>
		private void CheckComponents()
		{
			if (_header == null)
			{
				_header = _viewFactory.Create<IHeaderViewController>(View.Header);
				_header.CategorySelected += OnCategorySelected;
			}

			if (_bookSelector == null)
			{
				_bookSelector = _viewFactory.Create<IBookSelectorViewController>(View.BookSelector);
				_bookSelector.ScrollValueChanged += OnBookSelectorScrollChange;
				_bookSelector.BookSelected += OnBookSelected;
				_bookSelector.CategorySelected += LoadCategory;
			}
		}

		/// <summary>
		/// Only y values below 92 can change the header, but the previous value is stored in every
		/// case.
		/// </summary>
		private void OnBookSelectorScrollChange (Vector2 value)
		{
			// Hide / show header depending on scroll direction
			if (value.y < 92f)
			{
				// A positive change means y went down; changes of 0.001 or less are ignored.
				float yScrollPosChange = _previousScrollPosition.y - value.y;
				// Ignore tiny scroll delta
				if (Mathf.Abs(yScrollPosChange) > 0.001f)
				{
					bool atTopEdge = value.y >= 1f;

					// Opens when y is at least 1, or went up and is not negative; closes when y
					// went down and is below 1. From 0.6 to 0.5 the change is 0.1, so the header
					// closes; from 0.5 to 0.55 it is -0.05, so it opens.
					if (atTopEdge || yScrollPosChange < 0)
					{
						// Active (nav bar always visible at this point)
						if (value.y >= 0f)
						{
							_header.IsOpen = true;
						}
					}
					else
					{
						// Inactive
						_header.IsOpen = false;
					}
				}
			}
			_previousScrollPosition = value;
		}

		private void OnBookSelected(BookSelectedEventArgs eventArgs)
		{
			Transmitter.instance.Send(new NavigationEventRequestedSC(eventArgs.Url, eventArgs.NavigationArgs));
		}

		private void OnCategorySelected(string categoryKey)
		{
			LoadCategory(categoryKey);
		}

		private void LoadCategory(string categoryKey)
		{
			_requestedCategory = categoryKey;
			// The callback captures this call's key. If another LoadCategory ran before the reply
			// arrives, _requestedCategory differs and the reply is ignored, so loading A then B
			// drops A's reply. Only success responses are filtered this way.
			_apiService.GetCategory(categoryKey, payload => { if (_requestedCategory == categoryKey) OnGetCategoryPayloadSuccess(payload); }, OnGetCategoryPayloadFailure, OnGetCategoryPayloadFailure);
		}

		private void OnGetCategoryPayloadSuccess(IGetCategoriesPayload payload)
		{
			// At this point _requestedCategory still equals the key the guard checked.
			ICategoryInfo category = payload.Categories[_requestedCategory];

			if (category != null)
			{
				// GeneralCategoryInfo is stored here; category rows read the all-books audio path
				// from it when populated.
				_model.SelectedCategory = category;
				_model.GeneralCategoryInfo = payload.GeneralCategoryInfo;
				_model.Populate(category);

				_header.Refresh();
				_bookSelector.Populate(BookSelectionMode.SINGLE_CATEGORY);

				SendPageView(category.Info.CategoryKey);
			}

			// Cleared even when the category was null, so a later duplicate reply for the same key
			// is also dropped by the guard.
			_requestedCategory = string.Empty;
		}

		private void OnGetCategoryPayloadFailure()
		{
			Debug.LogFormat("<color=red> Failed to obtain {0} category payload </color>", _model.SelectedCategory);
		}

		private void SendPageView(string detailValue)
		{
			string primaryValue = "abcmouse_library";
			string secondaryValue = "member::library";
			// Appends the detail after a space to a fixed page name, so "main" and each category
			// key give separate page views.
			string pageView = string.Format("member::library::library::library {0}", detailValue);
			_analyticsService.SendView(primaryValue, secondaryValue, pageView);
		}

		public void Cleanup()
		{
		}
	}
}

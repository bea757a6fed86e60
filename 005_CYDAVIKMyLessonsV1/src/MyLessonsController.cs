/*
 * Root screen controller. On setup it clears navigation history, takes over the back-button event,
 * sends a page view, shows the spinner and requests lessons. On success the model is populated and
 * sorted, and then either the lessons list controller or the no-lessons controller is created over
 * its view container. Failure and timeout only log and hide the spinner. SetContainer must run
 * before the list reads the model's providers, because they resolve from that container.
 */
using UnityEngine;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UIServices.V1.Interfaces;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.MyLessons.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1
{
    public class MyLessonsController : ViewController<IMyLessonsView>, IMyLessonsController
    {
		[Inject] protected ILoadingIndicatorService loadingIndicator;
        [Inject] protected IMyLessonsAPIServices apiServices;
        [Inject] protected IMyLessonsModel model;
		[Inject] protected IViewFactory viewFactory;
		[Inject] protected INavigationService navigationServices;
		[Inject] protected IMyLessonsAnalyticsService analyticsService;
		private INoLessonsAvailableController noLessonsViewController;
		private ILessonsListViewController lessonListController;
		/// <summary>
		/// Link name sent to analytics when the on-screen back button is clicked.
		/// </summary>
		private const string BACKBUTTON_LINKNAME = "global schools:my lessons:backbutton";
        public override void OnViewSetup (IView view)
		{
			base.OnViewSetup (view);
			Setup ();
		}

		private void Setup()
		{
			this.navigationServices.ClearStack();
			// Assigning with = replaces any handler already on the navigation service instead of
			// adding to it.
			this.navigationServices.OnBackButtonEventRaised = BackButtonEvent;

			this.analyticsService.SendPageView();
			this.View.ButtonBack.onClick.AddListener (OnBackButtonClicked);

			// Turned off by the list controller after its prefab loads, or by ShowNoLessonsView;
			// the fail and timeout handlers log and turn it off.
			this.loadingIndicator.ShowLoadingSpinner(true, "MyLessons");

            apiServices.GetMyLessons (OnGetLessonsSuccess, OnGetLessonsFail, OnGetLessonsTimeout);
		}
		
        /// <summary>
        /// Populate must run first, because HasLessonsAvailable reads the sorted model.Payload.
        /// </summary>
        private void OnGetLessonsSuccess(IMyLessonsPayload payload)
		{
			this.model.Populate(payload);

			if(HasLessonsAvailable())
			{
                ShowLessonsList();
			}
			else
			{
				ShowNoLessonsView();
			}
		}

        private void ShowLessonsList()
		{
            this.View.NoLessonsAvailable.SetActive(false);

            // The reference is kept so that BackButtonEvent can reset the list's remembered
            // filter.
            lessonListController = viewFactory.Create<ILessonsListViewController> (View.LessonsList);
		}

		private void ShowNoLessonsView()
		{
			// Only the filter strip is hidden; this method does not touch the LessonsList object
			// itself.
			this.View.FilterButtons.SetActive(false);
			noLessonsViewController = viewFactory.Create<INoLessonsAvailableController>(this.View.NoLessonsAvailable);
			this.loadingIndicator.ShowLoadingSpinner(false, "MyLessons");

		}

        /// <summary>
        /// True only for a non-null, non-empty id list. model.Payload itself must already be set,
        /// which OnGetLessonsSuccess ensures. For example, an empty id list from the API takes the
        /// no-lessons path.
        /// </summary>
        private bool HasLessonsAvailable()
		{
			return model.Payload.MemberLessonIds != null && model.Payload.MemberLessonIds.Count > 0;
		}

		/// <summary>
		/// Neither a list nor the empty-state view is created on this path; the log and the hidden
		/// spinner are all that happen.
		/// </summary>
		private void OnGetLessonsFail(string failError)
		{
			Debug.LogError("Fail to get lessons data, error = " + failError);
			this.loadingIndicator.ShowLoadingSpinner(false, "MyLessons");
		}
		
		private void OnGetLessonsTimeout()
		{
			Debug.Log("Timeout to get lessons data");
			this.loadingIndicator.ShowLoadingSpinner(false, "MyLessons");
		}

		/// <summary>
		/// Reports the click to analytics, then hands the back navigation itself to the navigation
		/// service.
		/// </summary>
		private void OnBackButtonClicked()
		{
			analyticsService.SendLinkClick(BACKBUTTON_LINKNAME);
			this.navigationServices.BackButtonPressed();
		}
		
		/// <summary>
		/// Handler assigned in Setup. lessonListController is null when no list was shown (no
		/// lessons, failure, timeout or still loading), and then nothing is reset.
		/// </summary>
		private void BackButtonEvent()
		{
			if(lessonListController != null){
				lessonListController.ResetLessonsTab();
			}
		}

		/// <summary>
		/// Only stores the container on the model. The providers resolve from it lazily on first
		/// read, so it must be set before the lessons list is built.
		/// </summary>
		public void SetContainer(IContainer container)
		{
			Debug.Log("SetCOntainer = " + container);
			model.Container = container;
		}
    }
}

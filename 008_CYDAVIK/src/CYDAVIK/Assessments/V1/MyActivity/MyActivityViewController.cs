/*
 * Controls the My Activities view and switches between its home page and one assessment's skill
 * index page. Init records the destination and assessment id, registers a loading process, and
 * asks the data service to load. When loading finishes, BuildPage builds or reveals the requested
 * page, and the loading process is removed. The home page is built once and only reactivated
 * afterwards. The skill index page is destroyed and rebuilt on each visit. Two page builders are
 * injected under the names Home and SkillIndex.
 */
using CYDAVIK.Assessments.V1.Commands;
using CYDAVIK.Assessments.V1.Core;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine;

namespace CYDAVIK.Assessments.V1.MyActivity
{
	public class MyActivityViewController : ASMTViewController<IMyActivityView>, IMyActivityViewController
	{

		[Inject]
		private IMyActivityDataService _dataService;
		
		[Inject]
		private ICommandDispatcher _commandDispatcher;
		
		[Inject("Home")]
		private MyActivityPageBuilder _activityPageBuilder;
		[Inject("SkillIndex")]
		private MyActivityPageBuilder _activityIndexPageBuilder;

        [Inject]
        private IAssessmentLoadingIndicatorService _assessmentLoadingIndicatorService;
        
		private bool _hasBeenBuilt;

		private AssessmentNavigationDestination _currentPageLoaded;

		private AssessmentLoadingProcess _loadingProcess;

		public int? AssessmentId { get; private set; }
        /// <summary>
        /// The home page builder reads this to choose which grade-level section to expand.
        /// </summary>
        public int? ExpandedGroupId { get; set; }
		
		private GameObject _homeContainer;
		private GameObject _skillIndexContainer;
		
        public override void OnViewSetup(IView view)
		{
			base.OnViewSetup(view);
			CYDAVIKLog.Log(AssessmentLogCat.Core, "Activities OnViewSetup");
		}
		
		public Transform Transform => View.Transform;

		public GameObject GameObject => View.GameObject;

		
		public void Init(AssessmentNavigationDestination destination, int? assessmentId = null )
		{
            _assessmentLoadingIndicatorService.AddLoadingProcess(_loadingProcess);
            CYDAVIKLog.Log(AssessmentLogCat.Core, "Activities Init");
			
		    _currentPageLoaded = destination;
			AssessmentId = assessmentId;

			_dataService.LoadMyActivityData(this.OnActivityHomeDataLoaded);
		}
		
		private void OnActivityHomeDataLoaded()
		{
			_hasBeenBuilt = true;
			
			this.BuildPage();

			_assessmentLoadingIndicatorService.RemoveLoadingProcess(_loadingProcess);
		}

		private void BuildPage()
		{
			// The skill index page needs an assessment id. Without one, the home page is shown
			// instead.
			if (_currentPageLoaded == AssessmentNavigationDestination.SkillActivities && AssessmentId.HasValue)
			{
				this.SetActiveState(_homeContainer, false);
				// The previous skill index page is discarded so the new one reflects the current
				// AssessmentId.
				Object.Destroy(_skillIndexContainer);
				_skillIndexContainer = _activityIndexPageBuilder.BuildPage(View.Transform);
			}
			else
			{
				this.SetActiveState(_skillIndexContainer, false);
				// SetActiveState returns false only when the home container does not exist yet,
				// and that is the one case that builds it.
				if (!this.SetActiveState(_homeContainer, true))
				{
					_homeContainer = _activityPageBuilder.BuildPage(View.Transform);
				}
			}
		}
		
		/// <summary>
		/// Returns whether the object existed and had its active state set.
		/// </summary>
		private bool SetActiveState(GameObject go, bool activeState)
		{
			if (go != null)
			{
				go.SetActive(activeState);
				return true;
			}

			return false;
		}
	}

	public class MyActivityView : View, IMyActivityView
	{
	
	}
}

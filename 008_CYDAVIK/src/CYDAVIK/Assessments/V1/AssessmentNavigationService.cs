/*
 * Routes the user between the assessment zones (home, experience, completion and the activity
 * views) and out to other scenes. Entry goes through NavigateToLandingZone, which registers
 * command listeners once, waits on a shared loading stack fed by family and avatar data, and then
 * picks a start view from the incoming parameters. Each zone switch destroys other zone views,
 * asks the view factory for the new one and dispatches a navigation command. Leaving the feature
 * usually sends a clearing command first. Origin, set to either the parent-center or the player
 * origin, decides whether an experience is restarted or confirmed and whether returning from
 * completion clears the assessment stack.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Assessments.V1.Commands;
using CYDAVIK.Assessments.V1.MyActivity;
using CYDAVIK.Assessments.V1.WebService.Payloads;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.WebServices.V1;
using MovementEffects;

namespace CYDAVIK.Assessments.V1
{
    public class AssessmentNavigationService : IAssessmentNavigationService, IDisposable
    {
        [Inject]
        private IAssessmentServicesWrapper _servicesWrapper;

        [Inject]
        private IAssessmentLoadingIndicatorService _loadingService;

        [Inject]
        private IAssessmentZoneViewFactory _assessmentZoneFactory;

        [Inject]
        private ICommandDispatcher _commandDispatcher;

        [Inject]
        private IShell _shell;

        [Inject]
        private IAssessmentActivityPlayer _activityPlayer;

        /// <summary>
        /// Guards Init so the two command listeners are added only once per instance.
        /// </summary>
        private bool _initComplete;

        /// <summary>
        /// Read by NavigateToNextAssessment, so each path sets it before
        /// PrepareAssessmentExperience runs.
        /// </summary>
        private int _nextAssessmentIdToLoad;
        /// <summary>
        /// Content id taken from the landing parameters; StartActivity and ReplayActivity both
        /// start the player with it.
        /// </summary>
        private int _currentCID;
        private const string COMPLETION_THEME_KEY = "completion_theme";
        /// <summary>
        /// Assigned either the parent-center origin or the assessment-player origin here; drives
        /// restart versus confirm and the stack clearing after completion.
        /// </summary>
        public string Origin{get; private set;}

        /// <summary>
        /// One loading-process object shared by every add and remove pair below, so each
        /// RemoveLoadingProcess matches the add made before it.
        /// </summary>
        private AssessmentLoadingProcess _loadingProcess = new AssessmentLoadingProcess();
        /// <summary>
        /// Navigation waiters queue on this stack through CallWhenHasData; LoadDependencies adds
        /// one entry per data source it waits on.
        /// </summary>
        private LoadingStack _coreDependencies = new LoadingStack();

        /// <summary>
        /// Destroys all five zone views, detaches both command listeners and drops the injected
        /// references.
        /// </summary>
        public void Dispose()
        {
            _assessmentZoneFactory.DestroyView(ZoneType.Experince);
            _assessmentZoneFactory.DestroyView(ZoneType.Completion);
            _assessmentZoneFactory.DestroyView(ZoneType.Home);
            _assessmentZoneFactory.DestroyView(ZoneType.MyActivityHome);
            _assessmentZoneFactory.DestroyView(ZoneType.MyActivitySkillIndex);
            _commandDispatcher.RemoveListener<AssessmentExperienceEndedCommmand>(HandleAssessmentExperienceEnded);
            _commandDispatcher.RemoveListener<AssessmentLifecycleUpdateCommand>(HandleLifecycleUpdatedCommand);

            _shell = null;
            _servicesWrapper = null;
            _loadingService = null;
            _assessmentZoneFactory = null;
            _commandDispatcher = null;
        }

        /// <summary>
        /// Sets the default origin and registers listeners the first time a landing navigation
        /// happens; later calls do nothing.
        /// </summary>
        private void Init()
        {
            if (!_initComplete)
            {
                Origin = AssessmentCenterConstants.ORIGIN_PARENT_ASSESSMENT_CENTER;
               
                _commandDispatcher.AddListener<AssessmentExperienceEndedCommmand>(HandleAssessmentExperienceEnded);
                _commandDispatcher.AddListener<AssessmentLifecycleUpdateCommand>(HandleLifecycleUpdatedCommand);
                _initComplete = true;
            }
        }
            

        /// <summary>
        /// Function to ensure we have all the required data first before doing anything.
        /// </summary>
        private void LoadDependencies()
        {
            // The two Add calls pair with the two Remove callbacks below, one for family data and
            // one for the avatar; adding or dropping a data source must keep the counts matched.
            _coreDependencies.Add();
            _coreDependencies.Add();
            // Family data is requested here, while avatar data is only waited on.
            _servicesWrapper.ProfileService.LoadFamilyData();
            _servicesWrapper.ProfileService.FamilyDataLoading.CallWhenHasData(_coreDependencies.Remove);
            _servicesWrapper.ProfileService.AvatarLoading.CallWhenHasData(_coreDependencies.Remove);
        }

        /// <summary>
        /// Returns true only for a present, parseable value. Example: "42" gives true and 42, "abc"
        /// logs a warning and gives false with 0, and a missing key gives false without logging.
        /// </summary>
        private bool TryGetAndParseParam(Dictionary<string, string> parameters, string key, out int val)
        {
            val = 0;
            if (parameters.ContainsKey(key))
            {
                if (int.TryParse(parameters[key], out val))
                {
                    return true;
                }
                else
                {
                    CYDAVIKLog.LogWarningFormat("Could not parse {0}: {1}", key, parameters[key]);
                }
            }

            return false;
        }

        /// <summary>
        /// Queues exactly one navigation on the core stack. Keys are checked in the order cid,
        /// AssessmentId, SkillIndex, and the first parseable one wins. Example: AssessmentId=7 with
        /// SkillIndex=3 opens experience 7 and ignores the skill index. Null parameters or no
        /// usable key land on the assessment home.
        /// </summary>
        public void NavigateToLandingZone(Dictionary<string, string> parameters)
        {
            _shell.HideShell();

            // LoadDependencies runs only when enumeration calls back, so the waits queued below
            // are registered before the stack receives its entries.
            WebServicesWrapper.instance.ResourceEnumerate(AssessmentCenterConstants.ASMT_ENDPOINT_KEY, LoadDependencies);

            Init();
            if (parameters != null)
            {
                int cid;
                if (TryGetAndParseParam(parameters, "cid", out cid))
                {
                    _currentCID = cid;
                    _coreDependencies.CallWhenHasData(StartActivity);
                    return;
                }

                int id;
                if (TryGetAndParseParam(parameters, "AssessmentId", out id))
                {
                    _nextAssessmentIdToLoad = id;
                    _coreDependencies.CallWhenHasData(PrepareAssessmentExperience);
                    return;
                }

                int skillIndexId;
                if(TryGetAndParseParam(parameters, "SkillIndex", out skillIndexId))
                {
                    _coreDependencies.CallWhenHasData((() =>
                        {
                            // Both keys are removed from the scene loader's shared parameters
                            // before navigating, so NavigateToActivity, which reads SkillIndex
                            // from there, does not pick these entries up.
                            SceneLoader.instance.navigateParameters.Remove("AssessmentId");
                            SceneLoader.instance.navigateParameters.Remove("SkillIndex");
                            NavigateToMyActivitySkillIndex(skillIndexId);
                        }));
                    return;
                }
            }

            _coreDependencies.CallWhenHasData(NavigateToAssessmentHome);
        }
        

        /// <summary>
        /// Resets Origin to the parent center, so an experience opened from here is confirmed
        /// rather than restarted.
        /// </summary>
        public void NavigateToAssessmentHome()
        {
            CYDAVIKLog.Log(AssessmentLogCat.Core, "Navigate To Assessment Home");
            Origin = AssessmentCenterConstants.ORIGIN_PARENT_ASSESSMENT_CENTER;

            EnsureOtherViewsAreDestroyed(ZoneType.Home);
            _assessmentZoneFactory.CreateAssessmentCenterView();
            _commandDispatcher.Dispatch<AssessmentNavigationCommand>(new AssessmentNavigationCommand(AssessmentNavigationDestination.Home ));
        }

        /// <summary>
        /// Navigates to a different scene, outside of the Assessments feature.
        /// </summary>
        public void NavigateToScene(string sceneName)
        {
            CYDAVIKLog.Log(AssessmentLogCat.Generic, "Navigate from Assessments to " + sceneName );
            // The clearing command goes out before the scene change is requested.
            ClearAssessmentsStack();
            Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC(sceneName));
        }

        /// <summary>
        /// Navigates to the an activity, outside of the Assessments feature.
        /// </summary>
        public void NavigateToActivity(string sceneName, int lessonId)
        {
            // A null SubscriptionData counts as not subscribed and shows the membership warning
            // instead of leaving.
            if (_servicesWrapper.ProfileService.SubscriptionData != null && _servicesWrapper.ProfileService.SubscriptionData.IsSubscribed)
            {
                CYDAVIKLog.Log(AssessmentLogCat.Generic, "Navigate from Assessments to " + sceneName );
                ClearAssessmentsStack();
                // Never read again, but stays reachable through its load-complete subscription; it
                // writes the cookies now and again after the next page load, matching the
                // parameters added below.
                AssessmentCookieSetter cookieSetter = new AssessmentCookieSetter(lessonId);
                NavigationEventRequestedSC nEventReq = new NavigationEventRequestedSC(sceneName);
                nEventReq.m_parameters.Add("member_lesson_id", lessonId.ToString());
                nEventReq.m_parameters.Add("lastactivityarea", "parentAssessment");
                nEventReq.m_parameters.Add("pageArea", "assessment center");
                nEventReq.m_parameters.Add("lessonType", "assessment");
                nEventReq.m_parameters.Add("prevent_continue_override", string.Empty );
                nEventReq.m_parameters.Add("continueTo", "/html5/assessment");

                // Passes the skill index on to the activity scene while it is still in the shared
                // parameters.
                if (SceneLoader.instance.navigateParameters.ContainsKey("SkillIndex"))
                {
                    nEventReq.m_parameters.Add("SkillIndex", SceneLoader.instance.navigateParameters["SkillIndex"]);
                }

                Transmitter.instance.Send<NavigationEventRequestedSC>(nEventReq);
            }
            else
            {
                _servicesWrapper.AssessmentModalService.ShowNoAbcMouseSubscriptionWarning();
            }
        }

        public void NavigateBackOutOfAssessments()
        {
            CYDAVIKLog.Log(AssessmentLogCat.Generic, "Navigate back out of assessments" );

            ClearAssessmentsStack();
            // The shell back action is deferred 0.1 seconds through Timing.CallDelayed instead of
            // running in this call.
            Timing.CallDelayed(0.1f, _shell.BackButton);
        }

        /// <summary>
        /// Destroys the current experience view along with the others, then restarts the player
        /// with the stored content id 0.1 seconds later; StartActivity also switches Origin to the
        /// player origin.
        /// </summary>
        public void ReplayActivity()
        {
            EnsureOtherViewsAreDestroyed(ZoneType.Experince);
            Timing.CallDelayed(0.1f, StartActivity);
        }

        /// <summary>
        /// The loading indicator stays up until GoToLessons runs, and that method removes it on
        /// both branches.
        /// </summary>
        public void DeepLinkToMyLessons()
        {
            _loadingService.AddLoadingProcess(_loadingProcess);
            _servicesWrapper.ProfileService.SwitchMemberInShellToCurrentUser(GoToLessons);
        }

        /// <summary>
        /// true opens the standard My Lessons scene; false shows the membership warning and stays
        /// in place.
        /// </summary>
        private void GoToLessons(bool activeAbcMouse){
            _loadingService.RemoveLoadingProcess(_loadingProcess);
            if (activeAbcMouse) {
                Transmitter.instance.Send<NavigationEventRequestedSC> (new NavigationEventRequestedSC ("MyLessons"));   //Navigate to standard My Lessons
            } else {
                _servicesWrapper.AssessmentModalService.ShowNoAbcMouseSubscriptionWarning(); //Cant subscribe in UWP so just show message about subscribing elsewhere and move on.
            }
        }

        /// <summary>
        /// The id must be stored before PrepareAssessmentExperience, because
        /// NavigateToNextAssessment reads it from the field.
        /// </summary>
        public void NavigateToAssessmentExperience(int id)
        {
            CYDAVIKLog.Log(AssessmentLogCat.Core, "Navigate To Assessment Experience " + id)
                ;
            _nextAssessmentIdToLoad = id;

            PrepareAssessmentExperience();
            _commandDispatcher.Dispatch<AssessmentNavigationCommand>(
                new AssessmentNavigationCommand(AssessmentNavigationDestination.Experience));
        }

        private void PrepareAssessmentExperience()
        {
            EnsureOtherViewsAreDestroyed(ZoneType.Experince);
            _assessmentZoneFactory.CreateAssessmentExperienceView();
            NavigateToNextAssessment();
        }

        /// <summary>
        /// From the player origin the assessment is restarted and the stack cleared; from any other
        /// origin it is confirmed.
        /// </summary>
        private void NavigateToNextAssessment()
        {
            if (Origin == AssessmentCenterConstants.ORIGIN_ASSESSMENT_PLAYER)
            {
                _servicesWrapper.AssessmentCenterExperienceService.RestartAssessment(_nextAssessmentIdToLoad);
                ClearAssessmentsStack();
            }
            else
            {
                _servicesWrapper.AssessmentCenterExperienceService.ConfirmAssessment(_nextAssessmentIdToLoad);
            }
        }

        /// <summary>
        /// Shows the loading indicator until the activities view exists; groupId, which may be
        /// null, is handed to the view as ExpandedGroupId.
        /// </summary>
        public void NavigateToMyActivityHome(int? groupId)
        {
            _loadingService.AddLoadingProcess(_loadingProcess);
            PrepareMyActivities(() => InternalNavigateToMyActivityHome(groupId));
        }

        /// <summary>
        /// Ensures the Other Assessment Zone Views are destroyed
        /// This is to avoid bugs where the "Loading..." Screen obscures the AssessmentZone's View and hides collisions
        /// </summary>
        private void EnsureOtherViewsAreDestroyed(ZoneType zoneType)
        {
            // Each case destroys the other known zone views and keeps the target, except
            // Experience, which destroys itself too so PrepareAssessmentExperience creates a new
            // one each time. The two activity zones keep each other's views, and any other zone
            // type destroys nothing.
            switch (zoneType)
            {
                case ZoneType.Home:
                    _assessmentZoneFactory.DestroyView(ZoneType.Experince);
                    _assessmentZoneFactory.DestroyView(ZoneType.Completion);
                    _assessmentZoneFactory.DestroyView(ZoneType.MyActivityHome);
                    _assessmentZoneFactory.DestroyView(ZoneType.MyActivitySkillIndex);
                    break;
                case ZoneType.Experince:
                    _assessmentZoneFactory.DestroyView(ZoneType.MyActivityHome);
                    _assessmentZoneFactory.DestroyView(ZoneType.MyActivitySkillIndex);
                    _assessmentZoneFactory.DestroyView(ZoneType.Completion);
                    _assessmentZoneFactory.DestroyView(ZoneType.Home);
                    _assessmentZoneFactory.DestroyView(ZoneType.Experince);
                    break;
                case ZoneType.Completion:
                    _assessmentZoneFactory.DestroyView(ZoneType.Experince);
                    _assessmentZoneFactory.DestroyView(ZoneType.MyActivityHome);
                    _assessmentZoneFactory.DestroyView(ZoneType.MyActivitySkillIndex);
                    _assessmentZoneFactory.DestroyView(ZoneType.Home);
                    break;
                case ZoneType.MyActivityHome:
                case ZoneType.MyActivitySkillIndex:
                    _assessmentZoneFactory.DestroyView(ZoneType.Experince);
                    _assessmentZoneFactory.DestroyView(ZoneType.Completion);
                    _assessmentZoneFactory.DestroyView(ZoneType.Home);
                    break;
            }
        }
        
        /// <summary>
        /// Loading is removed only after the view is created and the navigation command dispatched.
        /// </summary>
        private void InternalNavigateToMyActivityHome(int? groupId)
        {
            EnsureOtherViewsAreDestroyed(ZoneType.MyActivityHome);
            IMyActivityViewController view = _assessmentZoneFactory.CreateMyActivitiesMainView(AssessmentNavigationDestination.MyActivities);
            view.ExpandedGroupId = groupId;
            CYDAVIKLog.Log(AssessmentLogCat.Core, "Navigate To My Activities");
            _commandDispatcher.Dispatch<AssessmentNavigationCommand>(new AssessmentNavigationCommand(AssessmentNavigationDestination.MyActivities));
            _loadingService.RemoveLoadingProcess(_loadingProcess);
        }

        public void NavigateToMyActivitySkillIndex(int id)
        {
            _loadingService.AddLoadingProcess(_loadingProcess);
            PrepareMyActivities(() => InternalNavigateToMyActivitySkillIndex(id));
        }

        private void InternalNavigateToMyActivitySkillIndex(int id)
        {
            EnsureOtherViewsAreDestroyed(ZoneType.MyActivitySkillIndex);
            _assessmentZoneFactory.CreateMyActivitiesMainView(AssessmentNavigationDestination.SkillActivities, id);
            CYDAVIKLog.Log(AssessmentLogCat.Core, "Navigate To My Activities");
            _commandDispatcher.Dispatch<AssessmentNavigationCommand>(new AssessmentNavigationCommand(AssessmentNavigationDestination.SkillActivities));
            _loadingService.RemoveLoadingProcess(_loadingProcess);
        }

        /// <summary>
        /// Runs the action at once if the data has loaded at least once; otherwise starts the load
        /// and runs it when data arrives, so callers must not assume it has run on return.
        /// </summary>
        private void PrepareMyActivities(Action navigationAction)
        {
            if(_servicesWrapper.AssessmentDataService.HasLoadedOnce)
            {
                navigationAction();
            }
            else
            {
                _servicesWrapper.AssessmentDataService.LoadAssessmentCenterData();
                _servicesWrapper.AssessmentDataService.Loading.CallWhenHasData(navigationAction);
            }
        }

        /// <summary>
        /// Switching Origin to the player origin makes NavigateToNextAssessment restart the
        /// assessment and clear the stack.
        /// </summary>
        private void StartActivity()
        {
            CYDAVIKLog.Log(AssessmentLogCat.Generic, "Start Activity " + _nextAssessmentIdToLoad);
            Origin = AssessmentCenterConstants.ORIGIN_ASSESSMENT_PLAYER;

            _activityPlayer.StartActivity(_currentCID, StartActivityResponse);
        }

        /// <summary>
        /// A payload without EngineInfo is logged and dropped. Otherwise its assessment id becomes
        /// the next one to load, and the experience is prepared through CallWhenHasCurrentData on
        /// the core stack.
        /// </summary>
        private void StartActivityResponse(AssessmentActivityPayload activity)
        {

            if(activity.EngineInfo != null) {

            }
            else {
                CYDAVIKLog.LogWarning(AssessmentLogCat.Generic, "invalid payload");
                return;
            }

            _nextAssessmentIdToLoad = activity.EngineInfo.ContentInfo.AssessmentInfo.AssessmentId;
            _coreDependencies.CallWhenHasCurrentData(PrepareAssessmentExperience);
        }

        /// <summary>
        /// Accepts only a completion destination whose options contain the completion_theme key;
        /// null commands, destinations or options count as invalid.
        /// </summary>
        private bool IsValidCompletionCommand(AssessmentExperienceEndedCommmand command)
        {
            if (command == null || command.Destination == null)
            {
                return false;
            }

            if (command.Destination.m_destination == AssessmentCenterConstants.DESTINATION_COMPLETION
                && command.Destination.m_options != null
                && command.Destination.m_options.ContainsKey(COMPLETION_THEME_KEY))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A valid command opens the completion view with the theme from the options; otherwise the
        /// stack is cleared and the shell goes back at once.
        /// </summary>
        public void HandleAssessmentExperienceEnded(AssessmentExperienceEndedCommmand command)
        {
            if (IsValidCompletionCommand(command))
            {
                string theme = command.Destination.m_options[COMPLETION_THEME_KEY];
                CYDAVIKLog.Log(AssessmentLogCat.Core, "Experience Ended. Navigate to Desintation: " + theme);
                NavigateToCompletion(theme, command.AssessmentId, command.InstanceId);
            }
            else
            {
                CYDAVIKLog.LogWarning(AssessmentLogCat.Core, "Experience Ended. No valid Destination. Navigate 'Back'");
                ClearAssessmentsStack();
                _shell.BackButton();
            }
        }

        /// <summary>
        /// CompletionScreenBuiltCallBack is handed to the factory and, when invoked, dispatches the
        /// Finish lifecycle status for the given assessment id.
        /// </summary>
        private void NavigateToCompletion(string destination, int assessmentId, int? instanceId)
        {
            CYDAVIKLog.Log(AssessmentLogCat.Core, "Navigate To Assessment Completion");
            _assessmentZoneFactory.CreateCompletionScreenView(destination, assessmentId, instanceId, CompletionScreenBuiltCallBack);
            _commandDispatcher.Dispatch<AssessmentNavigationCommand>(new AssessmentNavigationCommand(AssessmentNavigationDestination.Completion));
        }

        private void CompletionScreenBuiltCallBack(int assessmentId)
        {
            _commandDispatcher.Dispatch<AssessmentLifecycleUpdateCommand>(new AssessmentLifecycleUpdateCommand(assessmentId
                , AssessmentLifecycleStatus.Finish));
        }

        /// <summary>
        /// Only ReturnFromCompletion is acted on: the stack is cleared first for the player origin,
        /// then the completion view is destroyed. Other statuses, including the Finish this class
        /// dispatches, are ignored.
        /// </summary>
        public void HandleLifecycleUpdatedCommand(AssessmentLifecycleUpdateCommand command)
        {
            if (command.Status == AssessmentLifecycleStatus.ReturnFromCompletion && Origin == AssessmentCenterConstants.ORIGIN_ASSESSMENT_PLAYER)
            {
                ClearAssessmentsStack();
            }

            if (command.Status == AssessmentLifecycleStatus.ReturnFromCompletion)
            {
                _assessmentZoneFactory.DestroyView(ZoneType.Completion);
            }
        }

    	/// <summary>
    	/// Sends a clearing command keyed by the ParentAssessmentControlReverseSC type through the
    	/// transmitter.
    	/// </summary>
    	private void ClearAssessmentsStack()
    	{
    		Transmitter.instance.Send<ClearingCommand>( new ClearingCommand( typeof(ParentAssessmentControlReverseSC) ) );
    	}
    }
}

/*
 * Drives the screen fade and server calls that take the current member into an assessment and back
 * out. ConfirmAssessment or RestartAssessment starts a black fade and asks the web service to
 * start, resume or restart. The reply becomes a LoadAssessmentCommand, which this same class also
 * listens for; that listener calls Ready on the stored fade, and the fade's ready callback clears
 * the loading indicator and dispatches StartLoadedAssessment. A failed reply instead hooks a
 * warning modal onto the fade-out. Lifecycle commands end the flow, and Dispose removes the two
 * listeners that the constructor adds.
 */
using System;

using MovementEffects;

using CYDAVIK.Assessments.V1.UI;
using CYDAVIK.Assessments.V1.WebService;
using CYDAVIK.Assessments.V1.WebService.Payloads;

using CYDAVIK.UIServices.V1;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Assessments.V1.Commands;
using CYDAVIK.Core.Utils.V1;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.Utils.V2;

namespace CYDAVIK.Assessments.V1
{
    public class AssessmentCenterExperienceService : IAssessmentCenterExperienceService, IDisposable
    {
        #region Fields
        [Inject]
        IAssessmentServicesWrapper _servicesWrapper;

        /// <summary>
        /// Set from the constructor argument and used there at once to add the listeners; Dispose
        /// removes them through the same instance.
        /// </summary>
        ICommandDispatcher _commandDispatcher;

        [Inject]
        IAssessmentLoadingIndicatorService _loadingIndicatorService;

        [Inject]
        IAssessmentModalService _modalService;

        [Inject]
        IAssessmentNavigationService _navigationService;

        UILayer _uiLayer;
        
        /// <summary>
        /// Holds the fade from the latest ConfirmAssessment or RestartAssessment. OnLoadAssessment
        /// and the failure path call Ready on it, so BeginTransition must have run first. The fade
        /// made by CancelAssessment is not stored here.
        /// </summary>
        FadeTransition _fadeTransition;
        /// <summary>
        /// Added when the confirm fade has faded in and removed when that fade reports ready; null
        /// while this class has no indicator registered.
        /// </summary>
        AssessmentLoadingProcess _loadingProcess;
        #endregion

        public AssessmentCenterExperienceService(ICommandDispatcher commandDispatcher)
        {
            this._commandDispatcher = commandDispatcher;
            this._uiLayer = UILayer.Find();

            // LoadExperiencePayload dispatches this same command, so the fade is released only
            // after the command has gone through the dispatcher.
            _commandDispatcher.AddListener<LoadAssessmentCommand>(OnLoadAssessment);
            _commandDispatcher.AddListener<AssessmentLifecycleUpdateCommand>(OnAssessmentUpdated);

        }

        /// <summary>
        /// Form number sent with start and restart requests; null means no form was picked. The
        /// modal service sets it just before navigating, and this class never resets it.
        /// </summary>
        public int? AssessmentForm { get; set; }
        #region API

        public void Dispose()
        {
            CYDAVIKLog.Log(AssessmentLogCat.PACenter, "AssessmentCenterExperienceService Destructed");
            _commandDispatcher.RemoveListener<LoadAssessmentCommand>(OnLoadAssessment);
            _commandDispatcher.RemoveListener<AssessmentLifecycleUpdateCommand>(OnAssessmentUpdated);
        }


        public void ConfirmAssessment(int id)
        {
            CYDAVIKLog.Log(AssessmentLogCat.Experience, "Confirm Assessment " + id);
            BeginTransition();

            // If avatar data is present, the request goes out at once. Otherwise family data
            // loading starts, and the request is sent after a fixed 2-second delay whether or not
            // that load has finished.
            if(_servicesWrapper.ProfileService.AvatarLoading.HasCurrentData)
            {
                StartAssessment(id);
            }
            else
            {
                _servicesWrapper.ProfileService.LoadFamilyData();

                Timing.CallDelayed(2f, () => {
                    StartAssessment(id);
                });
            }
        }

        /// <summary>
        /// The fade is flagged to need a Ready call. Once it has faded in, a loading process is
        /// added; when it reports ready, that process is removed and the loaded assessment is
        /// started.
        /// </summary>
        void BeginTransition()
        {
            FadeTransition.Parameters parameters = BaseTransitionParams();
            parameters.m_requireReady = true;
            parameters.m_readyCallback = OnConfirmAssessmentFadeReady;
            parameters.m_fadeInDoneCallback = ReleaseLoadingIndicator;

            _fadeTransition = CreateFadeTransition(parameters);

        }

        void OnAssessmentUpdated(AssessmentLifecycleUpdateCommand command)
        {
            // Only Finish and Cancel are handled; any other status is ignored.
            switch (command.Status)
            {
                case AssessmentLifecycleStatus.Finish:
                    FinishAssessment();
                    break;
                case AssessmentLifecycleStatus.Cancel:
                    CancelAssessment();
                    break;
            }
        }


        void StartAssessment(int id) {
            // Without loaded assessment data the instance status can't be checked, so a new
            // attempt is started. With data, status START resumes the existing instance, and
            // InstanceId must then have a value or .Value throws.
            if(_servicesWrapper.AssessmentDataService.Loading.HasData) {
                AssessmentData assessmentInfo = _servicesWrapper.AssessmentDataService.GetAssessmentDataById(id);
                if (assessmentInfo.InstanceStatus == AssessmentInstanceStatus.START) {
                    _servicesWrapper.AssessmentWebService.ResumeAssessment(assessmentInfo.InstanceId.Value, OnConfirmAssessmentLoaded);
                }
                else {
                    _servicesWrapper.AssessmentWebService.StartAssessment(_servicesWrapper.ProfileService.CurrentMember.m_id, id, AssessmentForm, OnConfirmAssessmentLoaded);
                }
            }
            else {
                _servicesWrapper.AssessmentWebService.StartAssessment(_servicesWrapper.ProfileService.CurrentMember.m_id, id, AssessmentForm, OnConfirmAssessmentLoaded);
            }
        }

        public void RestartAssessment(int id) {         
            BeginTransition();
            _servicesWrapper.AssessmentWebService.RestartAssessment(_servicesWrapper.ProfileService.CurrentMember.m_id, id, AssessmentForm, OnConfirmAssessmentLoaded);
        }
        #endregion

        #region Assessment Events

        void OnConfirmAssessmentLoaded(CYDAVIKWebServicesResponse<AssessmentExperienceInfoPayload> data)
        {
            CYDAVIKLog.Log(AssessmentLogCat.Experience, "ConfirmAssessment Loaded");
            if (data.m_success)
            {
                AssessmentExperienceInfoPayload payload = data.m_payload;
                LoadExperiencePayload(payload);
            }
            else
            {
                CYDAVIKLog.LogWarning(AssessmentLogCat.WebServices, "Load Experience Payload False:  " + UnityEngine.JsonUtility.ToJson(data));
                // No LoadAssessmentCommand follows a failure, so the fade is released here, with
                // the warning set to appear after the fade-out completes.
                _fadeTransition.m_OnFadeOutComplete += InvalidAssessmentWarning;
                _fadeTransition.Ready();
            }
        }

        void InvalidAssessmentWarning()
        {
            AssessmentCenterWarningModalInfo info = new AssessmentCenterWarningModalInfo();
            info.Message = "This selection is not available.  Please try a different item.";
            info.Name = "Oops!";
            // Closing the warning runs NavigateBackOutOfAssessments, which leaves the assessment
            // flow.
            _modalService.ShowModalCustomAction(info, _navigationService.NavigateBackOutOfAssessments);
        }

        void LoadExperiencePayload(AssessmentExperienceInfoPayload payload) {
            CYDAVIKLog.Log(AssessmentLogCat.Experience, "LoadExperiencePayload");
            AssessmentInfoData infoPayload = null;
            
            // it's possible the assessment web service didn't return anything in Assessment Info
           if(payload.m_assessmentInfo == null) {
               if(_servicesWrapper.AssessmentDataService.Loading.HasData) {
                   infoPayload = _servicesWrapper.AssessmentDataService.GetRawAssessmentInfoPayload(payload.m_instanceInfo.m_assessmentId);
               }
               else {
                   CYDAVIKLog.LogError(AssessmentLogCat.Experience, "Assessment Data was not loaded!");
               }
           }
           else {
               // Copies the instance id onto the returned info, so receivers of
               // LoadAssessmentCommand find it there.
               payload.m_assessmentInfo.m_instanceID = payload.m_instanceInfo.m_id;
               infoPayload = payload.m_assessmentInfo;
           }

            _commandDispatcher.Dispatch<LoadAssessmentCommand>(new LoadAssessmentCommand(payload, infoPayload));
           
        }

        void OnLoadAssessment(LoadAssessmentCommand command)
        {
            _fadeTransition.Ready();
        }


        void CancelAssessment()
        {
            CYDAVIKLog.Log(AssessmentLogCat.Experience, "AssessmentCenterExperienceService - CancelAssessment");
            FadeTransition.Parameters parameters = BaseTransitionParams();
            // Cancel fades in first and only then requests destruction with wasCancel true; Finish
            // requests it at once with false.
            parameters.m_fadeInDoneCallback = () => { AssessmentEndtransitionDone(true); };
            CreateFadeTransition(parameters);
        }

        void AssessmentEndtransitionDone(bool wasCancel)
        {
            _commandDispatcher.Dispatch<AnimateAndDestroyAssessmentCommand>(new AnimateAndDestroyAssessmentCommand(wasCancel));
        }


        void FinishAssessment()
        {
            CYDAVIKLog.Log(AssessmentLogCat.Experience, "AssessmentCenterExperienceService - FinishAssessment");
            AssessmentEndtransitionDone(false);

        }

        #endregion
        
        #region Fade Transition

        /// <summary>
        /// Both colours are black, and fade in, stay and fade out each last 1 second; callers add
        /// their callbacks on top.
        /// </summary>
        FadeTransition.Parameters BaseTransitionParams()
        {
            return new FadeTransition.Parameters()
            {
                m_inColor = new UnityEngine.Color(0, 0, 0),
                m_outColor = new UnityEngine.Color(0, 0, 0),
                m_fadeInDuration = 1.0f,
                m_fadeOutDuration = 1.0f,
                m_stayDuration = 1f
            };
        }

        FadeTransition CreateFadeTransition(FadeTransition.Parameters parameters)
        {
            FadeTransition transition = FadeTransition.Create(_uiLayer.gameObject.transform, parameters);
            transition.Initialize();
            return transition;
        }


        //Spawn it when confirm is done
        void OnConfirmAssessmentFadeReady()
        {
            CYDAVIKLog.Log(AssessmentLogCat.Experience, "ConfirmAssessment Fade Done");
            // The null check covers a ready call that arrives before fade-in has added a process.
            // Resetting to null stops the same process from being removed twice.
            if (_loadingProcess != null)
            {
                _loadingIndicatorService.RemoveLoadingProcess(_loadingProcess);
                _loadingProcess = null;
            }

            _commandDispatcher.Dispatch<StartLoadedAssessment>(new StartLoadedAssessment());
        }

        void ReleaseLoadingIndicator()
        {
            CYDAVIKLog.Log(AssessmentLogCat.Experience, "ConfirmAssessment Fade In Done");
            _loadingProcess = new AssessmentLoadingProcess();
            _loadingIndicatorService.AddLoadingProcess(_loadingProcess);
        }

        #endregion
    }
}

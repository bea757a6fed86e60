/*
 * Tracks open environmental modal game objects, keeps only the top-priority one visible, and
 * layers warning, lesson-assignment, confirmation and result modals over the UI layer. Open modals
 * are held twice: in a dictionary keyed by game object and in a list kept so index 0 is the entry
 * to show, and both must be changed together. While a warning modal is showing, environmental
 * modals are hidden. Closing a warning either shows the next queued warning or re-activates the
 * modal at index 0. The assignment and result modals are built from data fetched through the
 * injected services.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Assessments.V1.MyActivity;
using CYDAVIK.Assessments.V1.WebService.Payloads;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.PA.V1.UI;
using CYDAVIK.PA.V3;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.Assessments.V1
{
    public class AssessmentModalService : IAssessmentModalService
    {
        [Inject]
        private IAssessmentServicesWrapper _servicesWrapper;

        [Inject]
        private IMyActivityDataService _myActivityDataService;

        private UILayer _uiLayer;
        /// <summary>
        /// Set while a warning modal is showing and cleared in OnAssessmentWarningClosed;
        /// AddActiveModal and RemoveActiveModal test it so environmental modals stay hidden
        /// meanwhile.
        /// </summary>
        private AssessmentCenterWarningModal _assessmentCenterWarningModal;

        /// <summary>
        /// Maps each open modal to the very tuple instance also stored in _openModalsByPriority, so
        /// RemoveActiveModal can remove that exact entry from the list.
        /// </summary>
        private Dictionary<GameObject, Tuple<int, GameObject>> _openModals = new Dictionary<GameObject, Tuple<int, GameObject>>();
        /// <summary>
        /// Re-sorted and reversed after every add so index 0 holds the modal that should be
        /// visible; every show and restore path reads only index 0.
        /// </summary>
        private List<Tuple<int, GameObject>> _openModalsByPriority = new List<Tuple<int, GameObject>>();
        /// <summary>
        /// Warnings still waiting to be shown; OnAssessmentWarningClosed takes them from the front,
        /// so they appear in the order they were passed in.
        /// </summary>
        private List<AssessmentCenterWarningModalInfo> _warningModalInfos = new List<AssessmentCenterWarningModalInfo>();

        /// <summary>
        /// A duplicate game object is only logged. Example: with a priority 5 modal on top, adding
        /// priority 3 hides the new one, while adding priority 5 or higher hides the old top and
        /// shows the new one, since only a strictly larger existing priority wins.
        /// </summary>
        public void AddActiveModal(UnityEngine.GameObject go, int priority)
        {
            if (_openModals.ContainsKey(go))
            {
                CYDAVIKLog.Log(AssessmentLogCat.Generic, "Attempting to open duplicate modal " + go.name);
                return;
            }
            else
            {
                Tuple<int, GameObject> tuple = new Tuple<int, GameObject>(priority, go);

                // While a warning modal is open the new modal is hidden; it
                // becomes visible only through the restore in OnAssessmentWarningClosed or
                // RemoveActiveModal, and then only if it is on top.
                if (_assessmentCenterWarningModal == null)
                {    
                    // Activate environmental modals according to priority
                    if (_openModalsByPriority.Count > 0 && _openModalsByPriority[0].First > tuple.First)
                    {
                        //if an existing highest priority is larger than the one we are adding, disable new one
                        tuple.Second.SetActive(false);
                    }
                    else
                    {
                        //else disable the old one
                        if (_openModalsByPriority.Count > 0)
                        {
                            _openModalsByPriority[0].Second.SetActive(false);
                        }

                        tuple.Second.SetActive(true);
                    }
                }
                else
                {
                    tuple.Second.SetActive(false);
                }

                // Both collections receive the same tuple instance, which RemoveActiveModal relies
                // on.
                _openModals.Add(go, tuple);
                _openModalsByPriority.Add(tuple);

                //Sort and reverse so that higher is priority is at [0]
                _openModalsByPriority.Sort();
                _openModalsByPriority.Reverse();
            }
        }

        /// <summary>
        /// Hides and unregisters the modal, then re-activates whatever is now at index 0. If a
        /// warning is showing, that restore is left to OnAssessmentWarningClosed. Unknown game
        /// objects are only logged.
        /// </summary>
        public void RemoveActiveModal(UnityEngine.GameObject go)
        {
            if (!_openModals.ContainsKey(go))
            {
                CYDAVIKLog.Log(AssessmentLogCat.Generic, "Attempting to close non-existant modal " + go.name);
                return;
            }
            else 
            {
                go.SetActive(false);
                _openModalsByPriority.Remove(_openModals[go]);
                _openModals.Remove(go);

                //If there are open modals, activate the last open one
                if (_openModalsByPriority.Count > 0 && _assessmentCenterWarningModal == null)
                {
                    _openModalsByPriority[0].Second.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Looks up the UI layer on first use and caches it; a null result is looked up again on
        /// the next access.
        /// </summary>
        private UILayer UiLayer
        {
            get
            {
                if (_uiLayer == null){ _uiLayer = UILayer.Find(); }
                return _uiLayer;
            }
        }

        /// <summary>
        /// Needs at least one warning: the first is shown at once and the rest are queued,
        /// replacing any earlier queue. Example: three warnings appear one after another, each as
        /// the previous one closes.
        /// </summary>
        public void ShowWarningPopups(AssessmentCenterWarningModalInfo[] warnings) {
            _warningModalInfos.Clear();
            _warningModalInfos.AddRange(warnings);
            ShowWarningPopup(_warningModalInfos[0]);
            _warningModalInfos.RemoveAt(0);
        }

        /// <summary>
        /// Hides every environmental modal, not just the top one, then hooks
        /// OnAssessmentWarningClosed so that closing continues the queue or brings the top modal
        /// back.
        /// </summary>
        public void ShowWarningPopup(AssessmentCenterWarningModalInfo warning){

            //Diable all environmental modals
            for (int i=0; i< _openModalsByPriority.Count; i++){
                _openModalsByPriority[i].Second.SetActive(false);
            }

            _assessmentCenterWarningModal = AssessmentCenterWarningModal.Create(UiLayer, warning);
            _assessmentCenterWarningModal.Closed += OnAssessmentWarningClosed;
            UiLayer.ShowModal(_assessmentCenterWarningModal);
            _assessmentCenterWarningModal.Show();
        }

        /// <summary>
        /// Clears the warning reference first so the add and remove paths may show modals again. It
        /// then either shows the next queued warning, which hides the environmental modals again,
        /// or re-activates the modal at index 0.
        /// </summary>
        void OnAssessmentWarningClosed()
        {
            _assessmentCenterWarningModal = null;

            //if there are more modals, display next one
            if (_warningModalInfos.Count > 0)
            {
                ShowWarningPopup(_warningModalInfos[0]);
                _warningModalInfos.RemoveAt(0);
            }
            //else restore environmental modals
            else if (_openModalsByPriority.Count > 0)
            {
                _openModalsByPriority[0].Second.SetActive(true);
            }
        }

        /// <summary>
        /// Builds and shows a single warning saying full membership is needed to add or view the
        /// lessons.
        /// </summary>
        public void ShowNoAbcMouseSubscriptionWarning(){

            AssessmentCenterWarningModalInfo modal = new AssessmentCenterWarningModalInfo();
            modal.Message = "Currently you are not a member of kidlearn.example. In order to add/view these lessons for your child to enjoy, you will need to be a full member.";
            modal.Name = "Subscribe";

            ShowWarningPopup(modal);
        }

        /// <summary>
        /// Like ShowWarningPopup but with a caller action on close. The action is subscribed before
        /// OnAssessmentWarningClosed, so it runs before the next queued warning or the restored
        /// modal appears.
        /// </summary>
        public void ShowModalCustomAction(AssessmentCenterWarningModalInfo modalInfo, Action actionOnClose)
        {
            //Diable all environmental modals
            for (int i=0; i< _openModalsByPriority.Count; i++){
                _openModalsByPriority[i].Second.SetActive(false);
            }

            _assessmentCenterWarningModal = AssessmentCenterWarningModal.Create(UiLayer, modalInfo);
            _assessmentCenterWarningModal.Closed += actionOnClose;
            _assessmentCenterWarningModal.Closed += OnAssessmentWarningClosed;
            UiLayer.ShowModal(_assessmentCenterWarningModal);
            _assessmentCenterWarningModal.Show();
        }

        /// <summary>
        /// int.Parse throws FormatException for non-numeric text; the lesson request calls the
        /// private overload when its data arrives.
        /// </summary>
        public void ShowAssignLessonsModal(string assessmentId){
            CYDAVIKLog.Log(AssessmentLogCat.PACenter, "ShowAssignLessonModal for assessmentId "+assessmentId);
            
            // Wrapper Request
            _servicesWrapper.AssessmentDataService.GetAssessmentLessons(int.Parse(assessmentId), ShowAssignLessonsModal);
        }

        /// <summary>
        /// Converts the lesson payload for the modal, sets its accept callback to the My Lessons
        /// deep link and passes AssignLessons into Initialize. A Scope of "full" selects the
        /// comprehensive layout.
        /// </summary>
        private void ShowAssignLessonsModal(AssessmentAssignmentLessonData lessonData)
        {
            AssignLessonsResult assignLesson = AssignLessonsResult.convertFromPayloads(lessonData);

            Modal.Parameters parameters = new Modal.Parameters();
            parameters.m_title = "Assign Lessons: " + lessonData.AssessmentData.Name;
            parameters.m_acceptCallback = _servicesWrapper.AssessmentNavigationService.DeepLinkToMyLessons;
            bool isComprehensive = lessonData.AssessmentData.Scope.Equals("full");
            AssignLessonsModal comp = AssignLessonsModal.Create(UiLayer, isComprehensive, parameters);

            comp.comprehensiveName = lessonData.AssessmentData.KeyName;
            comp.lessonsName = lessonData.AssessmentData.Name;
            comp.Initialize(assignLesson, lessonData, _servicesWrapper.AssessmentDataService.AssignLessons);
            UiLayer.ShowModal(comp);
            comp.Show();
        }

        /// <summary>
        /// Shows the confirmation modal with the My Lessons deep link as its action.
        /// </summary>
        public void ShowLessonsConfirmedModal(CYDAVIKWebServicesResponse<CYDAVIK.WebServices.V1.Payload> payload = null)
        {
            CYDAVIKLog.Log(AssessmentLogCat.PACenter, "ShowLessonsConfirmedModal");
            AssignLessonConfirmedModal comp = AssignLessonConfirmedModal.Create(UiLayer, _servicesWrapper.AssessmentNavigationService.DeepLinkToMyLessons,null);
            UiLayer.ShowModal(comp);
            comp.Show();
        }

        /// <summary>
        /// Reads skill results from the activity data service when myActivities is true, otherwise
        /// from the assessment data service. A missing payload or an unknown assessment id returns
        /// without showing anything.
        /// </summary>
        public void ShowResultWindow(string assessmentId, bool myActivities = false)
        {
            AssessmentSkillResultInfoPayload assessmentResult;

            if(myActivities)
                 assessmentResult = _myActivityDataService.GetRawSkillResultInfoPayload();
            else
                 assessmentResult= _servicesWrapper.AssessmentDataService.GetRawSkillResultInfoPayload();

            if (assessmentResult == null || !assessmentResult.m_assessmentInstance.ContainsKey(assessmentId))
            {
                return;
            }

            List<InstanceInfoPayload> instancesInfo = new List<InstanceInfoPayload>();

            // Keeps only COMPLETED instances in their listed order; each listed id needs an
            // m_instanceInfo entry under its string form. Example: ids 11, 12, 13 with 12
            // unfinished give [11, 13], reversed to [13, 11] outside My Activities.
            foreach (int instanceId in assessmentResult.m_assessmentInstance[assessmentId])
            {
                if (assessmentResult.m_instanceInfo [instanceId.ToString()].m_assessmentStatus ==
                    AssessmentInstanceStatus.COMPLETED) {
                    instancesInfo.Add(assessmentResult.m_instanceInfo [instanceId.ToString()]);
                }
            }
            if (!myActivities)
                instancesInfo.Reverse();

            ResultScreen.ResultScreenParameters resultScreenParams = new ResultScreen.ResultScreenParameters();

            resultScreenParams.m_assessmentsInfo = assessmentResult.m_assessmentInfo;
            resultScreenParams.m_assessmentsSkills = assessmentResult.m_assessmentSkills;
            resultScreenParams.m_skillsInfo = assessmentResult.m_skillInfo;
            resultScreenParams.m_instances = instancesInfo;
            resultScreenParams.m_assessmentName = assessmentResult.m_assessmentInfo [assessmentId].m_name;
            resultScreenParams.AssessmentId = assessmentId;

            ResultScreen resultScreen = ResultScreen.Create (UiLayer, resultScreenParams);
            UiLayer.ShowModal(resultScreen);
            resultScreen.Show ();
        }

        public void ShowAutomationPopup(){

        }
    }
}

/*
 * Builds the page for one assessment. BuildContainer looks up the assessment using the view
 * controller's AssessmentId. BuildHeader shows four breadcrumbs that end with the assessment's
 * name. BuildContent lists the previous score first, then every assigned activity, and adds an
 * assess-again link after each activity index found in ReassessPositions. The stored
 * _assessmentData is read by every later step, so BuildContainer has to run first.
 */
using System;
using CYDAVIK.Assessments.Utils;
using CYDAVIK.Core.Utils.V2;
using UnityEngine;
using UnityEngine.Events;
using Tuple = CYDAVIK.Tuple<System.Action, string>;

namespace CYDAVIK.Assessments.V1.MyActivity
{
    public class MyActivitySkillIndexPageBuilder : MyActivityPageBuilder
    {
        private MyActivityActivityScoreElement _myActivityActivityScore;
        
        private readonly GameObject _myActivitySkillIndexPrefab = Resources.Load("MyActivitySkillIndexContent") as GameObject;
        private readonly GameObject _scorePrefab = Resources.Load("ScoreContainer") as GameObject;
        private readonly GameObject _myActivitySkillIndexContainerPrefab = Resources.Load("MyActivitySkillIndex") as GameObject;
        
        private Transform _contentTransform;
        private Transform _containerTransform;
        private MyActivityAssessmentData _assessmentData;

        public MyActivitySkillIndexPageBuilder()
        {
            
        }

        protected override GameObject BuildContainer()
        {
            GameObject newGO = GameObject.Instantiate(_myActivitySkillIndexContainerPrefab, _parentTransform);
            newGO.NormalizeNewPanel();
            _containerTransform = newGO.transform;

            if (_myActivityViewController.AssessmentId.HasValue)
            {
                // Looks up the assessment this page shows. The header, content and link actions
                // all read this value later.
                _assessmentData = _myActivityData.MyActivityDataHelper.AssessmentData[_myActivityViewController.AssessmentId.Value];
            }
            else
            {
                Debug.LogError("No Assessment Id");
            }
            
            return newGO;
        }

        protected override void BuildHeader()
        {
            GameObject headerGO = GameObject.Instantiate(_headerPrefab, _containerTransform);
            headerGO.NormalizeNewPanel();
            
            ITopBarViewController header = _viewFactory.Create<ITopBarViewController>(headerGO);

            System.Collections.Generic.List<Tuple> breadcrumbs = new System.Collections.Generic.List<Tuple>();
            breadcrumbs.Add(new Tuple(this.GoToParentHome, "Parent Home"));
            breadcrumbs.Add(new Tuple(this.GoToAssessmentCenter, "Assessment Center"));
            breadcrumbs.Add(new Tuple(this.GoToMyActivitiesHome, "My Activities"));
            // The last breadcrumb is the current page, so it carries the assessment name and its
            // action does nothing.
            breadcrumbs.Add(new Tuple(this.DoNothing, _assessmentData.Name));
            
            header.BuildBreadcrumbs(breadcrumbs);
        }
        
        private void DoNothing()
        {
            
        }

        private void GoToParentHome()
        {
            _servicesWrapper.AssessmentNavigationService.NavigateToScene(AssessmentCenterConstants.NAVIGATION_PARENT_HOME);
        }

        private void GoToAssessmentCenter()
        {
             _servicesWrapper.AssessmentNavigationService.NavigateToAssessmentHome();
        }

        private void GoToMyActivitiesHome()
        {

            // Returns to the home page with a group id. That id is the assessment's own group, or
            // the group's parent when the group is a Skill group with a parent. For example, an
            // assessment in Skill group 12 whose parent is 3 navigates with 3.
            int groupId = _myActivityData.MyActivityDataHelper.AssessmentData[_myActivityViewController.AssessmentId.Value].GroupId;
            GroupData groupData = _myActivityData.MyActivityDataHelper.GroupData[groupId];
            if (groupData.GroupType == AssessmentCenterGroupType.Skill && groupData.ParentId.HasValue)
            {
                groupId = groupData.ParentId.Value;
            }
            _servicesWrapper.AssessmentNavigationService.NavigateToMyActivityHome(groupId);
        }

        protected override void BuildContent()
        {
            GameObject contentGO = GameObject.Instantiate(_myActivitySkillIndexPrefab, _containerTransform);
            contentGO.NormalizeNewPanel();
            _contentTransform = contentGO.transform.Find("Content");
            
            CYDAVIKLog.Log(AssessmentLogCat.PACenter, "My Activity Skill Index Build Page");
            // The score is built first, so it sits above the activity rows.
            this.BuildScore();
            // j points at the next entry of ReassessPositions and advances only on a match, so the
            // positions must be in ascending order. For example, [1, 4] with six activities puts
            // links after activities 1 and 4. If the order is [4, 1], matching stops after 4.
            int j = 0;
            for (int i = 0; i < _assessmentData.AssignedActivities.Count; i++)
            {
                
                ActivityData activity = _assessmentData.AssignedActivities[i];
                this.BuildActivity(activity, _assessmentData.Id, _contentTransform);
                
                if (_assessmentData.ReassessPositions.Length > 0 && j < _assessmentData.ReassessPositions.Length)
                {
                    if (_assessmentData.ReassessPositions[j] == i)
                    {
                        MyActivityAssessAgainElement assessAgain = this.BuildAssessAgain(_contentTransform);
                        assessAgain.SetupLink(this.AssessAgain);
                        j++;
                    }
                }
            }
        }
        
        private void BuildScore()
        {
            GameObject holder = GameObject.Instantiate(_scorePrefab, _contentTransform);
            holder.NormalizeNewPanel();
            _myActivityActivityScore = holder.GetComponent<MyActivityActivityScoreElement>();
            // Shows the previous instance's score and proficiency level. Clicking the link opens
            // the result window.
            _myActivityActivityScore.SetupText(_assessmentData.PreviousInstanceScore, _assessmentData.PreviousInstanceProficiencyLevel);
            _myActivityActivityScore.SetupLink(this.DisplayReportPopup);
        }
        
        /// <summary>
        /// The int from the link is ignored, and the result window opens for this page's
        /// assessment.
        /// </summary>
        private void DisplayReportPopup(int i)
        {
            _servicesWrapper.AssessmentModalService.ShowResultWindow(_assessmentData.Id.ToString(), true);
        }

        private void AssessAgain()
        {
            this._servicesWrapper.AssessmentNavigationService.NavigateToAssessmentExperience(_assessmentData.Id);
        }
    }
}

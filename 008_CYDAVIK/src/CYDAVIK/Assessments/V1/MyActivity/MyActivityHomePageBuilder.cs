/*
 * Builds the My Activities home page: a container, a breadcrumb header, and a scrollable list with
 * one section per grade-level group in the loaded assessment center data. Each section collects
 * the assessments of its group and, recursively, of the group's child groups. Each assessment gets
 * an icon from an asset bundle that finishes loading some time after construction. Once every
 * group is built, the group matching the view controller's ExpandedGroupId is expanded and
 * scrolled into view. The base BuildPage calls container, header and content in that order, and
 * the shared _homeContainer and _contentTransform fields depend on that order.
 */
using UnityEngine;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.Assessments.Utils;
using CYDAVIK.DalneTia.Activities.V1;
using MovementEffects;
using UnityEngine.UI;
using DG.Tweening;
using CYDAVIK.IOC.V1.Assets;
using System.Collections.Generic;
using Tuple = CYDAVIK.Tuple<System.Action, string>;

namespace CYDAVIK.Assessments.V1.MyActivity
{
    public class MyActivityHomePageBuilder : MyActivityPageBuilder
    {
        private Transform _homeContainer;
        private const string ICON_BUNDLE_NAME = "assessments_icons_white";
        /// <summary>
        /// Stays null until the bundle load completes. GetIconFromBundle waits on this field.
        /// </summary>
        private AssetBundle _bundle;
        
        private Transform _contentTransform;
        private ScrollRect _scrollRect;
        
        /// <summary>
        /// The section being filled right now. BuildGroupHeader sets it, and BuildGroupContent and
        /// BuildAssessment add rows to it.
        /// </summary>
        private MyActivityGroupElement _currentGroupElement;
        /// <summary>
        /// Set when a top-level group's id equals ExpandedGroupId. If several match, the last one
        /// built wins.
        /// </summary>
        private MyActivityGroupElement _expandedGroupElement;
        
        private readonly GameObject _myActivityHomePrefab = Resources.Load("MyActivityHome") as GameObject;
        private readonly GameObject _myActivityContentPrefab = Resources.Load("MyActivityHomeContent") as GameObject;
        private readonly GameObject _myActivityGradeLevelPrefab = Resources.Load("MyActivityGradeLevel") as GameObject;
        private readonly GameObject _myActivityAssessmentShellPrefab = Resources.Load("MyActivityAssessmentListElementShell") as GameObject;

        public MyActivityHomePageBuilder(IBundleResolver bundleResolver)
        {
            // The callback may arrive later, so icon loading polls _bundle instead of assuming it
            // is ready.
            bundleResolver.LoadBundle(ICON_BUNDLE_NAME, this.OnBundleLoaded);
        }
        
        private void OnBundleLoaded(AssetBundle bundle)
        {
            _bundle = bundle;
        }
        
        protected override GameObject BuildContainer()
        {
            GameObject newGO = GameObject.Instantiate(_myActivityHomePrefab, _parentTransform);
            // Stored so the header and the content are created inside this container.
            _homeContainer = newGO.transform;
            
            newGO.NormalizeNewPanel();
            
            return newGO;
        }

        protected override void BuildHeader()
        {
            GameObject headerGO = GameObject.Instantiate(_headerPrefab, _homeContainer);
            headerGO.NormalizeNewPanel();
            
            ITopBarViewController header = _viewFactory.Create<ITopBarViewController>(headerGO);

            // Each breadcrumb pairs a click action with its label. The last one is the current
            // page, so its action does nothing.
            List<Tuple> breadcrumbs = new List<Tuple>();
            
            breadcrumbs.Add(new Tuple(this.GoToParentHome, "Parent Home"));
            breadcrumbs.Add(new Tuple(this.GoToAssessmentCenter, "Assessment Center"));
            breadcrumbs.Add(new Tuple(this.DoNothing, "My Activities"));
            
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


        
        protected override void BuildContent()
        {
            GameObject contentGO = GameObject.Instantiate(_myActivityContentPrefab, _homeContainer);
            _scrollRect = contentGO.GetComponent<ScrollRect>();
            contentGO.NormalizeNewPanel();
            
            // Sections are created under the child named Content, which is the object
            // SetScrollPosition moves.
            _contentTransform = contentGO.transform.Find("Content");

            CYDAVIKLog.Log(AssessmentLogCat.PACenter, "My Activity Home Build Page");
            List<AssessmentCenterData> data = _myActivityData.MyActivityDataHelper.AssessmentCenterData;

            for (int i = 0; i < data.Count; i++)
            {
                
                // Only Group entries of type GradeLevel get a section at the top level. Nested
                // groups are still reached through ChildGroups.
                if (data[i].AssessmentCenterDataType == AssessmentCenterDataType.Group)
                {
                    var group = (GroupData) data[i];
                    if(group.GroupType == AssessmentCenterGroupType.GradeLevel)
                    {
                        this.BuildGroup(group);   
                    }
                }
            }
            
            // This runs after the loop because the expanded group is known only once all groups
            // are built.
            this.ExpandToGroup();
        }
        
        private void ExpandToGroup()
        {
            if (_expandedGroupElement != null)
            {
                _expandedGroupElement.Expand();
                SetScrollPosition(_expandedGroupElement.transform as RectTransform);
            }
        }

        private void SetScrollPosition(RectTransform element)
        {
            if (element == null || _scrollRect == null)
            {
                CYDAVIKLog.LogWarning(AssessmentLogCat.PACenter, "Not valid to scroll to element");
                return;
            }
            
            // Forces a layout pass so the anchored positions read next are current.
            Canvas.ForceUpdateCanvases();
            RectTransform containerTransform = _contentTransform as RectTransform;
            // The target moves the content by the element's offset, minus 10. For example, with
            // the content at y=0 and the element at y=-250, the target is 0 - (-250) - 10 = 240.
            Vector2 scrollPosition = new Vector2(0, (containerTransform.anchoredPosition.y - element.anchoredPosition.y) - 10);

            // A tween with zero duration applies the position at once.
            DOTween.To(() => { return containerTransform.anchoredPosition; }, (Vector2 pos) => { containerTransform.anchoredPosition = pos; }, scrollPosition, 0f);
        }

        private void BuildGroup(GroupData groupData)
        {
            this.BuildGroupHeader(groupData);
            this.BuildGroupContent(groupData);
      
            // This check comes after BuildGroupContent, while _currentGroupElement is still this
            // group's section.
            var expandedGroup = _myActivityViewController.ExpandedGroupId;
            if (expandedGroup == groupData.Id)
            {
                _expandedGroupElement = _currentGroupElement;
            }
        }
        
        private void BuildGroupHeader(GroupData groupData)
        {
            GameObject headerGO = GameObject.Instantiate(_myActivityGradeLevelPrefab, _contentTransform);
            headerGO.NormalizeNewPanel();
            headerGO.name = groupData.Name;
            _currentGroupElement = headerGO.GetComponent<MyActivityGroupElement>();
            _currentGroupElement.GroupNameLabel = groupData.Name;
        }
        
        private void BuildGroupContent(GroupData groupData)
        {
            // Child groups are walked depth-first before the group's own assessments, and all of
            // them fill the same current section. Ids missing from the lookup are skipped. Each
            // recursive call also sets LoadComplete on that same section.
            foreach (var childGroupId in groupData.ChildGroups)
            {
                if (_myActivityData.MyActivityDataHelper.GroupData.ContainsKey(childGroupId))
                {
                    this.BuildGroupContent(_myActivityData.MyActivityDataHelper.GroupData[childGroupId]);
                }
            }

            foreach (var assessmentId in groupData.ChildAssessments)
            {
                if (_myActivityData.MyActivityDataHelper.AssessmentData.ContainsKey(assessmentId))
                {
                    this.BuildAssessment(_myActivityData.MyActivityDataHelper.AssessmentData[assessmentId]);
                }
            }

            _currentGroupElement.LoadComplete = true;
        }
        
        private void BuildAssessment(MyActivityAssessmentData assessmentData)
        {
            // Assessments whose scope is "full", in any letter case, get no row.
            if (assessmentData.Scope.EqualsIgnoreCase("full"))
            {
                return;
            }
            
            GameObject assessmentGo = GameObject.Instantiate(_myActivityAssessmentShellPrefab, _currentGroupElement.ListContent);
            assessmentGo.name = assessmentData.Name;
            assessmentGo.NormalizeNewPanel();
            
            MyActivityAssessmentListElementShell myActivityAssessment = assessmentGo.GetComponent<MyActivityAssessmentListElementShell>();
            myActivityAssessment.AssessmentData = assessmentData;
            _currentGroupElement.AddAssessmentElement(myActivityAssessment);

            if(!string.IsNullOrEmpty(assessmentData.IconName))
            {
                // The icon is set later by a coroutine, which waits for the bundle if it has not
                // loaded yet.
                Timing.RunCoroutine(GetIconFromBundle(assessmentData.IconName, myActivityAssessment.SetIcon));
            }
        }

        private IEnumerator<float> GetIconFromBundle(string iconName, System.Action<Sprite> callback)
        {
            // Keeps yielding until OnBundleLoaded has stored the bundle.
            while(_bundle == null)
            {
                yield return 0;
            }

            Sprite icon = _bundle.LoadAsset<Sprite>(iconName);
            
            if(icon == null)
            {
                CYDAVIKLog.LogWarning("Could not find icon: " + iconName);
            }

            // The callback still runs when the sprite is not found, and then it receives null.
            callback(icon);
        }
        
        private void AssessAgain(int id)
        {
            this._servicesWrapper.AssessmentNavigationService.NavigateToAssessmentExperience(id);
        }
    }
}

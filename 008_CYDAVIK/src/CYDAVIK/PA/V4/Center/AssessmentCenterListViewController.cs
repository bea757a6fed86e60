/*
 * Builds and refreshes the assessment center list as a tree of Unity objects: grade-level groups,
 * each with a comprehensive-assessment slot and a section of skill groups, and skill groups that
 * hold assessment rows. Data-loaded, family-member-changed and Home navigation commands all funnel
 * into TryToBuildPage, which acts only when the view is visible, marked dirty and the data service
 * has current data. The first build instantiates everything from the flat AssessmentCenterData
 * list, records which grade level each assessment belongs to and prunes empty containers. Later
 * loads rebuild only the rows whose ids were reported, plus the previously and newly recommended
 * ids. Both paths then collapse every group except those holding recommended or scroll-target
 * assessments, scroll to the target and drop the loading indicator, and Initialize must run before
 * commands arrive because it registers the listeners that OnViewDestroy removes.
 */
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Assessments.V1;
using CYDAVIK.Assessments.V1.Commands;
using CYDAVIK.Assessments.V1.Core;
using CYDAVIK.Assessments.V1.WebService.Payloads;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.PA.V1;
using CYDAVIK.PA.V1.UI;
using CYDAVIK.UIServices.V1.Interfaces;
using SRF;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CYDAVIK.PA.V4.Center
{
    /// <summary>
    /// The view supplies Container, which hosts the grade-level elements, and ScrollTo, which
    /// brings a row's RectTransform into view.
    /// </summary>
    public class AssessmentCenterListViewController : ASMTViewController<IAssessmentCenterListView>, IAssessmentCenterListViewController, IViewController
    {
        [Inject]
        private ICommandDispatcher _commandDispatcher;

        [Inject]
        private IAssessmentLoadingIndicatorService _loadingService;

        [Inject]
        private IAssessmentCenterModalService _assessmentCenterModalService;
        
        [Inject]
        private IAssessmentDataService _assessmentDataService;

        [Inject]
        private IAssessmentServicesWrapper _servicesWrapper;

        /// <summary>
        /// Non-null only while a loading process is registered with the loading service, so
        /// StartLoading adds at most one at a time and FinishLoading knows which one to remove.
        /// </summary>
        private AssessmentLoadingProcess _loadingProcess;
        /// <summary>
        /// Set once at the end of the first BuildPage; after that, group elements are never
        /// recreated, the assessment-to-group map is not refilled and reported ids go down the
        /// rebuild route.
        /// </summary>
        private bool _firstBuildComplete;
        
        /// <summary>
        /// Visibility and dirtiness together gate TryToBuildPage; dirty is set by Initialize and
        /// data loads and cleared only after a build path has run.
        /// </summary>
        private bool _isVisible;
        private bool _isDirty;

        /// <summary>
        /// Prefabs are loaded when the controller is constructed; the as-cast gives null if a
        /// resource is not a GameObject.
        /// </summary>
        private readonly GameObject _prefabGradeLevel = Resources.Load("AssessmentCenter/AssessmentsList/ALEGradeLevel") as GameObject;
        private readonly GameObject _prefabSkillGroup = Resources.Load("AssessmentCenter/AssessmentsList/ALESkillGroup") as GameObject;

        private readonly GameObject _prefabAssessmentUnstarted = Resources.Load("AssessmentCenter/AssessmentsList/ALEUnStarted") as GameObject;
        private readonly GameObject _prefabAssessmentUnstartedFull = Resources.Load("AssessmentCenter/AssessmentsList/ALEUnStartedFull") as GameObject;
        private readonly GameObject _prefabAssessmentInProgress = Resources.Load("AssessmentCenter/AssessmentsList/ALEInProgress") as GameObject;
        private readonly GameObject _prefabAssessmentCompleted = Resources.Load("AssessmentCenter/AssessmentsList/ALECompleted") as GameObject;
        private readonly GameObject _prefabAssessmentPlaceholder = Resources.Load("AssessmentCenter/AssessmentsList/ALEPlaceholder") as GameObject;
        private readonly GameObject _prefabListSpacer = Resources.Load("AssessmentCenter/AssessmentsList/ALESeparator") as GameObject;

        /// <summary>
        /// Grade-level elements keyed by group id; BuildSkillGroup and BuildAssessment look parents
        /// up here.
        /// </summary>
        private Dictionary<int, AssessmentListElementGradeLevel> _groups = new Dictionary<int, AssessmentListElementGradeLevel>();
        private Dictionary<int, AssessmentListElementSkillGroup> _skills = new Dictionary<int, AssessmentListElementSkillGroup>();
        /// <summary>
        /// Maps an assessment id to the Transform that holds its row (the comprehensive slot or a
        /// placeholder), so a rebuild can empty that holder and put the new row in the same place.
        /// </summary>
        private Dictionary<int, Transform> _assessments = new Dictionary<int, Transform>();
        /// <summary>
        /// Assessment id to the grade-level id that came before it in the data list, or -1 if none
        /// had; Collapse uses it to decide which groups to open.
        /// </summary>
        private Dictionary<int, int> _assessmentToGroup = new Dictionary<int, int>();

        /// <summary>
        /// Ids waiting to be rebuilt; a non-empty list sends TryToBuildPage to RebuildPage instead
        /// of BuildPage.
        /// </summary>
        private List<int> _dirtyAssessmentIds = new List<int>();

        private List<int> _assessmentsToRecommend = new List<int>();
        /// <summary>
        /// Starts at -999; unless a load or highlight data sets an id present in _assessments,
        /// Scroll finds nothing and logs a warning.
        /// </summary>
        private int _scrollTargetAssessmentId = -999;

        /// <summary>
        /// Compared with == in building and validation, but case-insensitively in the lessons
        /// handler.
        /// </summary>
        private const string _fullAssessmentScope = "full";

        public AssessmentCenterListViewController() { }

        /// <summary>
        /// Marks the page visible and dirty so the first TryToBuildPage shows loading and builds
        /// immediately if data is already current, otherwise it waits for the data-loaded command.
        /// </summary>
        public void Initialize()
        {
            CYDAVIKLog.Log(AssessmentLogCat.PACenter, "Center Initialize");

            _isVisible = true;
            _isDirty = true;

            _commandDispatcher.AddListener<AssessmentCenterDataLoadedCommand>(HandleCenterDataLoaded);
            _commandDispatcher.AddListener<AssessmentFamilyMemberChangedCommand>(HandleFamilyMemberChanged);
            _commandDispatcher.AddListener<AssessmentNavigationCommand>(HandleNavigation);

            TryToBuildPage();
        }

        /// <summary>
        /// Removes exactly the three listeners Initialize added.
        /// </summary>
        public override void OnViewDestroy()
        {
            _commandDispatcher.RemoveListener<AssessmentCenterDataLoadedCommand>(HandleCenterDataLoaded);
            _commandDispatcher.RemoveListener<AssessmentFamilyMemberChangedCommand>(HandleFamilyMemberChanged);
            _commandDispatcher.RemoveListener<AssessmentNavigationCommand>(HandleNavigation);
        }

        #region Handle Commands

        /// <summary>
        /// Every load marks the page dirty, even while hidden, so the build happens when the user
        /// returns Home.
        /// </summary>
        private void HandleCenterDataLoaded(AssessmentCenterDataLoadedCommand command)
        {
            CYDAVIKLog.Log(AssessmentLogCat.PACenter, "Handle Center Data Loaded");
            
            _isDirty = true;

            // We can choose to build or update the view based on data fetched from the
            // assessment data service. On initial data fetch we do a full build,
            // but after that we only update changed items.
            
            List<int> previousRecommended = _assessmentsToRecommend;
            // When highlight data carries a Recommended list, ExtractHighlightData assigns a new
            // list, so previousRecommended still holds the old ids.
            ExtractHighlightData();

            // Before the first build, reported ids are ignored because BuildPage builds every row
            // anyway.
            if (command.IdsLoaded != null && _firstBuildComplete)
            {
                for (int i = 0; i < command.IdsLoaded.Count; i++)
                {
                    if(!_dirtyAssessmentIds.Contains(command.IdsLoaded[i]))
                    {
                        _dirtyAssessmentIds.Add(command.IdsLoaded[i]);

                        // The scroll target becomes the last id newly added here; with IdsLoaded
                        // [5, 8] and 8 already dirty, the target is 5.
                        _scrollTargetAssessmentId = command.IdsLoaded[i];
                    }
                }
            }

            // Adding previously recommended ids makes rows that lost their recommendation rebuild
            // without a highlight; Union drops duplicates.
            if (_firstBuildComplete && _dirtyAssessmentIds.Count > 0)
            {
                _dirtyAssessmentIds = _dirtyAssessmentIds.Union(previousRecommended).ToList();
            }

            TryToBuildPage();
        }

        /// <summary>
        /// Only Home makes the page visible and may run a deferred build; any other destination
        /// hides it, so loads meanwhile only set the dirty flag.
        /// </summary>
        private void HandleNavigation(AssessmentNavigationCommand command)
        {
            if(command.Destination == AssessmentNavigationDestination.Home)
            {
                CYDAVIKLog.Log(AssessmentLogCat.PACenter, "Navigated to Assessment Center");
                _isVisible = true;
                TryToBuildPage();
                
                SendAnalyticsView();
            }
            else
            {
                _isVisible = false;
            }
        }

        /// <summary>
        /// This does not set _isDirty, so it builds only if something was already marked dirty,
        /// such as a load that arrived while the page was hidden.
        /// </summary>
        private void HandleFamilyMemberChanged(AssessmentFamilyMemberChangedCommand command)
        {
            CYDAVIKLog.Log(AssessmentLogCat.PACenter, "Assessment Center - Family Member Changed");

            TryToBuildPage();
        }

        #endregion

        #region Building

        /// <summary>
        /// The loading indicator appears whenever visible and dirty, even if data is not ready yet;
        /// it stays until a build reaches FinishLoading.
        /// </summary>
        private void TryToBuildPage()
        {
            if (_isVisible && _isDirty)
            {
                StartLoading();
            }

            // Returning here keeps _isDirty true, so the next command retries the build.
            if (!_isVisible || !_isDirty || !_assessmentDataService.Loading.HasCurrentData)
                return;
            
            if(_dirtyAssessmentIds.Count == 0)
            {
                BuildPage();
            }
            else
            {
                RebuildPage();
            }

            // Cleared only after BuildPage or RebuildPage has run.
            _isDirty = false;

        }

        /// <summary>
        /// Walks the flat data list in order; after the first build, group entries are skipped and
        /// each assessment goes through BuildAssessment, which refills its existing holder.
        /// </summary>
        private void BuildPage()
        {
            CYDAVIKLog.Log(AssessmentLogCat.PACenter, "Assessment Center Build Page");
            ExtractHighlightData();

            List<AssessmentCenterData> data = _assessmentDataService.AssessmentCenterData;

            // Assessments are attributed to the last grade-level group seen; skill groups do not
            // change it, so a list with [grade 3, skill 10, assessment 40] maps 40 to 3.
            int currentGroup = -1;

            for (int i = 0; i < data.Count; i++)
            {
                if(data[i].AssessmentCenterDataType == AssessmentCenterDataType.Group)
                {
                    if (_firstBuildComplete)
                        continue;

                    // Group entries are cast by their data type, and GroupType decides between a
                    // grade-level element and a skill group.
                    GroupData d = data[i] as GroupData;
                    if (d.GroupType == AssessmentCenterGroupType.GradeLevel)
                    {
                        BuildGroup(d);
                        currentGroup = d.Id;
                    }
                    else
                    {
                        BuildSkillGroup(d);
                    }
                }
                else
                {
                    AssessmentData d = data[i] as AssessmentData;
                    BuildAssessment(d);

                    // On initial build, we can put the relationship of the assessment to the
                    // group here. If we have a first build, we don't need to go through this loop again to
                    // get that information.

                    if (!_firstBuildComplete)
                    {
                        // Dictionary.Add throws if the same assessment id appears twice in the
                        // list.
                        _assessmentToGroup.Add(d.Id, currentGroup);
                    }        
                }
            }

            // On first build, when a component isn't true, it is always
            // deleted. This means that if the ids to highlight have changed
            // we should still always see what we want to see. On
            // any of the following builds, it will go down the rebuild route.

            if (!_firstBuildComplete)
            {
                // Containers without assessments are collected first and destroyed after the
                // loops, so the Contains check below can still count them.
                List<GameObject> emptyObjects = new List<GameObject>();

                foreach (AssessmentListElementSkillGroup sg in _skills.Values)
                {
                    // A skill group whose assessment parent has no children is marked for removal.
                    if(sg.AssessmentsParent.gameObject.transform.childCount <= 0)
                    {
                        emptyObjects.Add(sg.gameObject);
                    }
                }

                foreach (AssessmentListElementGradeLevel le in _groups.Values)
                {
                    bool destroyMe = true;

                    // An empty comprehensive slot is removed; a filled one alone keeps the grade
                    // level alive.
                    if (le.ComprehensiveAsssessmentParent.childCount <= 0)
                    {
                        emptyObjects.Add(le.ComprehensiveAssessmentObject);
                    }
                    else
                    {
                        destroyMe = false;
                    }

                    // Counts skill groups not marked empty; with three skill groups of which two
                    // are empty, one remains and the skill section is kept, while zero removes the
                    // section's parent object.
                    int goodChildren = le.SkillGroupsParent.childCount;
                    for(int i = 0; i < le.SkillGroupsParent.childCount; i++)
                    {
                        if(emptyObjects.Contains(le.SkillGroupsParent.GetChild(i).gameObject))
                        {
                            goodChildren -= 1;
                        }
                    }

                    if (goodChildren <= 0)
                    {
                        GameObject.Destroy(le.SkillGroupsParent.parent.gameObject);
                    }
                    else
                    {
                        destroyMe = false;
                    }

                    // The grade level itself is destroyed only when both its comprehensive slot
                    // and every skill group are empty.
                    if (destroyMe)
                    {
                        GameObject.Destroy(le.gameObject);
                    }
                }

                for(int i = 0; i < emptyObjects.Count; i++)
                {
                    GameObject.Destroy(emptyObjects[i]);
                }

                emptyObjects.Clear();

                _firstBuildComplete = true;
            }

            // Collapse, scroll and loading removal follow every build, first or not.
            Collapse();

            Scroll();

            FinishLoading();

            CYDAVIKLog.Log(AssessmentLogCat.PACenter, "Assessment Center Build Page Complete");
        }

        /// <summary>
        /// Unions recommended ids before and after refreshing highlight data so both old and new
        /// recommendations rebuild; with dirty [4], old recommended [7] and new [9], the list
        /// becomes [4, 7, 9].
        /// </summary>
        private void RebuildPage()
        {
            CYDAVIKLog.Log(AssessmentLogCat.PACenter, "Assessment Center Rebuild " + _dirtyAssessmentIds.Count);

            _dirtyAssessmentIds = _dirtyAssessmentIds.Union(_assessmentsToRecommend).ToList();
            ExtractHighlightData();
            _dirtyAssessmentIds = _dirtyAssessmentIds.Union(_assessmentsToRecommend).ToList();

            // All groups are opened while rows are replaced, and Collapse afterwards sets the
            // final open or closed state.
            ExpandAll();

            for (int i = 0; i < _dirtyAssessmentIds.Count; i++ )
            {
                RebuildAssessment(_dirtyAssessmentIds[i]);
            }

            // Clearing the list makes the next build with no reported ids take the BuildPage
            // route.
            _dirtyAssessmentIds.Clear();

            Collapse();

            Scroll();

            FinishLoading();

            CYDAVIKLog.Log(AssessmentLogCat.PACenter, "Assessment Center Rebuild Finsh");
        }

        /// <summary>
        /// If the service returns null for the id, ValidateAssessment logs an error and nothing is
        /// rebuilt.
        /// </summary>
        private void RebuildAssessment(int id)
        {
            CYDAVIKLog.Log(AssessmentLogCat.PACenter, "Rebuild Assessment ID " + id);
            BuildAssessment(_assessmentDataService.GetAssessmentDataById(id));
        }

        /// <summary>
        /// Replaces the recommended list only when one is provided, and the scroll target only when
        /// it has a value; otherwise the previous values, including an id set from IdsLoaded, are
        /// kept.
        /// </summary>
        private void ExtractHighlightData()
        {
            AssessmentCenterHighlightData highlightData = _assessmentDataService.GetHighlightData();
            if (highlightData != null)
            {
                if (highlightData.Recommended != null) {
                    Debug.LogError("highlightData.Recommended contains 0: " + highlightData.Recommended.Contains(0));
                    _assessmentsToRecommend = highlightData.Recommended.ToList();
                }
                    

                if (highlightData.ScrollToAssessmentId != null)
                    _scrollTargetAssessmentId = highlightData.ScrollToAssessmentId.Value;
            }
            else
            {
                CYDAVIKLog.LogWarning(AssessmentLogCat.PACenter, "null highlight data");
            }
        }

        /// <summary>
        /// A grade level is opened only if it holds a recommended or scroll-target assessment; with
        /// recommended [12], 12 mapped to group 3 and no mapped scroll target, only group 3 opens.
        /// </summary>
        private void Collapse()
        {
            // Must expand to highlighted
            List<int> expanded = new List<int>();
            List<int> toExpand = new List<int>();

            toExpand.AddRange(_assessmentsToRecommend);
            toExpand.Add(_scrollTargetAssessmentId);

            for (int i = 0; i < toExpand.Count; i++)
            {
                if(_assessmentToGroup.ContainsKey(toExpand[i]))
                {
                    expanded.Add(_assessmentToGroup[toExpand[i]]);
                }
            }

            foreach(int i in _groups.Keys)
            {
                // Groups without an accordion component keep whatever state they have.
                UICollapsibleAccordion a = _groups[i].GetComponent<UICollapsibleAccordion>();
                if (a != null)
                {
                    if (!expanded.Contains(i))
                    {
                        a.currentState = UICollapsibleAccordion.State.Collapsed;
                    }
                    else
                    {
                        a.currentState = UICollapsibleAccordion.State.Expanded;
                    }
                }
            }
        }

        private void ExpandAll()
        {
            foreach (int i in _groups.Keys)
            {
                UICollapsibleAccordion a = _groups[i].GetComponent<UICollapsibleAccordion>();
                if (a != null)
                {
                    a.currentState = UICollapsibleAccordion.State.Expanded;
                }
            }
        }

        /// <summary>
        /// Scrolls only if the target id has a row holder with a RectTransform; a missing id logs a
        /// warning instead.
        /// </summary>
        private void Scroll()
        {
            if (_assessments.ContainsKey(_scrollTargetAssessmentId))
            {
                RectTransform target = _assessments[_scrollTargetAssessmentId].GetComponent<RectTransform>();
                if (target != null)
                {
                    View.ScrollTo(target);
                }
            }
            else
            {
                CYDAVIKLog.LogWarning(AssessmentLogCat.PACenter, "No valid element to scroll to");
            }
        }

        #endregion
      
        #region Creation

        /// <summary>
        /// Instantiates the grade-level element under the view container, registers it by id and
        /// binds its info button to the group's own name and description through the closure.
        /// </summary>
        private void BuildGroup(GroupData data)
        {
            if (!ValidateGroup(data))
            {
                return;
            }

            GameObject g = GameObject.Instantiate(_prefabGradeLevel);

            g.transform.SetParent(View.Container.transform, false);
            AssessmentListElementGradeLevel gs = g.GetComponent<AssessmentListElementGradeLevel>();
            gs.Build(data);

            _groups.Add(data.Id, gs);

            gs.MoreInfoButtonClicked += (c) => { _assessmentCenterModalService.ShowAssessmentInfoModal(data.Name, data.Description); };
        }

        /// <summary>
        /// The parent is the skill section of the grade level named by ParentId, which
        /// ValidateSkill has already confirmed is registered.
        /// </summary>
        private void BuildSkillGroup(GroupData data)
        {
            if (!ValidateSkill(data))
            {
                return;
            }

            Transform parent = _groups[data.ParentId.Value].SkillGroupsParent;

            GameObject o = GameObject.Instantiate(_prefabSkillGroup);
            o.transform.SetParent(parent, false);
            AssessmentListElementSkillGroup s = o.GetComponent<AssessmentListElementSkillGroup>();

            _skills.Add(data.Id, s);

            s.Build(data);
        }

        /// <summary>
        /// Reuses an existing holder by destroying its children, so a rebuilt row keeps its
        /// position; a new full-scope row goes into its grade level's comprehensive slot, and any
        /// other row gets a placeholder in its skill group.
        /// </summary>
        private void BuildAssessment(AssessmentData data)
        {
            if (!ValidateAssessment(data))
            {
                return;
            }
            
            GameObject p;
            Transform t;

            if (_assessments.ContainsKey(data.Id))
            {
                t = _assessments[data.Id];
                t.DestroyChildren();
            }
            else
            {
                if (data.Scope == _fullAssessmentScope)
                {
                    t = _groups[data.GroupId].ComprehensiveAsssessmentParent;
                }
                else
                {
                    Transform skillParent = _skills[data.GroupId].AssessmentsParent;

                    // A separator goes before every placeholder except the first, so a skill group
                    // with rows A and B holds A, separator, B.
                    if(skillParent.childCount > 0)
                    {
                        GameObject spacer = GameObject.Instantiate(_prefabListSpacer);
                        spacer.transform.SetParent(skillParent, false);
                    }

                    GameObject pp = GameObject.Instantiate(_prefabAssessmentPlaceholder);
                    t = pp.transform;
                    pp.transform.SetParent(skillParent, false);
                }

                _assessments.Add(data.Id, t);
            }

            // A fresh row element is created on every build, so listeners are always attached to
            // the new element.
            p = GameObject.Instantiate(AssessmentPrefab(data));
            p.transform.SetParent(t, false);
            
            AssessmentListElement ale = p.GetComponent<AssessmentListElement>();
            ale.Build(data);
            AttachListeners(ale, data);

            // Highlight comes only from the current recommended list, so a rebuilt row not on it
            // returns without one.
            if(_assessmentsToRecommend.Contains(data.Id))
            {
                ale.AddHighlight();
            }
        }
        
        /// <summary>
        /// NEW or STOP gives an unstarted row (the full variant for full scope), START gives
        /// in-progress, any other status with an InstanceId gives completed, and everything else
        /// falls back to the plain unstarted row.
        /// </summary>
        private GameObject AssessmentPrefab(AssessmentData data)
        {
            if (data.InstanceStatus == AssessmentInstanceStatus.NEW || data.InstanceStatus == AssessmentInstanceStatus.STOP)
            {
                if(data.Scope == _fullAssessmentScope)
                {
                    return _prefabAssessmentUnstartedFull;
                }
                else
                {
                    return _prefabAssessmentUnstarted;
                }
            }
            else if (data.InstanceStatus == AssessmentInstanceStatus.START)
            {
                return _prefabAssessmentInProgress;
            }
            else if (data.InstanceId != null)
            {
                return _prefabAssessmentCompleted;
            }

            return _prefabAssessmentUnstarted;
        }

        /// <summary>
        /// Start, reset, full report and more-info are wired for every row; the lessons handler
        /// only for completed rows.
        /// </summary>
        private void AttachListeners(AssessmentListElement ale, AssessmentData data)
        {
            ale.StartAssessmentButtonClicked += _assessmentCenterModalService.ShowConfirmAssessmentPopup;
            ale.ResetAssessmentButtonClicked += _assessmentCenterModalService.ShowResetAssessmentModal;

            if (ale is AssessmentListElementCompleted)
            {
                // Full-scope assessments open the activity home for their grade-level group id,
                // and the rest open the skill index for the assessment id.
                ale.LessonsButtonClicked += (s) =>
                {
                    if (data.Scope.EqualsIgnoreCase(_fullAssessmentScope))
                    {
                        _servicesWrapper.AssessmentNavigationService.NavigateToMyActivityHome(data.GroupId);
                    }
                    else
                    {
                        _servicesWrapper.AssessmentNavigationService.NavigateToMyActivitySkillIndex(data.Id);
                    }
                };
            }


            ale.FullReportButtonClicked += _servicesWrapper.AssessmentModalService.ShowResultWindow;

            ale.MoreInfoButtonClicked += (c) => { _assessmentCenterModalService.ShowAssessmentInfoModal(data.Name, data.Description); };

        }

        /// <summary>
        /// The string argument is ignored; navigation goes to the lessons deep link.
        /// </summary>
        private void DirectLinkToMyLessons(string s)
        {
            _servicesWrapper.AssessmentNavigationService.DeepLinkToMyLessons();
        }

        // This must be attached on the desired event manually, otherwise it is not consumed anywhere
        private void AssignLessonsThenDirectLink(string assessmentId)
        {
            // TryParse leaves 0 when parsing fails, so "abc" does nothing while "42" starts
            // loading and requests lesson assignment for 42.
            int assessmentIdInt = -1;
            int.TryParse(assessmentId, out assessmentIdInt);

            if (assessmentIdInt > 0)
            {
                StartLoading();
                _assessmentDataService.AssignLessons(assessmentIdInt, AssignLessonsCallback);
            }
        }
        /// <summary>
        /// The loading indicator is removed whether or not assignment succeeded; navigation happens
        /// only on success.
        /// </summary>
        private void AssignLessonsCallback(bool success)
        {
            if (success)
            {
                DirectLinkToMyLessons(string.Empty);
            }

            FinishLoading();
        }
        #endregion

        #region Validation

        private bool ValidateGroup(GroupData data)
        {
            return true;
        }

        private bool ValidateSkill(GroupData data)
        {
            // Rejects a skill group whose parent grade level is not registered, which happens if
            // that grade level came later in the data list.
            if (!_groups.ContainsKey(data.ParentId.Value))
            {
                CYDAVIKLog.LogWarning(AssessmentLogCat.PACenter, "Cannot find parent group for skill " + data.Name);
                return false;
            }

            return true;
        }

        /// <summary>
        /// GroupId names a grade-level group for full-scope assessments and a skill group
        /// otherwise, so the parent lookup is checked against the matching dictionary before
        /// BuildAssessment indexes it.
        /// </summary>
        private bool ValidateAssessment(AssessmentData data)
        {
            if (data == null)
            {
                Debug.LogError("Assessment Data is null");
                return false;
            }
            

            if (data.Scope == _fullAssessmentScope)
            {
                if (!_groups.ContainsKey(data.GroupId))
                {
                    CYDAVIKLog.LogWarning(AssessmentLogCat.PACenter, "Cannot find parent group for assessment " + data.Name);
                    return false;
                }
            }
            else
            {
                if (!_skills.ContainsKey(data.GroupId))
                {
                    CYDAVIKLog.LogWarning(AssessmentLogCat.PACenter, "Cannot find parent skill for assessment " + data.Name);
                    return false;
                }
            }

            return true;
        }

        #endregion

        // Loading indicator toggle
        private void StartLoading()
        {
            // We have to create a new process due to limitations of setting the reactive var twice.
            if (_loadingProcess == null)
            {
                // Keeping the reference lets FinishLoading remove exactly the process that was
                // added.
                _loadingProcess = new AssessmentLoadingProcess();
                _loadingService.AddLoadingProcess(_loadingProcess);
            }
        }

        private void FinishLoading()
        {
            if (_loadingProcess != null)
            {
                _loadingService.RemoveLoadingProcess(_loadingProcess);
                _loadingProcess = null;
            }
        }

        /// <summary>
        /// Sent on each navigation to Home, whether or not a build ran.
        /// </summary>
        private void SendAnalyticsView()
        {
            AnalyticsSender.AssessmentCenterView();
        }
    }
}

/*
 * Keeps the assessment center's data in memory, loads it from the web service and tells the rest
 * of the app about changes through the command dispatcher. A load adds to the loading stack, and
 * AssessmentDataExtractor turns the response into dictionaries of groups and assessments, a flat
 * list and highlight data; an AssessmentCenterDataLoadedCommand then carries the ids that changed.
 * Resets and lifecycle commands first set _assessmentIdsUpdating, patch the local assessment and
 * dispatch at once, then reload so the same ids are reported again with server data. Lesson
 * assignments instead refetch the lessons and recompute from the held payload. Recommended lessons
 * are cached per assessment and refetched once the id is marked dirty.
 */
using System.Collections.Generic;
using CYDAVIK.Assessments.V1.Commands;
using CYDAVIK.Assessments.V1.WebService.Payloads;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Assessments.V1
{
    public class AssessmentDataService : IAssessmentDataService, System.IDisposable
    {
        /// <summary>
        /// Filled by the container's field injection rather than by the constructor; every web,
        /// profile and modal call goes through it.
        /// </summary>
        [Inject] private IAssessmentServicesWrapper _servicesWrapper;
        private ICommandDispatcher _commandDispatcher;

        /// <summary>
        /// Created on the first successful extraction and reused afterwards; it is null until then,
        /// so the getters below need one completed load.
        /// </summary>
        private AssessmentDataHelper _assessmentData;

        /// <summary>
        /// Assessment ids whose cached lesson data must be fetched again; OnLessonsAssigned adds
        /// one, and its successful fetch clears the whole set.
        /// </summary>
        private HashSet<int> _dirtyIds = new HashSet<int>();
        /// <summary>
        /// Ids to report in the next loaded command; each update path sets it before patching or
        /// reloading, and the post-load dispatch resets it to null.
        /// </summary>
        private List<int> _assessmentIdsUpdating;
        /// <summary>
        /// Recommended highlight ids as of the last post-load dispatch, kept so cards that drop out
        /// of the recommendations are redrawn too.
        /// </summary>
        private List<int> _previousHighlightIds = new List<int>();

        /// <summary>
        /// Counts outstanding center loads: each LoadAssessmentCenterData adds one, and the
        /// response handler removes it on success and on failure.
        /// </summary>
        private LoadingStack _loadingStack = new LoadingStack();

        /// <summary>
        /// Subscribes to reset, lifecycle and family-member commands; Dispose must run to detach
        /// all three handlers.
        /// </summary>
        public AssessmentDataService(ICommandDispatcher commandDispatcher)
        {
            _commandDispatcher = commandDispatcher;

            _commandDispatcher.AddListener<AssessmentResetCommand>(OnAssessmentReset);
            _commandDispatcher.AddListener<AssessmentLifecycleUpdateCommand>(OnAssessmentLifecycleUpdate);
            _commandDispatcher.AddListener<AssessmentFamilyMemberChangedCommand>(OnAssessmentFamilyMemberChanged);
        }

        public ILoadingStack Loading => _loadingStack;
        /// <summary>
        /// Only ever set to true, by DispatchAndCleanupDirtyAssessmentIds.
        /// </summary>
        public bool HasLoadedOnce { get; private set; }
        public List<AssessmentCenterData> AssessmentCenterData => _assessmentData.AssessmentCenterData;

        public void Dispose()
        {
            _commandDispatcher.RemoveListener<AssessmentResetCommand>(OnAssessmentReset);
            _commandDispatcher.RemoveListener<AssessmentLifecycleUpdateCommand>(OnAssessmentLifecycleUpdate);
            _commandDispatcher.RemoveListener<AssessmentFamilyMemberChangedCommand>(OnAssessmentFamilyMemberChanged);
        }

        [System.Obsolete("Only used for the result modal")]
        public AssessmentSkillResultInfoPayload GetRawSkillResultInfoPayload()
        {
            return new AssessmentSkillResultInfoPayload
            {
                m_assessmentInstance = _assessmentData.Payload.SkillInfo.m_assessmentInstance,
                m_assessmentInfo = _assessmentData.Payload.AssessmentInfo,
                m_assessmentSkills = _assessmentData.Payload.LessonInfo.m_assessmentSkills,
                m_skillInfo = _assessmentData.Payload.LessonInfo.m_skillInfo,
                m_instanceInfo = _assessmentData.Payload.SkillInfo.m_instanceInfo,
            };
        }

        /// <summary>
        /// Returns null for an unknown id after logging a warning and the whole held payload as
        /// JSON.
        /// </summary>
        public AssessmentInfoData GetRawAssessmentInfoPayload(int id)
        {
            var data = _assessmentData.Payload.GetAssessmentInfoById(id);
            if (data == null)
            {
                CYDAVIKLog.LogWarning(AssessmentLogCat.WebServices, $"AssessmentInfoData null for id {id}");
                CYDAVIKLog.Log(UnityEngine.JsonUtility.ToJson(_assessmentData.Payload));
            }

            return data;
        }

        public int[] GetForms(int id)
        {
            return _assessmentData.Payload.GetFormsById(id);
        }

        /// <summary>
        /// On a successful web reset it dispatches AssessmentResetCommand, which this service also
        /// handles in OnAssessmentReset to patch the assessment and reload.
        /// </summary>
        public void ResetAssessment(int id)
        {
            AssessmentData data = GetAssessmentDataById(id);
            if (data.InstanceId == null)
            {
                return;
            }

            _servicesWrapper.AssessmentWebService.ResetAssessment(
                data.InstanceId.Value,
                (CYDAVIKWebServicesResponse<CYDAVIK.WebServices.V1.Payload> payload) =>
                {
                    if (payload.m_success)
                    {
                        _commandDispatcher.Dispatch(new AssessmentResetCommand(id));
                    }
                }
            );
        }

        public void LoadAssessmentCenterData()
        {
            // A load started while another is pending adds a second entry, so the stack stays
            // non-empty until both responses arrive.
            _loadingStack.Add();
            _servicesWrapper.AssessmentWebService.GetAssessmentCenterData(OnAssessmentCenterDataLoaded);
        }

        /// <summary>
        /// TryGetValue leaves result null when the id is missing, so callers get null rather than
        /// an exception.
        /// </summary>
        public GroupData GetGroupDataById(int id)
        {
            GroupData result;
            _assessmentData.GroupData.TryGetValue(id, out result);

            return result;
        }

        public AssessmentData GetAssessmentDataById(int id)
        {
            AssessmentData result;
            _assessmentData.AssessmentData.TryGetValue(id, out result);

            return result;
        }

        /// <summary>
        /// Requires an active subscription; otherwise only the subscription warning is shown and
        /// nothing is sent.
        /// </summary>
        public void AssignLessons(int assessmentId, int[] lessonIds)
        {
            UserGetSubscriptionPayload subscription = _servicesWrapper.ProfileService.SubscriptionData;
            if (subscription != null && subscription.IsSubscribed)
            {
                _servicesWrapper.AssessmentWebService.AssignLessons(
                    _servicesWrapper.ProfileService.CurrentMember.m_id,
                    lessonIds,
                    (CYDAVIKWebServicesResponse<CYDAVIK.WebServices.V1.Payload> response) =>
                    {
                        _servicesWrapper.AssessmentModalService.ShowLessonsConfirmedModal(null);

                        // Lessons are marked started in the held payload before OnLessonsAssigned
                        // runs, so its later re-extraction builds assessments that already show
                        // them.
                        AssessmentDataExtractor.MarkLessonsAsStarted(_assessmentData.Payload, lessonIds);
                        OnLessonsAssigned(assessmentId);
                        _commandDispatcher.Dispatch(new AssessmentLessonAssignedCommand(assessmentId, lessonIds));
                    }
                );
            }
            else
            {
                _servicesWrapper.AssessmentModalService.ShowNoAbcMouseSubscriptionWarning();
            }
        }

        /// <summary>
        /// Collects every lesson of the assessment that is neither assigned nor complete. The
        /// callback gets false with no web call when the subscription is missing, and true once the
        /// web call returns.
        /// </summary>
        public void AssignLessons(int assessmentId, System.Action<bool> callback)
        {
            UserGetSubscriptionPayload subscription = _servicesWrapper.ProfileService.SubscriptionData;
            if (subscription != null && subscription.IsSubscribed)
            {
                AssessmentData data = GetAssessmentDataById(assessmentId);
                List<int> lessonsToAssignList = new List<int>();
                if (data.LessonData != null && data.LessonData.Count > 0)
                {
                    for (int i = 0; i < data.LessonData.Count; i++)
                    {
                        for (int k = 0; k < data.LessonData[i].Lessons.Count; k++)
                        {
                            var lessonData = data.LessonData[i].Lessons[k];
                            // A lesson listed under two skills is added once: skill A with lessons
                            // {11,12} and skill B with {12}, all unassigned and open, give
                            // [11,12].
                            if (!lessonData.IsAssigned && !lessonData.IsComplete
                                                       && !lessonsToAssignList.Contains(lessonData.LessonId))
                            {
                                lessonsToAssignList.Add(lessonData.LessonId);
                            }
                        }
                    }
                }

                // The array is sent even when no lesson qualified.
                int[] lessonsToAssignArray = lessonsToAssignList.ToArray();
                _servicesWrapper.AssessmentWebService.AssignLessons(
                    _servicesWrapper.ProfileService.CurrentMember.m_id,
                    lessonsToAssignArray,
                    (CYDAVIKWebServicesResponse<CYDAVIK.WebServices.V1.Payload> response) =>
                    {
                        _commandDispatcher.Dispatch(new AssessmentLessonAssignedCommand(data.Id, lessonsToAssignArray));
                        OnLessonsAssigned(data.Id);
                        callback.Invoke(true);
                    }
                );
            }
            else
            {
                _servicesWrapper.AssessmentModalService.ShowNoAbcMouseSubscriptionWarning();
                callback.Invoke(false);
            }
        }

        /// <summary>
        /// Serves the cached entry unless the id is dirty; otherwise it fetches recommendations for
        /// this one id and the current member. Both the failure delegate and an unsuccessful
        /// response call back with null.
        /// </summary>
        public void GetAssessmentLessons(int id, System.Action<AssessmentAssignmentLessonData> callback)
        {
            if (_assessmentData.ActivityData.ContainsKey(id) && !_dirtyIds.Contains(id))
            {
                callback.Invoke(_assessmentData.ActivityData[id]);
            }
            else
            {
                _servicesWrapper.AssessmentWebService.GetRecommendedLessons(
                    new[] {id},
                    _servicesWrapper.ProfileService.CurrentMember.m_id,
                    delegate (CYDAVIKWebServicesResponse<RecommendLessonPayload> p) { OnRecommendedLessonsReceived(p, id, callback); },
                    delegate { callback.Invoke(null); });
            }
        }

        public AssessmentCenterHighlightData GetHighlightData()
        {
            return _assessmentData.AssessmentCenterHighlightData;
        }

        /// <summary>
        /// On success the extracted data overwrites or adds the cache entry for the id; _dirtyIds
        /// is not touched here, only in OnLessonsAssigned's callback.
        /// </summary>
        private void OnRecommendedLessonsReceived(
            CYDAVIKWebServicesResponse<RecommendLessonPayload> response, int id,
            System.Action<AssessmentAssignmentLessonData> callback)
        {
            if (response.m_success)
            {
                AssessmentAssignmentLessonData data =
                    AssessmentDataExtractor.ExtractLessonData(response.m_payload, id, _assessmentData.Payload);
                if (_assessmentData.ActivityData.ContainsKey(id))
                {
                    _assessmentData.ActivityData[id] = data;
                }
                else
                {
                    _assessmentData.ActivityData.Add(id, data);
                }

                callback.Invoke(data);
            }
            else
            {
                callback.Invoke(null);
            }
        }

        /// <summary>
        /// Shows the reset assessment as cancelled with progress 0 and its instance id unchanged,
        /// then reloads so the same id is reported again with server data.
        /// </summary>
        private void OnAssessmentReset(AssessmentResetCommand command)
        {
            _assessmentIdsUpdating = new List<int> {command.AssessmentId};
            SetAssessmentStatus(
                command.AssessmentId, null, AssessmentInstanceStatus.CANCEL
            );
            LoadAssessmentCenterData();
        }

        /// <summary>
        /// Returns the ids whose cards change with this assessment. For scope "full": the id, then
        /// every assessment in its group's child groups, e.g. 7 in group 2 with child groups 3 {8}
        /// and 4 {9,10} gives [7,8,9,10]. Otherwise: the "full" assessments among the parent
        /// group's direct assessments, then the id, e.g. 8 in group 3 under group 2 holding {7}
        /// gives [7,8].
        /// </summary>
        private List<int> FindRelatedAssessmentIds(int id)
        {
            List<int> relatedIds = new List<int>();

            try
            {
                var assessment = _assessmentData.AssessmentData[id];
                var group = _assessmentData.GroupData[assessment.GroupId];

                if (assessment.Scope == "full")
                {
                    relatedIds.Add(id);
                    foreach (var groupId in group.ChildGroups)
                    {
                        relatedIds.AddRange(_assessmentData.GroupData[groupId].ChildAssessments);
                    }
                }
                else
                {
                    // ParentId.Value throws when the group has no parent, which lands in the catch
                    // like a missing key.
                    group = _assessmentData.GroupData[group.ParentId.Value];
                    foreach (var groupId in group.ChildAssessments)
                    {
                        var relatedAssessment = _assessmentData.AssessmentData[groupId];
                        if (relatedAssessment.Scope == "full")
                        {
                            relatedIds.Add(relatedAssessment.Id);
                        }
                    }
                    
                    relatedIds.Add(id);
                }
            }
            catch
            {
                // if any keys fail to load it means a passed in id was invalid. In this case just send back the id.
                relatedIds.Add(id);
            }
            
            // Ids added before a failed lookup stay in the list, so after the catch it may hold
            // part of the group followed by the id.
            return relatedIds;
        }

        /// <summary>
        /// Marks the id dirty so the lesson fetch skips the cache. On a non-null result it clears
        /// all dirty ids, recomputes groups and assessments from the held payload and reports the
        /// related assessments. A failed fetch leaves the id dirty and dispatches nothing.
        /// </summary>
        private void OnLessonsAssigned(int id)
        {
            _dirtyIds.Add(id);
            GetAssessmentLessons(
                id,
                delegate(AssessmentAssignmentLessonData payload)
                {
                    if (payload != null)
                    {
                        _dirtyIds.Clear();
                        
                        // Must be set before the dispatch below, which reads it and then resets it
                        // to null.
                        _assessmentIdsUpdating = FindRelatedAssessmentIds(id);
                        
                        ExtractData(_assessmentData.Payload);
                        DispatchAndCleanupDirtyAssessmentIds();
                    }
                });
        }

        /// <summary>
        /// Cancel sets START with the command's instance and progress; ReturnFromCompletion marks
        /// COMPLETED and reports every related assessment. Both dispatch at once and then reload;
        /// other statuses are ignored.
        /// </summary>
        private void OnAssessmentLifecycleUpdate(AssessmentLifecycleUpdateCommand command)
        {
            switch (command.Status)
            {
                case AssessmentLifecycleStatus.Cancel:
                    _assessmentIdsUpdating = new List<int> {command.AssessmentId};
                    SetAssessmentStatus(
                        command.AssessmentId, command.InstanceId, AssessmentInstanceStatus.START, command.Progress
                    );
                    LoadAssessmentCenterData();
                    break;
                case AssessmentLifecycleStatus.ReturnFromCompletion:
                    _assessmentIdsUpdating = FindRelatedAssessmentIds(command.AssessmentId);
                    SetAssessmentStatus(
                        command.AssessmentId, null, AssessmentInstanceStatus.COMPLETED
                    );
                    LoadAssessmentCenterData();
                    break;
            }
        }

        /// <summary>
        /// Reloads with _assessmentIdsUpdating left as it is, so unless an update is pending the
        /// loaded command carries an empty id list.
        /// </summary>
        private void OnAssessmentFamilyMemberChanged(AssessmentFamilyMemberChangedCommand command)
        {
            LoadAssessmentCenterData();
        }

        /// <summary>
        /// A success with a null payload is handled as a failure. The stack entry is removed after
        /// extraction but before the dispatch, so handlers of the loaded command no longer count
        /// this load. On failure _assessmentIdsUpdating is kept, so the next successful load
        /// reports those ids.
        /// </summary>
        private void OnAssessmentCenterDataLoaded(
            CYDAVIKWebServicesResponse<AssessmentCenterPayload> payload)
        {
            if (payload.m_success && payload.m_payload != null)
            {
                ExtractData(payload.m_payload);
                _loadingStack.Remove();
                DispatchAndCleanupDirtyAssessmentIds();
                ShowAutomationPopup();
            }
            else
            {
                _loadingStack.Remove();
                CYDAVIKLog.LogError(AssessmentLogCat.WebServices, "AssessmentCenterPayload failure");
            }
        }

        /// <summary>
        /// Copies the payload, groups, assessments, flat list and highlight data into the held
        /// helper; its ActivityData cache is not replaced, so cached lessons survive reloads.
        /// </summary>
        private void ExtractData(AssessmentCenterPayload payload)
        {
            AssessmentDataHelper result = AssessmentDataExtractor.ExtractDataFromPayload(payload);
            if (_assessmentData == null)
                _assessmentData = new AssessmentDataHelper();
            _assessmentData.Payload = result.Payload;
            _assessmentData.GroupData = result.GroupData;
            _assessmentData.AssessmentData = result.AssessmentData;
            _assessmentData.AssessmentCenterData = result.AssessmentCenterData;
            _assessmentData.AssessmentCenterHighlightData = result.AssessmentCenterHighlightData;
        }

        /// <summary>
        /// The dispatch comes before _previousHighlightIds is refreshed, so the command still
        /// includes the old recommendations; afterwards the current ones become the previous set.
        /// </summary>
        private void DispatchAndCleanupDirtyAssessmentIds()
        {
            _commandDispatcher.Dispatch(new AssessmentCenterDataLoadedCommand(DirtyAssessmentIds()));

            HasLoadedOnce = true;

            _previousHighlightIds.Clear();
            if (_assessmentData.AssessmentCenterHighlightData.Recommended != null)
            {
                _previousHighlightIds.AddRange(_assessmentData.AssessmentCenterHighlightData.Recommended);
            }

            _assessmentIdsUpdating = null;
        }

        /// <summary>
        /// Patches the cached assessment in place and dispatches at once; a missing id does
        /// nothing. Progress defaults to 0, and InstanceId is only overwritten when one is passed.
        /// </summary>
        private void SetAssessmentStatus(
            int id, int? instanceId, AssessmentInstanceStatus status, float? progress = null)
        {
            AssessmentData data = GetAssessmentDataById(id);
            if (data != null)
            {
                data.InstanceStatus = status;
                data.Progress = !progress.HasValue ? 0 : progress.Value;
                if (instanceId != null)
                {
                    data.InstanceId = instanceId.Value;
                }

                _commandDispatcher.Dispatch(new AssessmentCenterDataLoadedCommand(DirtyAssessmentIds()));
            }
        }

        /// <summary>
        /// Empty when no update is pending. Otherwise it lists the updating ids, then the current
        /// and previous recommendations, keeping duplicates: updating {5}, recommended {1,41,61}
        /// and previous {1,21,41} give [5,1,41,61,1,21,41].
        /// </summary>
        private List<int> DirtyAssessmentIds()
        {
            List<int> ids = new List<int>();
            if (_assessmentIdsUpdating != null)
            {
                ids.AddRange(_assessmentIdsUpdating);
            }

            if (ids.Count > 0)
            {
                // this is because we display the highlight data as if their are their own assessments
                // they can be updated via the assessment that they are linked to but the highlight section also needs to be 
                // notified so it can redraw if needed.
                if (_assessmentData.AssessmentCenterHighlightData.Recommended != null)
                {
                    ids.AddRange(_assessmentData.AssessmentCenterHighlightData.Recommended);
                }
            }

            // the previous recommended also needs to be updated so that they can be reset back to default
            // this is for situations like: dropping a member. we currently have 1 21 41 as recommended. Then we drop a member and get 1 41 61 as recommend.
            // if we didnt get the previous then the card no longer shows 1 has a highlight
            if (ids.Count > 0)
            {
                ids.AddRange(_previousHighlightIds);
            }

            return ids;
        }

        private void ShowAutomationPopup()
        {
        }
    }
}

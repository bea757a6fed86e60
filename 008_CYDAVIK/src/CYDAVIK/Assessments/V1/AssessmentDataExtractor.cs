using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Assessments.V1.WebService.Payloads;
using CYDAVIK.Core.Utils.V2;
using Debug = UnityEngine.Debug;

namespace CYDAVIK.Assessments.V1
{
    public static class AssessmentDataExtractor
    {
        /// <summary>
        /// Shared by every method in this class and replaced on each ExtractDataFromPayload call.
        /// The public lesson and highlight methods read it, so they depend on an earlier
        /// extraction, and two extractions cannot run side by side.
        /// </summary>
        private static AssessmentDataHelper _assessmentData;

        /// <summary>
        /// This will create all the data needed for the data view to display the assessment center. The assesssment payload contains all the data.
        /// This will iterate through the payload and create groups and assessment data. This data contain all nessessary data
        /// for the views that display the data to the end user. 
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        public static AssessmentDataHelper ExtractDataFromPayload(AssessmentCenterPayload payload)
        {
            _assessmentData = new AssessmentDataHelper();
            _assessmentData.Payload = payload;

            //create group data and nested assessment data.
            foreach (int id in _assessmentData.Payload.GroupIDs)
            {
                //if group is a parent group, this is the top level group ids.
                if (_assessmentData.Payload.MasterIDs.Contains(id))
                {
                    // Only ids that are also in MasterIDs start the recursion as grade-level
                    // groups. Every other group is reached only as a child, at Skill level, so a
                    // group that no master reaches is never built.
                    CreateGroupData(id, groupType: AssessmentCenterGroupType.GradeLevel);
                }
            }

            //highlight-data
            _assessmentData.AssessmentCenterHighlightData = ExtractCenterHighlightData(payload);

            return _assessmentData;
        }

        /// <summary>
        /// This method will extract lesson data for each skill that is tutored.
        /// </summary>
        /// <param name="skillIds"></param>
        /// <returns></returns>
        private static List<AssessmentLessonData> ExtractLessonData(string[] skillIds)
        {
            //Lesson Data
            List<AssessmentLessonData> list = new List<AssessmentLessonData>();

            //iterate each skill in the Tutor section, to retrieve lesson info.
            foreach (string s in skillIds)
            {
                int skillId;

                // Skill ids arrive as strings; any entry that does not parse as an int is dropped
                // without a log.
                if(!int.TryParse(s, out skillId))
                {
                    continue;
                }

                // A missing skill gives null here, and that skill is skipped.
                SkillInfoPayload skillInfo = _assessmentData.Payload.LessonInfo.GetSkillInfoById(skillId);
                if (skillInfo == null)
                {
                    continue;
                }
                // If this returns null, the foreach below throws.
                int[] recommendedLessonIds = _assessmentData.Payload.LessonInfo.GetLessonsBySkillId(skillId);

                List<LessonData> lessons = new List<LessonData>();

                //iterate each lesson that is recomment for each skill
                foreach (int recommendId in recommendedLessonIds)
                {
                    RecommendedLessonInfo lessonInfo = _assessmentData.Payload.LessonInfo.GetLessonInfoById(recommendId);
                    LessonActivityInfoPayload lessonActivityInfo = _assessmentData.Payload.LessonInfo.GetLessonActivityInfoById(recommendId);
                    float progress = _assessmentData.Payload.LessonInfo.GetLessonProgressById(recommendId);
                    
                    //Unable to find lesson info. Skip this entry
                    if (lessonInfo == null)
                    {
                        continue;
                    }

                    LessonData data = new LessonData()
                    {
                        LessonId = recommendId,
                        IsAssigned = lessonActivityInfo != null && lessonActivityInfo.m_assignedTimestamp != null && lessonActivityInfo.m_assignedTimestamp != 0,
                        IsComplete = lessonActivityInfo != null && lessonActivityInfo.m_completedTimestamp != null && lessonActivityInfo.m_completedTimestamp != 0,
                        Progress = progress,
                        Name = lessonInfo.m_name
                    };

                    lessons.Add(data);
                }

                // The counts come from the lessons that were actually built, so a lesson skipped
                // for missing info counts neither in TotalLessons nor in the assigned or completed
                // totals. For example, 4 recommended ids with 1 lacking info gives TotalLessons 3.
                AssessmentLessonData aLesson = new AssessmentLessonData()
                {
                    SkillId = skillId,
                    SkillName = skillInfo.m_skillName,
                    LessonsAssigned = lessons.Count(l => l.IsAssigned),
                    LessonsCompleted = lessons.Count(l => l.IsComplete),
                    TotalLessons = lessons.Count,
                    Lessons = lessons
                };

                list.Add(aLesson);
            }

            return list;
        }

        /// <summary>
        /// This will extract test result data. A list instance is included in the assessment data
        /// </summary>
        /// <param name="id"></param>
        /// <param name="skillIds"></param>
        /// <returns></returns>
        private static List<InstanceResultData> ExtractResultData(int id, string[] skillIds)
        {
            List<InstanceResultData> resultData = new List<InstanceResultData>();

            int[] instanceIds = _assessmentData.Payload.SkillInfo.GetInstancesById(id);

            //No instances found. User has not taken the test yet
           if(instanceIds == null || instanceIds.Length <= 0)
           {
                return resultData;
           }
           
            foreach (int instanceId in instanceIds)
            {
                InstanceInfoPayload instanceInfo = _assessmentData.Payload.SkillInfo.GetInstanceInfoById(instanceId);
                List<SkillResultData> skillData = new List<SkillResultData>();

                if (instanceInfo == null)
                {
                    continue;
                }

                // Per instance, only skills that both parse and have info and a result in that
                // instance appear. An instance with none still gets an entry with an empty
                // SkillResults.
                foreach (string s in skillIds)
                {
                    int skillId;

                    if(!int.TryParse(s, out skillId))
                    {
                         continue;
                    }

                    SkillInfoPayload skillInfo = _assessmentData.Payload.SkillInfo.GetSkillInfoById(skillId);
                    SkillResultInfoPayload skillInstanceResult = instanceInfo.GetSkilllResultsById(skillId);

                    // Here the skill info comes from SkillInfo, unlike ExtractLessonData, which
                    // uses LessonInfo.
                    if (skillInfo == null || skillInstanceResult == null)
                    {
                        continue;
                    }

                    SkillResultData skillResultData = new SkillResultData()
                    {
                        Percentage = skillInstanceResult.m_percentage,
                        ProficiencyLevel = skillInstanceResult.m_proficiencyLevel,
                        TotalCorrectResponses = skillInstanceResult.m_totalCorrectResponses,
                        TotalQuestions = skillInstanceResult.m_totalQuestions,
                        SkillId = skillInfo.m_skillId,
                        SkillName = skillInfo.m_skillName
                    };

                    skillData.Add(skillResultData);
                }

                InstanceResultData resultData1 = new InstanceResultData()
                {
                    AssessmentId = instanceInfo.m_assessmentId,
                    InstanceId = instanceInfo.m_instanceId,
                    AssessmentInstanceStatus = instanceInfo.m_assessmentStatus,
                    LastUpdate = instanceInfo.m_lastUpdate,
                    SkillResults = skillData
                };

                resultData.Add(resultData1);
            }

            return resultData;
        }

        /// <summary>
        /// This will create all assessment data needed for the assessment center.
        /// This includes Assement Lessons, lesson results, and instance data.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="groupId"></param>
        private static void CreateAssessmentData(int id, int groupId)
        {
            AssessmentInfoData assessmentinfo = _assessmentData.Payload.GetAssessmentInfoById(id);

            //Unable to find assessment data. Skip this entry
            if(assessmentinfo == null)
            {
                return;
            }

            // The same skill id list drives both the lesson data and the result data.
            string[] tutorIds = _assessmentData.Payload.LessonInfo.GetAssessmentSkillsByIds(id);
            List<AssessmentLessonData> lessonData = ExtractLessonData(tutorIds);
            List<InstanceResultData> instanceResultData = ExtractResultData(id, tutorIds);

            PreviousInstanceInfoPayload previousInstance = null;
            // The previous-instance lookup happens only when the assessment has an instance id.
            // Without one, the defaults below give a proficiency level of 1 and a score of 0.
            if (assessmentinfo.m_instanceID != null)
                previousInstance = _assessmentData.Payload.GetPreviousInstanceInfoById(assessmentinfo.m_instanceID.Value);

            AssessmentData data = new AssessmentData()
            {
                Id = id,
                GroupId = groupId,
                Name = assessmentinfo.m_name,
                TimeEstimate = assessmentinfo.m_estimatedTime,
                AssessmentCenterDataType = AssessmentCenterDataType.Assessment,
                Description = assessmentinfo.m_longDescription,
                IconName = assessmentinfo.m_icon,
                ShortDescription = assessmentinfo.m_shortDescription,
                GuideType = assessmentinfo.m_guideType,
                InstanceId = assessmentinfo.m_instanceID,
                InstanceStatus = assessmentinfo.m_assessmentInstanceStatus,
                Introduction = assessmentinfo.m_introduction,
                KeyName = assessmentinfo.m_assessmentKeyName,
                Progress = assessmentinfo.m_progress,
                LastUpdate = assessmentinfo.m_lastUpdate,
                InstanceCount = instanceResultData.Count,
                Scope = assessmentinfo.Scope,
                Forms = _assessmentData.Payload.GetFormsById(id),
                PreviousInstanceProficiencyLevel = previousInstance != null ? previousInstance.ProficiencyLevel : 1,
                PreviousInstanceScore = previousInstance != null ? previousInstance.Percentage : 0,
                ResultData = instanceResultData,
                LessonData = lessonData,
                AssessmentProgress = _assessmentData.Payload.GetAssessmentProgress(id)
            };

            // Dictionary.Add throws on a duplicate key, so an assessment listed under two groups
            // stops the extraction when it is reached the second time.
            _assessmentData.AssessmentData.Add(id, data);
            // AssessmentCenterData keeps creation order: each group first, then its assessments,
            // then its child groups, depth first.
            _assessmentData.AssessmentCenterData.Add(data);
        }

        /// <summary>
        /// This will create group data for all groups in the assessment,
        /// including all nested child groups.
        /// </summary>
        /// <param name="id"></param>
        private static void CreateGroupData(int id, int? parentId = null, AssessmentCenterGroupType groupType = AssessmentCenterGroupType.Skill)
        {
            int[] assessmentIds = _assessmentData.Payload.GetGroupAssessmentsById(id);
            GroupInfoPayload groupInfo = _assessmentData.Payload.GetGroupInfoById(id);

            //Unable to find group data. Skip this entry
            if(groupInfo == null)
            {
                return;
            }

            GroupData data = new GroupData()
            {
                Id = id,
                ParentId = parentId,
                GroupType = groupType,
                Name = groupInfo.m_groupName,
                AssessmentCenterDataType = AssessmentCenterDataType.Group,
                Description = groupInfo.m_description,
                ShortDescription = groupInfo.m_teaser
            };

            // m_children must not be null here, because AddRange throws on null. Assessments, in
            // contrast, are null-checked below.
            data.ChildGroups.AddRange(groupInfo.m_children);

            //Only add child assessments if this group has any
            if(assessmentIds != null)
            {
                data.ChildAssessments.AddRange(assessmentIds);
            }

            // A group id reached twice throws here. A cycle in the child links therefore fails on
            // the repeat instead of recursing forever.
            _assessmentData.GroupData.Add(id, data);
            _assessmentData.AssessmentCenterData.Add(data);

            //Group Data contains list of its child assessmentId's. We will use
            //this information to create the assessment data for each id
            foreach (int assessmentId in data.ChildAssessments)
                CreateAssessmentData(assessmentId, id);

            //Once each assessment has been extracted, we will create each child groups
            //assessments by passing back in the child group id's back through this method
            foreach (int childId in data.ChildGroups)
                CreateGroupData(childId, id, groupType: AssessmentCenterGroupType.Skill);
        }
        
        /// <summary>
        /// This will update the payload data for the assessment center, then extract
        /// only the lesson and activity data for the selected assessment
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="id"></param>
        /// <param name="assessmentCenterPayload"></param>
        /// <returns></returns>
        public static AssessmentAssignmentLessonData ExtractLessonData(RecommendLessonPayload payload, int id, AssessmentCenterPayload assessmentCenterPayload)
        {
            // Throws KeyNotFoundException unless ExtractDataFromPayload has already run and
            // created an assessment with this id. The cached AssessmentData is the one built at
            // extraction time; the merge below does not rebuild it.
            AssessmentData assessmentData = _assessmentData.AssessmentData[id];
            string[] tutorIds = payload.GetAssessmentSkillsByIds(id);
            List<LessonActivityData> lessonActivityDatas = new List<LessonActivityData>();

            //Overwrite the payload data for the assessment center, so the correct data is shown for the different assessments
            OverwritePayloadData(assessmentCenterPayload, payload);

            foreach (string sId in tutorIds)
            {
                int skillId;

                if (!int.TryParse(sId, out skillId))
                {
                    continue;
                }

                // Every parsed skill produces one entry, even when all of its lessons are skipped.
                lessonActivityDatas.Add(ExtractLessonActivityData(payload, skillId));
            }

            return new AssessmentAssignmentLessonData()
            {
                ActivityData = lessonActivityDatas,
                AssessmentData = assessmentData
            };
        }

        public static void MarkLessonsAsStarted(AssessmentCenterPayload assessmentCenterPayload, int[] lessonIds)
        {
            foreach (int lessonId in lessonIds)
            {
                if (assessmentCenterPayload.LessonInfo.m_lessonActivityInfo.ContainsKey(lessonId.ToString()))
                {
                    LessonActivityInfoPayload payload = assessmentCenterPayload.LessonInfo.m_lessonActivityInfo[lessonId.ToString()];
                    // Any non-zero value makes IsAssigned true on the next extraction, because
                    // assignment is only tested as not null and not zero. Lessons whose id is not
                    // already a key in m_lessonActivityInfo are skipped, not added.
                    payload.m_assignedTimestamp = 1241;
                }
            }
        }
        
        /// <summary>
        /// This will extract the lesson activity data as well as the activity plays for each lesson
        /// This payload is only converted when the user wishes to start their a Lesson from the assignment view. 
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        private static LessonActivityData ExtractLessonActivityData(RecommendLessonPayload payload, int skillId)
        {
            SkillInfoPayload skillInfo = payload.GetSkillInfoById(skillId);
            int[] recommendedLessonIds = payload.GetLessonsBySkillId(skillId);
            List<LessonData> lessons = new List<LessonData>();

            foreach (int recommendId in recommendedLessonIds)
            {
                List<ActivityData> activityDatas = new List<ActivityData>();
                RecommendedLessonInfo lessonInfo = payload.GetLessonInfoById(recommendId);
                LessonActivityInfoPayload lessonActivityInfo = payload.GetLessonActivityInfoById(recommendId);
                float progress = payload.GetLessonProgressById(recommendId);
                // A lesson with no activity list is skipped entirely, which is stricter than
                // ExtractLessonData, where only lesson info is required.
                int[] activityIds = payload.GetLessonActivitiesByIds(recommendId);

                //Unable to find lesson info or activities. Skip this entry
                if (lessonInfo == null || activityIds == null)
                {
                    continue;
                }

                //For each activity id in the lesson activity section, we need to get the activity payload, and the activity plays payload
                foreach (int activityId in activityIds)
                {
                    RecommendedLessonActivityInfo activityInfo = payload.GetActivityInfoById(activityId);
                    // Plays are looked up per lesson and activity pair, so the same activity can
                    // show as completed in one lesson and not in another.
                    LessonActivityPlaysPayload activityPlays = payload.GetActivityPlaysById(recommendId, activityId);

                    //Unable to find activity info. Skip this entry
                    if (activityInfo == null)
                    {
                        continue;
                    }

                    ActivityData activityData = new ActivityData()
                    {
                        Icon = activityInfo.m_icon,
                        Id = activityId,
                        IsCompleted = activityPlays != null && activityPlays.m_plays != null && activityPlays.m_plays > 0,
                        DateCompleted = activityPlays == null ? null : activityPlays.m_lastPlayedTimestamp,
                        Name = activityInfo.m_name,
                        Type = activityInfo.m_type,
                        Url = activityInfo.m_url
                    };

                    activityDatas.Add(activityData);
                }

                LessonData data = new LessonData()
                {
                    LessonId = recommendId,
                    IsAssigned = lessonActivityInfo != null && lessonActivityInfo.m_assignedTimestamp != null && lessonActivityInfo.m_assignedTimestamp != 0,
                    IsComplete = lessonActivityInfo != null && lessonActivityInfo.m_completedTimestamp != null && lessonActivityInfo.m_completedTimestamp != 0,
                    Progress = progress,
                    Name = lessonInfo.m_name,
                    ActivityData = activityDatas
                };

                lessons.Add(data);
            }

            return new LessonActivityData()
            {
                SkillId = skillId,
                SkillName = skillInfo.m_skillName,
                LessonData = lessons
            };
        }

        /// <summary>
        /// This will overwrite the contents of the payload with the latest data.
        /// </summary>
        /// <param name="assessmentCenterPayload"></param>
        /// <param name="lessonPayload"></param>
        private static void OverwritePayloadData(AssessmentCenterPayload assessmentCenterPayload, RecommendLessonPayload lessonPayload)
        {
            //LessonActivityInfo
            foreach (var kvp in lessonPayload.m_lessonActivityInfo)
            {
                // The center payload gets its own copy of the fields, so it keeps no reference to
                // the lesson payload's objects.
                LessonActivityInfoPayload newPayload = new LessonActivityInfoPayload()
                {
                    m_assignedTimestamp = kvp.Value.m_assignedTimestamp,
                    m_completedTimestamp = kvp.Value.m_completedTimestamp,
                    m_lessonId = kvp.Value.m_lessonId
                };

                //Update existing or add new Lesson Activity Info
                if (assessmentCenterPayload.LessonInfo.m_lessonActivityInfo.ContainsKey(kvp.Key))
                {
                    LessonActivityInfoPayload payload = assessmentCenterPayload.LessonInfo.m_lessonActivityInfo[kvp.Key];
                    
                    // Existing entries are changed in place, so anything already holding this
                    // object sees the new timestamps.
                    payload.m_assignedTimestamp = newPayload.m_assignedTimestamp;
                    payload.m_completedTimestamp = newPayload.m_completedTimestamp;
                    payload.m_lessonId = newPayload.m_lessonId;
                }
                else
                {
                    assessmentCenterPayload.LessonInfo.m_lessonActivityInfo.Add(kvp.Key, newPayload);
                }
            }

            //LessonProgress
            foreach (var kvp in lessonPayload.m_lessonProgress)
            {
                //Update existing or add new Lesson Progress
                if (assessmentCenterPayload.LessonInfo.m_lessonProgress.ContainsKey(kvp.Key))
                {
                    assessmentCenterPayload.LessonInfo.m_lessonProgress[kvp.Key] = kvp.Value;
                }
                else
                {
                    assessmentCenterPayload.LessonInfo.m_lessonProgress.Add(kvp.Key, kvp.Value);
                }
            }
        }

        public static AssessmentCenterHighlightData ExtractCenterHighlightData(AssessmentCenterPayload assessmentCenterPayload)
        {
            AssessmentCenterHighlightData highlightData;
            // With no highlight data, an empty Recommended array stands in, so later reads of
            // Recommended meet an empty array instead of null.
            if (assessmentCenterPayload.HighlightData != null)
            {
                // This is the payload's own object, so the ScrollToAssessmentId set below is also
                // written into the payload.
                highlightData = assessmentCenterPayload.HighlightData;
            }
            else
            {
                CYDAVIKLog.Log(AssessmentLogCat.WebServices, "Null Highlight Data");
                highlightData = new AssessmentCenterHighlightData();
                highlightData.Recommended = new int[0];
            }

            // Reads the shared helper rather than the parameter, so a direct call that comes
            // before any extraction throws.
            highlightData.ScrollToAssessmentId = _assessmentData.Payload.ScrollToAssessment;

            return highlightData;
        }
    }

    #region AssessmentDataHelper class
    public class AssessmentDataHelper
    {
        public AssessmentCenterPayload Payload;
        public AssessmentCenterHighlightData AssessmentCenterHighlightData;
        public Dictionary<int, GroupData> GroupData = new Dictionary<int, GroupData>();
        public Dictionary<int, AssessmentData> AssessmentData = new Dictionary<int, AssessmentData>();
        /// <summary>
        /// Nothing in this class fills ActivityData; ExtractLessonData returns its result without
        /// caching it here.
        /// </summary>
        public Dictionary<int, AssessmentAssignmentLessonData> ActivityData = new Dictionary<int, AssessmentAssignmentLessonData>();
        public List<AssessmentCenterData> AssessmentCenterData = new List<AssessmentCenterData>();
    }
    #endregion
}

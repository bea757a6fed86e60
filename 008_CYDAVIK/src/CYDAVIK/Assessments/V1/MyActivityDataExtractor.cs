/*
 * Turns an AssessmentMyActivityHomePayload into a tree of groups and assessments for the activity
 * view. ExtractDataFromPayload puts a fresh MyActivityDataHelper into a static field and builds a
 * grade-level group for each master id. CreateGroupData then recurses depth first, creating each
 * group's assessments before its child groups. Each assessment gets its previous score and its
 * assigned activities, matched to the lessons that hold them. The static field is shared by all
 * callers and replaced on every extraction, so GetGroupInfoById and GetActivityInfoById read the
 * most recent payload and need one extraction first.
 */
using System.Collections.Generic;
using CYDAVIK.Assessments.V1.WebService.Payloads;
using System.Linq;

namespace CYDAVIK.Assessments.V1
{
    public static class MyActivityDataExtractor
    {
        /// <summary>
        /// Null until the first ExtractDataFromPayload call.
        /// </summary>
        private static MyActivityDataHelper _assessmentData;

        /// <summary>
        /// The flat list follows creation order: master 1 with assessment 10 and child group 2
        /// holding 20 gives [group 1, assessment 10, group 2, assessment 20].
        /// </summary>
        public static MyActivityDataHelper ExtractDataFromPayload(AssessmentMyActivityHomePayload payload)
        {
            _assessmentData = new MyActivityDataHelper();
            _assessmentData.Payload = payload;

            // Create the group data for the grade levels
            foreach (int id in _assessmentData.Payload.MasterIDs)
            {
                CreateGroupData(id, null, AssessmentCenterGroupType.GradeLevel);
            }

            return _assessmentData;
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an id not created by the last
        /// extraction.
        /// </summary>
        public static GroupData GetGroupInfoById(int groupId)
        {
            return _assessmentData.GroupData[groupId];
        }

        public static RecommendedLessonActivityInfo GetActivityInfoById(int activityId)
        {
            return _assessmentData.Payload.LessonInfo.GetActivityInfoById(activityId);
        }

        /// <summary>
        /// Builds one entry per lesson that contains an assigned activity, with LessonId set to
        /// that lesson's member lesson id. Activity ids are deduplicated first; an activity with no
        /// info is skipped, and one found in no lesson of the assessment's skills yields nothing.
        /// </summary>
        private static List<ActivityData> GetActivitiesForAssessment(int id)
        {
            var activityIds = _assessmentData.Payload.ActivityData.GetAssignedActivitiesById(id);
            var activityDataList = new List<ActivityData>();

            if (activityIds != null && activityIds.Count > 0)
            {
                activityIds = activityIds.Distinct().ToList();

                foreach (int activityId in activityIds)
                {
                    RecommendedLessonActivityInfo activity = _assessmentData.Payload.LessonInfo.GetActivityInfoById(activityId);
                    LessonActivityPlaysPayload activityPlays = _assessmentData.Payload.LessonInfo.GetActivityPlaysByIdWithAssessmentId(id, activityId);
                    var lessonActivities = _assessmentData.Payload.LessonInfo.m_lessonActivities;
                    if (activity == null)
                    {
                        continue;
                    }
                    

                    if (lessonActivities != null)
                    {
                        var assessmentSkills = _assessmentData.Payload.LessonInfo.GetAssessmentSkillsByIds(id);
                        List<int> lessonIdList = new List<int>();

                        // Skill ids are strings here, and int.Parse throws FormatException on a
                        // non-numeric one. Lesson ids are not deduplicated, so a lesson under two
                        // skills yields one entry per skill: skills 5 {11,12} and 6 {12}, with
                        // activity 300 in lesson 12, give two entries.
                        foreach (var skillId in assessmentSkills)
                        {
                            lessonIdList.AddRange(
                                _assessmentData.Payload.LessonInfo.GetLessonsBySkillId(int.Parse(skillId)));
                        }

                        foreach (var lessonId in lessonIdList)
                        {
                            // lessonActivities is keyed by the lesson id as a string.
                            if (lessonActivities.ContainsKey(lessonId.ToString()) && lessonActivities[lessonId.ToString()].Any(a => a == activityId))
                            {
                                var lessonMemberId = _assessmentData.Payload.LessonInfo
                                    .GetLessonActivityInfoById(lessonId).MemberLessonId;

                                // Completed only when a plays record exists with a count above 0;
                                // DateCompleted stays null when there is no record.
                                ActivityData activityData = new ActivityData()
                                {
                                    Icon = activity.m_icon,
                                    IconOrginal = activity.m_iconOriginal,
                                    Id = activityId,
                                    IsCompleted = activityPlays != null && activityPlays.m_plays != null && activityPlays.m_plays > 0,
                                    DateCompleted = activityPlays?.m_lastPlayedTimestamp,
                                    Name = activity.m_name,
                                    Type = activity.m_type,
                                    Url = activity.m_url,
                                    LessonId = lessonMemberId
                                };

                                activityDataList.Add(activityData);
                            }
                        }
                    }
                }
            }

            return activityDataList;
        }

        /// <summary>
        /// Skips ids with no info payload. A previous score is read only when a first instance
        /// exists and the assessment maps to exactly one skill.
        /// </summary>
        private static void CreateAssessmentData(int id, int groupId)
        {
            AssessmentInfoData info = _assessmentData.Payload.GetAssessmentInfoById(id);
            int[] reassessPositions = _assessmentData.Payload.ActivityData.GetReassessPositionsForAssessment(id);
            if (info == null)
            {
                return;
            }

            InstanceInfoPayload instanceInfo = _assessmentData.Payload.SkillInfo.GetFirstInstancesById(info.m_id);
            SkillResultInfoPayload skillResult = null;
            if (instanceInfo != null && _assessmentData.Payload.LessonInfo.m_assessmentSkills.ContainsKey(id.ToString()))
            {
                string[] assessmentSkills = _assessmentData.Payload.LessonInfo.m_assessmentSkills[id.ToString()];
                if (assessmentSkills.Length == 1)
                {
                    skillResult = instanceInfo.GetFirstSkilllResultsById(assessmentSkills[0]);
                }
            }

            // If the percentage carries a fraction, the int cast drops it, e.g. 87.9 becomes 87.
            MyActivityAssessmentData assessment = new MyActivityAssessmentData
            {
                Id = id,
                GroupId = groupId,
                Name = info.m_name,
                TimeEstimate = info.m_estimatedTime,
                AssessmentCenterDataType = AssessmentCenterDataType.Assessment,
                Description = info.m_longDescription,
                IconName = info.m_icon,
                ShortDescription = info.m_shortDescription,
                GuideType = info.m_guideType,
                InstanceId = info.m_instanceID,
                InstanceStatus = info.m_assessmentInstanceStatus,
                Introduction = info.m_introduction,
                KeyName = info.m_assessmentKeyName,
                Progress = info.m_progress,
                LastUpdate = info.m_lastUpdate,
                Scope = info.Scope,
                PreviousInstanceProficiencyLevel =
                    skillResult != null ? skillResult.m_proficiencyLevel : (int)ProficiencyLevel.SKIPPED,
                PreviousInstanceScore = skillResult != null ? (int)skillResult.m_percentage : 0,
                AssignedActivities = GetActivitiesForAssessment(id),
                ReassessPositions =  reassessPositions,
            };

            // Add throws ArgumentException if the same assessment id is reached twice, e.g. when
            // it is listed under two groups.
            _assessmentData.AssessmentData.Add(id, assessment);
            _assessmentData.AssessmentCenterData.Add(assessment);
        }

        /// <summary>
        /// Child groups default to the Skill type. A group with no info payload is skipped together
        /// with its whole subtree.
        /// </summary>
        private static void CreateGroupData(
            int id,
            int? parentId = null,
            AssessmentCenterGroupType groupType = AssessmentCenterGroupType.Skill)
        {
            int[] assessments = _assessmentData.Payload.GetGroupAssessmentsById(id);
            GroupInfoPayload data = _assessmentData.Payload.GetGroupInfoById(id);
            if (data == null)
            {
                return;
            }

            GroupData group = new GroupData
            {
                Id = id,
                ParentId = parentId,
                GroupType = groupType,
                Name = data.m_groupName,
                AssessmentCenterDataType = AssessmentCenterDataType.Group,
                Description = data.m_description,
                ShortDescription = data.m_teaser,
            };

            // Child group ids come from the info payload; child assessments come from a separate
            // lookup that may return null.
            group.ChildGroups.AddRange(data.m_children);
            if (assessments != null)
            {
                group.ChildAssessments.AddRange(assessments);
            }

            // Added before its children so that each group precedes its contents in the flat list;
            // a repeated group id makes Add throw.
            _assessmentData.GroupData.Add(id, group);
            _assessmentData.AssessmentCenterData.Add(group);

            // Create children
            foreach (int childAssessmentId in group.ChildAssessments)
            {
                CreateAssessmentData(childAssessmentId, id);
            }

            foreach (int childGroupId in group.ChildGroups)
            {
                CreateGroupData(childGroupId, id);
            }
        }
    }
}

/*
 * Flattens a web-service experience payload into one mutable model of the current assessment
 * screen, which the question panel controller receives by injection and reads for screen ID,
 * indexes, completion and highlight events, writing IsNoResponse back. LoadAssessmentData is the
 * single entry point, Initialize only forwards to it, and it can run again for each new screen.
 * Counters and group info are overwritten on every call. Assessment, instance, screen and
 * highlight fields are replaced only when their payload section is present, so otherwise the
 * previous screen's values remain. Question and answer lists are rebuilt from scratch each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Assessments.V1;
using CYDAVIK.Assessments.V1.WebService;
using CYDAVIK.Assessments.V1.WebService.Payloads;
using UnityEngine;

namespace CYDAVIK.AE.V1.Models
{
    public class AssessmentPayloadData
    {
        public bool IsNoAnswer { get; set; }
        /// <summary>
        /// Set by the question panel's no-response toggle handler; LoadAssessmentData never touches
        /// it.
        /// </summary>
        public bool IsNoResponse { get; set; }
        public bool IsCompleted { get; set; }

        /// <summary>
        /// Copied from the payload on every load; ScreenIndex and TotalScreens also feed the
        /// progress figures computed in the question panel controller.
        /// </summary>
        public int TotalScreens { get; set; }
        public int ScreenIndex { get; set; }
        public int TotalSkillScreens { get; set; }
        public int SkillScreenIndex { get; set; }
        public int SkillCount { get; set; }
        public int CurrentSkillIndex { get; set; }
        public int PreviousSkillId { get; set; }
        public int CurrentSkillId { get; set; }

        // Assessment
        public AssessmentStatus? Status { get; set; }

        public string AssessmentName { get; set; }

        public string AssessmentKeyName { get; set; }

        public string IntroTitle { get; set; }

        public string IntroText { get; set; }

        public float? Progress { get; set; }

        public int Id { get; set; }

        public int GroupId { get; set; }

        public string LastUpdate { get; set; }

        public int GroupPosition { get; set; }

        public int? InstanceId { get; set; }

        public int InstanceFormVariation { get; set; }

        public int ScreenId { get; set; }

        public string ScreenName { get; set; }

        public string ScreenPrefab { get; set; }

        public string ScreenAudio { get; set; }

        public int ScreenContinued { get; set; }

        public int ScreenShowNoResponse { get; set; }

        public int ScreenAudioPlays { get; set; }

        public string ScreenImagePrimary { get; set; }

        public string ScreenImageSecondary { get; set; }

        // Questions
        public List<AssessmentExperienceQuestion> Questions { get; set; }

        public int QuestionsNumber { get; set; }

        // Answers
        public List<AssessmentExperienceAnswer> Answers { get; set; }

        public int AnswersNumber { get; set; }

        public AssessmentExperienceGroupInfo AssessmentExperienceGroupInfo { get; set; }

        public AssessmentExperienceInfoPayload CurrentPayload { get; private set; }

        // Screen events
        public HighlightEvent HighlighteEvents;


        public void Initialize(AssessmentExperienceInfoPayload experiencePayload)
        {
            LoadAssessmentData(experiencePayload);
        }

        public void LoadAssessmentData(AssessmentExperienceInfoPayload experiencePayload)
        {
            // The raw payload stays reachable here for fields this model does not copy.
            CurrentPayload = experiencePayload;
            IsCompleted = experiencePayload.m_isCompleted;
            TotalScreens = experiencePayload.m_totalScreens;
            ScreenIndex = experiencePayload.m_screenIndex;
            SkillScreenIndex = experiencePayload.m_screenSkillIndex;
            TotalSkillScreens = experiencePayload.m_totalSkillScreens;
            AssessmentExperienceGroupInfo = experiencePayload.GroupInfo;

            // Assessment
            if (experiencePayload.m_assessmentInfo != null)
            {
                // Runs before the instance block below, so when both sections are present the
                // instance section's ID replaces the InstanceId set by SetAssessmentInfo.
                SetAssessmentInfo(experiencePayload.m_assessmentInfo);
            }

            // Instance ID
            if (experiencePayload.m_instanceInfo != null)
            {
                InstanceId = experiencePayload.m_instanceInfo.m_id;
                InstanceFormVariation = experiencePayload.m_instanceInfo.m_formVariation;
            }

            // Screen
            if (experiencePayload.m_screenInfo != null)
            {
                // Only a map with exactly one screen entry is used; with zero or several entries
                // the error is logged and every screen and skill field keeps its value from the
                // previous load.
                if (experiencePayload.m_screenInfo.Count == 1)
                {
                    ScreenInfoData screenInfo = experiencePayload.m_screenInfo.First().Value;
                    ScreenId = screenInfo.m_id;
                    ScreenName = screenInfo.m_name;
                    ScreenPrefab = screenInfo.m_templateName;
                    ScreenAudio = screenInfo.m_audioLocation;
                    ScreenContinued = screenInfo.m_screenContinued;
                    ScreenShowNoResponse = screenInfo.m_showNoResponse;
                    // On the first load PreviousSkillId is still 0, so both IDs become the new
                    // skill; later it takes the old CurrentSkillId before that is replaced.
                    // Example: loading skill 5 gives Previous 5, Current 5; loading skill 7 next
                    // gives Previous 5, Current 7.
                    PreviousSkillId = PreviousSkillId == 0 ? screenInfo.m_skillID : CurrentSkillId;
                    CurrentSkillId = screenInfo.m_skillID;
                    // Zero-based position of the current skill in the assessment's skill ID array,
                    // or -1 when the ID is absent; skills {3, 5, 7} with skill 5 give 1.
                    CurrentSkillIndex = Array.IndexOf(experiencePayload.m_assessmentSkillsInfo, CurrentSkillId);
                    SkillCount = experiencePayload.m_assessmentSkillsInfo.Length;
                    ScreenAudioPlays = screenInfo.m_screenAudioPlays;

                    ScreenImagePrimary = screenInfo.ScreenImagePrimary;
                    ScreenImageSecondary = screenInfo.ScreenImageSecondary;
                }
                else
                {
                    Debug.LogError("This probably shouldn't happen... but who knows");
                }
            }

            // Question
            Questions = new List<AssessmentExperienceQuestion>();
            // List and count are reset on every load, so a payload without questions leaves an
            // empty list and a count of 0.
            QuestionsNumber = 0;
            if (experiencePayload.m_questionsInfo != null && experiencePayload.m_questionsInfo.Keys.Count > 0)
            {
                // Questions are added in the dictionary's enumeration order; Position is copied
                // but nothing here sorts by it.
                foreach (KeyValuePair<string, QuestionInfoData> entry in experiencePayload.m_questionsInfo)
                {
                    QuestionInfoData questionInfo = entry.Value;
                    var question = new AssessmentExperienceQuestion
                    {
                        Id = questionInfo.m_questionID,
                        ScreenId = questionInfo.m_screenID,
                        Name = questionInfo.m_shortName,
                        Prefab = questionInfo.m_templateName,
                        Image = questionInfo.m_image,
                        Text = questionInfo.m_text,
                        AnswerIDs = questionInfo.m_answerIDs,
                        Position = questionInfo.m_position,
                        Validation = questionInfo.m_validation
                    };
                    Questions.Add(question);
                }

                QuestionsNumber = Questions.Count;
            }

            // Answer
            Answers = new List<AssessmentExperienceAnswer>();
            AnswersNumber = 0;
            // An empty but non-null answer map is simply iterated, giving the same empty list and
            // count 0.
            if (experiencePayload.m_answersInfo != null)
            {
                foreach (KeyValuePair<string, AnswerInfoData> entry in experiencePayload.m_answersInfo)
                {
                    AnswerInfoData answerInfo = entry.Value;
                    var answer = new AssessmentExperienceAnswer
                    {
                        Id = answerInfo.m_answerID,
                        QuestionId = answerInfo.m_questionID,
                        Name = answerInfo.m_shortName,
                        Text = answerInfo.m_text,
                        Value = answerInfo.m_value,
                        Image = answerInfo.m_image,
                        Position = answerInfo.m_position,
                        Type = (int?) answerInfo.m_type ?? 0
                    };
                    Answers.Add(answer);
                }

                AnswersNumber = Answers.Count;
            }

            
            // Screen events
            if (experiencePayload.m_ScreenEvents != null && experiencePayload.m_ScreenEventsData != null)
                HighlighteEvents = new HighlightEvent(experiencePayload.m_ScreenEvents, experiencePayload.m_ScreenEventsData);
        }

        /// <summary>
        /// Copies the assessment-level fields. IntroTitle comes from the description field and
        /// IntroText from the introduction field. Because it is public, it can refresh these fields
        /// without a full payload load.
        /// </summary>
        public void SetAssessmentInfo(AssessmentInfoData assessmentData)
        {
            Status = assessmentData.m_assessmentStatus;
            AssessmentName = assessmentData.m_name;
            IntroTitle = assessmentData.m_description;
            IntroText = assessmentData.m_introduction;
            Progress = assessmentData.m_progress;
            Id = assessmentData.m_id;
            GroupId = assessmentData.m_groupID;
            LastUpdate = assessmentData.m_lastUpdate;
            GroupPosition = assessmentData.m_groupPosition;
            InstanceId = assessmentData.m_instanceID;
        }
    }
}

/*
 * Converts an assessment-assignment payload into a three-level tree of skills, each holding
 * lessons, each holding activities. The static convertFromPayloads walks the payload's skills,
 * lessons and activities in order and copies each level into a new AssignSkillAssessmentInfo,
 * AssignLessonInfo or AssignActivityInfo, so the result keeps the payload's ordering. A lesson's
 * state is worked out from its assigned, progress and complete flags.
 */
using System.Collections.Generic;
using CYDAVIK.Assessments.V1;
using ActivityData = CYDAVIK.Assessments.V1.ActivityData;

public class AssignLessonsResult
{

    public AssignLessonsResult()
    {
    }

  private List<AssignSkillAssessmentInfo> m_skillAssessmenList = new List<AssignSkillAssessmentInfo>();

    public List<AssignSkillAssessmentInfo> skillAssessmenList
    {
        get { return m_skillAssessmenList; }
        set { m_skillAssessmenList = value; }
    }

    public static AssignLessonsResult convertFromPayloads(CYDAVIK.Assessments.V1.AssessmentAssignmentLessonData items)
    {
        var assignLessonResult = new AssignLessonsResult();

        foreach (var skill in items.ActivityData)
        {
            
            // One entry per payload skill, carrying its id and name; its lesson list starts empty
            // and is filled by the loop below.
            var skillAssessment = new AssignSkillAssessmentInfo
            {
                skillId = skill.SkillId,
                m_label = skill.SkillName,
            };

            foreach (var lessonData in skill.LessonData)
            {
                AssignLessonInfo assignLesson = new AssignLessonInfo();
                assignLesson.m_id = lessonData.LessonId;
                assignLesson.m_label = lessonData.Name;
                assignLesson.m_progress = lessonData.Progress;
                // The checks run in order and a later match overwrites an earlier one, so
                // completion wins: IsAssigned true, Progress 0.5 and IsComplete true gives
                // IN_PROGRESS, then COMPLETED. A lesson that is neither assigned nor complete
                // keeps whatever state AssignLessonInfo starts with.
                if (lessonData.IsAssigned && lessonData.Progress <= 0.0f)
                {
                    assignLesson.m_lessonState = AssignLessonInfo.LessonState.NOT_STARTED;
                }
                if (lessonData.IsAssigned && lessonData.Progress > 0.0f)
                {
                    assignLesson.m_lessonState = AssignLessonInfo.LessonState.IN_PROGRESS;
                }
                if (lessonData.IsComplete)
                {
                    assignLesson.m_lessonState = AssignLessonInfo.LessonState.COMPLETED;
                }
                foreach (ActivityData activityData in lessonData.ActivityData)
                {
                    AssignActivityInfo assignActivityInfo = new AssignActivityInfo();
                    assignActivityInfo.m_activityName = activityData.Name;
                    assignActivityInfo.m_iconPath = activityData.Icon;

                    // Completion flag and date are copied only for completed activities; others
                    // keep the defaults of AssignActivityInfo.
                    if (activityData.IsCompleted)
                    {
                        assignActivityInfo.m_isCompleted = activityData.IsCompleted;
                        assignActivityInfo.m_completedDate = activityData.DateCompleted;
                    }
                    assignLesson.assignActivityList.Add(assignActivityInfo);
                }

                skillAssessment.assignLessonList.Add(assignLesson);
            }
            assignLessonResult.m_skillAssessmenList.Add(skillAssessment);
        }
        return assignLessonResult;
    }
}

/// <summary>
/// One skill in the converted tree: its id, display label and the lessons converted under it.
/// </summary>
public class AssignSkillAssessmentInfo
{
    public int skillId;
    public string m_label;

    private List<AssignLessonInfo> m_assignLessonList = new List<AssignLessonInfo>();

    public List<AssignLessonInfo> assignLessonList
    {
        get { return m_assignLessonList; }
        set { m_assignLessonList = value; }
    }
}

/*
 * Holds assessment center data. It loads the data, shows load progress through a loading stack and
 * a loaded-once flag, and looks up groups, assessments, forms, lessons and raw payloads by id.
 */
using CYDAVIK.Assessments.V1.WebService.Payloads;
using System;
using System.Collections.Generic;

namespace CYDAVIK.Assessments.V1
{
  public interface IAssessmentDataService
  {
    ILoadingStack Loading { get; }
    List<AssessmentCenterData> AssessmentCenterData { get; }
    bool HasLoadedOnce { get; }

    void ResetAssessment(int id);
    void LoadAssessmentCenterData();
    /// <summary>
    /// This overload takes explicit lesson ids and returns no result, while the next overload
    /// reports success through a bool callback.
    /// </summary>
    void AssignLessons(int assessmentId, int[] lessonIds);
    void AssignLessons(int assessmentId, Action<bool> callback);
    void GetAssessmentLessons(int id, Action<AssessmentAssignmentLessonData> callback);
    int[] GetForms(int id);
        GroupData GetGroupDataById(int id);
    AssessmentData GetAssessmentDataById(int id);
    AssessmentInfoData GetRawAssessmentInfoPayload(int id);
    AssessmentSkillResultInfoPayload GetRawSkillResultInfoPayload();
    AssessmentCenterHighlightData GetHighlightData();
  }
}

/*
 * Loads My Activity data with a completion Action, and gives access to its helper and to the raw
 * skill result payload.
 */
using System;
using CYDAVIK.Assessments.V1.WebService.Payloads;

namespace CYDAVIK.Assessments.V1
{
  public interface IMyActivityDataService
  {
    MyActivityDataHelper MyActivityDataHelper { get; }

    void LoadMyActivityData(Action callback);
    AssessmentSkillResultInfoPayload GetRawSkillResultInfoPayload();
  }
}

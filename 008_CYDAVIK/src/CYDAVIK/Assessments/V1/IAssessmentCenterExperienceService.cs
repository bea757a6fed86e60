/*
 * Confirms or restarts an assessment by id, and holds a settable nullable form; implementers must
 * also provide Dispose.
 */
using System;
using UnityEngine;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Assessments.V1.WebService.Payloads;

namespace CYDAVIK.Assessments.V1
{
  public interface IAssessmentCenterExperienceService : IDisposable
  {
    int? AssessmentForm { get; set; }

    void ConfirmAssessment(int id);

    void RestartAssessment(int id);

  }
}

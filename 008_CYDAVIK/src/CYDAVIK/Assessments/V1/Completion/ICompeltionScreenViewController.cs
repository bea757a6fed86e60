/*
 * Declares a completion screen controller that exposes its GameObject and Transform and is
 * initialized with an assessment id, a nullable instance id and an int callback.
 */
using System;
using CYDAVIK.AssessmentCenter.V1.WebService.Payloads;
using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine;

namespace CYDAVIK.Assessments.V1.Completion
{
  public interface ICompeltionScreenViewController : IViewController
  {
      GameObject GameObject { get; }
      Transform Transform { get; }
      void Init(int assessmentId, int? instanceId, Action<int> callback);
  }
}

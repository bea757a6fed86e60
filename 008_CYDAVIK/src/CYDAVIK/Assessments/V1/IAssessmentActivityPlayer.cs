/*
 * Starts an activity by cid and hands back its payload through the callback; ends it with a ticket
 * machine parent transform.
 */
using CYDAVIK.Assessments.V1.WebService.Payloads;
using UnityEngine;
using System;

namespace CYDAVIK.Assessments.V1
{
  public interface IAssessmentActivityPlayer
  {
    void StartActivity(int cid, System.Action<AssessmentActivityPayload> callback);
    void EndActivity(Transform ticketMachineParent);
  }
}

/*
 * Manages assessment modals. It tracks which modals are active, each with a priority, and shows
 * warning, subscription, lesson assignment, automation and result popups.
 */
using System;
using CYDAVIK.Assessments.V1.WebService.Payloads;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.Assessments.V1
{
  public interface IAssessmentModalService
  {
    void RemoveActiveModal(GameObject gameObject);
    void AddActiveModal(GameObject gameObject, int priority);

    void ShowWarningPopups(AssessmentCenterWarningModalInfo[] warnings);
    void ShowWarningPopup(AssessmentCenterWarningModalInfo warning);
    /// <summary>
    /// The caller supplies the action to run on close, whereas ShowWarningPopup takes only the
    /// warning info.
    /// </summary>
    void ShowModalCustomAction(AssessmentCenterWarningModalInfo modalInfo, Action actionOnClose);

    void ShowNoAbcMouseSubscriptionWarning();
    void ShowAssignLessonsModal(string id);
    /// <summary>
    /// The payload is optional and defaults to null.
    /// </summary>
    void ShowLessonsConfirmedModal(CYDAVIKWebServicesResponse<Payload> payload = null);
    void ShowAutomationPopup();
    void ShowResultWindow(string id, bool myActivities = false);
  }
}

/*
 * Declares the assessment center popups: notification, tour, confirm and reset by id, plus an info
 * modal built from assessment data or from a group name and description.
 */
using UnityEngine;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Assessments.V1.WebService.Payloads;

namespace CYDAVIK.Assessments.V1
{
  public interface IAssessmentCenterModalService
  {
    void ShowNotificationPopUpView();

    void ShowTourPopup();

    void ShowAssessmentInfoModal(AssessmentInfoData assessmentData);

    void ShowAssessmentInfoModal(string groupName, string description);

    void ShowConfirmAssessmentPopup(int id);

      void ShowResetAssessmentModal(int id);
  }
}

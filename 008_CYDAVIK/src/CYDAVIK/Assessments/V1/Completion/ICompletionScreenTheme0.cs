/*
 * Declares a view that builds its completion screen from an id, an int callback and the completion
 * info response.
 */
using CYDAVIK.UIServices.V1.Interfaces;
using CYDAVIK.WebServices.V1;
using System;

namespace CYDAVIK.Assessments.V1.Completion
{

  public interface ICompletionScreenTheme0 : IView
  {
    void BuildScreen(int id, Action<int> callback, CYDAVIKWebServicesResponse<AssessmentCompleteScreenInfoPayload> payload);
  }
}

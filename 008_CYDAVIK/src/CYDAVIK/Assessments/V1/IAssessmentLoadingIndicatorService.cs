/*
 * Registers and removes loading processes with the assessment loading indicator.
 */
using UnityEngine;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Assessments.V1
{
  public interface IAssessmentLoadingIndicatorService
  {
    void AddLoadingProcess(ILoadingProcess loadingProcess);

    void RemoveLoadingProcess(ILoadingProcess loadingProcess);
  }
}

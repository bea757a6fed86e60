/*
 * Defines the My Activity filter and sort choices and a controller contract. The controller is
 * initialized with a destination and an optional assessment id, and exposes its transform,
 * GameObject and a settable expanded group id.
 */
using CYDAVIK.Assessments.V1.Commands;
using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine;

namespace CYDAVIK.Assessments.V1.MyActivity
{
  public enum AssessmentFilteringType
  {
    Literacy,
    Math,
    All
  }

  public enum AssessmentSortingType
  {
    MostRecent,
    LowHigh,
    HighLow
  }

  public interface IMyActivityViewController : IViewController
  {
    Transform Transform { get; }

    GameObject GameObject { get; }

    int? AssessmentId { get; }

    int? ExpandedGroupId { get; set; }

    void Init(AssessmentNavigationDestination destination, int? assessmentId = null);
  }
}

using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.Assessments.V1.MyActivity
{
  /// <summary>
  /// The My Activity main view, loaded from the "MyActivityMain" prefab.
  /// </summary>
  public interface IMyActivityView : IView
  {
  }
}

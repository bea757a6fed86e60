namespace CYDAVIK.Assessments.V1
{
  /// <summary>
  /// Marker for something the loading indicator waits on; each instance is one entry in the
  /// loading lists.
  /// </summary>
  public interface ILoadingProcess
  {
  }
}

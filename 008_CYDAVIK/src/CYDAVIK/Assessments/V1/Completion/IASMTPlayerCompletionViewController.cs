namespace CYDAVIK.Assessments.V1.Completion
{
  /// <summary>
  /// Completion screen controller of the assessment player theme.
  /// </summary>
  public interface IASMTPlayerCompletionViewController : ICompeltionScreenViewController
  {
  }
}

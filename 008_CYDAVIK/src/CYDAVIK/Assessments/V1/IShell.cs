/*
 * Hides or shows the shell, and runs the back-button action.
 */
namespace CYDAVIK.Assessments.V1
{
  public interface IShell
  {
    void HideShell();
    void ShowShell();
    void BackButton();
  }
}

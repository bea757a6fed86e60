/*
 * A sequence that can be started bare, with an Action or with another sequence.
 */
namespace CYDAVIK.Assessments.V1
{
  public interface IActionSequence
  {
    void Start(System.Action callback);
    void Start(IActionSequence callback);
    void Start();
    event System.Action OnComplete;
  }
}

/*
 * Add returns the sequence so calls can be chained; one overload takes a plain Action, the other
 * an Action that receives an Action.
 */
namespace CYDAVIK.Assessments.V1
{
  public interface ISequentialActionSequence : IActionSequence
  {
    ISequentialActionSequence Add(System.Action action);
    ISequentialActionSequence Add(System.Action<System.Action> actionWithCallback);
  }
}

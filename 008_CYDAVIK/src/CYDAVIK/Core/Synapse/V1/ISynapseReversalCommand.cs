/*
 * Declares a command that can reverse itself.
 */
namespace CYDAVIK.Core.Synapse.V1
{
  public interface ISynapseReversalCommand
  {
    void ReverseThisCommand();
  }
}

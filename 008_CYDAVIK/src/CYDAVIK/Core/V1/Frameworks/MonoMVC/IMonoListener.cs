/*
 * A listener for one output command type whose handler returns a float.
 */
namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
  public interface IMonoListener<OutputCommandType> : IListener
        where OutputCommandType : OutputCommand
  {
    float HandleOC(OutputCommandType command);
  }
}

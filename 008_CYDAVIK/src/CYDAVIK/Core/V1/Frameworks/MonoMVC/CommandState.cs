/*
 * Command execution states; NOT_EXECUTED_YET is 0, so it is the default value.
 */
namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
  public enum CommandState
  {
    NOT_EXECUTED_YET,
    EXECUTED,
    UNEXECUTED,
    RELEASED
  }
}

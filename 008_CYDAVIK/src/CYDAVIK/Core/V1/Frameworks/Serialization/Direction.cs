/*
 * Four directions; down is 0, so it is the default value.
 */
namespace CYDAVIK.Core.V1.Frameworks.Serialization
{
  public enum Direction {
    down,
    up,
    left,
    right,
	}
}

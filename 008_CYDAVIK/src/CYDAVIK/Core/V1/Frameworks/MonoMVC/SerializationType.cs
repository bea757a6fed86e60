/*
 * Serialization formats; XML is 0, so an unset field reads XML.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
  public enum SerializationType {
    XML,
    JSON
	}
}

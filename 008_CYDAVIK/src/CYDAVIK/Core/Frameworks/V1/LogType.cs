/*
 * Combinable log flags; All equals ~65536, which sets every bit except bit 16.
 */
using System;

namespace CYDAVIK.Core.Frameworks.V1
{
  [Flags]
  public enum LogType
  {
    None = 0,
    Error = 1 << 0,
    Info = 1 << 1,
    Warning = 1 << 2,
    Exception = 1 << 3,
    All = ~(1 << 16)
  }
}

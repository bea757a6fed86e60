/*
 * Reports whether a command should clear, and which Type it clears.
 */
using System;

namespace CYDAVIK.Core.Synapse.V1
{
  public interface IClearingCommand
  {
    bool ShouldClear { get; }
    Type ClearType { get; }
  }
}

/*
 * A module that attaches and detaches and supplies a rotation key, a local remapping dictionary
 * and a local blacklist.
 */
using System.Collections.Generic;
using CYDAVIK.Core.Rotations.V1.Payloads;

namespace CYDAVIK.Core.Rotations.V1.Interfaces
{
  public interface IRotationModule
  {
    void Attach();
    void Detach();
    RotationKeyData GetRotationKey();

    Dictionary<string, string> GetLocalRemapping();

    List<string> GetLocalBlacklist();
  }
}

/*
 * Base MonoBehaviour for rotation modules: Start adds the module to RotationHandler and OnDestroy
 * removes it. Subclasses that override either method must call base, or registration is lost. The
 * default key, remapping and blacklist are null, so a module contributes only what it overrides.
 */
using CYDAVIK.Core.Rotations.V1.Core;
using CYDAVIK.Core.Rotations.V1.Interfaces;
using CYDAVIK.Core.Rotations.V1.Payloads;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.Rotations.V1.Modules
{
    public class RotationModuleBehavior : MonoBehaviour, IRotationModule
    {

        public virtual void Start()
        {
            Attach();
        }

        public virtual void OnDestroy()
        {
            Detach();
        }

        public void Attach()
        {
            RotationHandler.instance.AddModule(this);
        }

        public void Detach()
        {
            RotationHandler.instance.RemoveModule(this);
        }
        
        public virtual RotationKeyData GetRotationKey()
        {
            return null;
        }

        public virtual Dictionary<string, string> GetLocalRemapping()
        {
            return null;
        }

        public virtual List<string> GetLocalBlacklist()
        {
            return null;
        }
    }
}

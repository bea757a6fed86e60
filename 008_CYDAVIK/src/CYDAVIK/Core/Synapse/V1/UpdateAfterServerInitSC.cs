/*
 * A command carrying one success flag; SplashPageController acts on it only when the flag is true.
 */
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;

namespace CYDAVIK.Core.Synapse.V1
{
    public class UpdateAfterServerInitSC : SynapseCommand
    {
        public bool success;

        public UpdateAfterServerInitSC(bool success)
        {
            this.success = success;
        }
    }
}

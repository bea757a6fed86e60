/*
 * A command whose only payload is a success flag, set once by the constructor.
 */
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;

namespace CYDAVIK.Core.Synapse.V1
{
    public class UpdateAfterLoginWasFinishedSC : SynapseCommand
    {
        public bool success;

        public UpdateAfterLoginWasFinishedSC(bool success)
        {
            this.success = success;
        }

    }
}

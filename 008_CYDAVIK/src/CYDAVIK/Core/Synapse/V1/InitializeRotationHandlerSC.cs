/*
 * Declares an empty command type whose only content comes from SynapseCommand.
 */
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;

namespace CYDAVIK.Core.Synapse.V1
{
    public class InitializeRotationHandlerSC : SynapseCommand
    {
    }
}

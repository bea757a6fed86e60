/*
 * Message type with no fields, so only its type carries meaning to listeners.
 */
using UnityEngine;

using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Core.Synapse.V1
{
    public class EndSessionSC : SynapseCommand
    {

    }
}

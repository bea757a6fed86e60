/*
 * Command with no data; its type alone is the message sent.
 */
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Core.V1.Scenes
{
    public class LoadBlankAndHideWebviewSC : SynapseCommand
    {
    }
}

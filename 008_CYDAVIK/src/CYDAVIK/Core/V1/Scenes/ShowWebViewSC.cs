/*
 * A Synapse command with no data; sending it is the whole message.
 */
using CYDAVIK.Core.Synapse.V1;


namespace CYDAVIK.Core.V1.Scenes
{
    public class ShowWebViewSC : SynapseCommand
    {
        public ShowWebViewSC()
        {

        }
    }
}

/*
 * Synapse command carrying the intro page number just shown, set from the constructor argument.
 */
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.ParentDashboard.V1
{
    public class IntroPageChangedSC : SynapseCommand
    {
        public int pageNumber;

        public IntroPageChangedSC(int command)
        {
            pageNumber = command;
        }
    }
}

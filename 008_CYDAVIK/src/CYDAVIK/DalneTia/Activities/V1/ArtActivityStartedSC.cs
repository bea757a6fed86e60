using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.DalneTia.Activities.V1
{
    /// <summary>
    /// An art activity's view has played all its start commands; the activity is running.
    /// </summary>
    public class ArtActivityStartedSC : SynapseCommand
    {
    }
}

using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.DalneTia.Activities.V1
{
    /// <summary>
    /// An art activity's scene is set up and its view starts playing its first commands.
    /// </summary>
    public class ArtActivityStartingSC : SynapseCommand
    {
    }
}

using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Core.Rotations.V1
{
    /// <summary>
    /// The rotation handler has applied new rotations (scene mappings and checks).
    /// </summary>
    public class RotationsUpdatedSC : SynapseCommand
    {
    }
}

namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// The current user's data changed (new data from the server or points added).
    /// </summary>
    public class UserDataUpdatedSC : SynapseCommand
    {
    }
}

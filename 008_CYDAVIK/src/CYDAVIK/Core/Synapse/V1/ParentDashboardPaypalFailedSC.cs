namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// The PayPal page reported a failed payment.
    /// </summary>
    public class ParentDashboardPaypalFailedSC : SynapseCommand
    {
    }
}

namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// The PayPal page reported a successful payment.
    /// </summary>
    public class ParentDashboardPaypalSuccessSC : SynapseCommand
    {
    }
}

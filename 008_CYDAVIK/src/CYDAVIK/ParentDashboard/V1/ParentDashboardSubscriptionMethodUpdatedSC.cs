using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.ParentDashboard.V1
{
    /// <summary>
    /// The parent's payment method was changed; the billing pages refresh.
    /// </summary>
    public class ParentDashboardSubscriptionMethodUpdatedSC : SynapseCommand
    {
    }
}

/*
 * Broadcast command sent when the idle time limit is reached.
 */
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.ParentDashboard.V1
{
	public class ParentDashboardPasswordTimerExpiredSC : SynapseCommand
	{
        
	}
}

/*
 * Broadcast command sent when the password page hides.
 */
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.ParentDashboard.V1
{
	public class ParentDashboardPasswordPopupHiddenSC : SynapseCommand
	{
		
	}
}

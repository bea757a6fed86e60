/*
 * Command that carries the activity type for an activity popup request.
 */
using CYDAVIK.Core.Synapse.V1;

public class LoadActivityPopupSC : SynapseCommand {
	
	public string m_activityType;

	public LoadActivityPopupSC(string activityType) {
		m_activityType = activityType;
	}
}

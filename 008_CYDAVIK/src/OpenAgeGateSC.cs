/*
 * Synapse command holding an Action callback given at construction.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1;

public class OpenAgeGateSC : SynapseCommand
{
	public System.Action m_callBack;

	public OpenAgeGateSC(System.Action inCallBack) 
	{
		m_callBack = inCallBack;
	}
}

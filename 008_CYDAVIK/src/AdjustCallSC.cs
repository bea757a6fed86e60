/*
 * Synapse command that carries one raw JSON string given at construction.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1;

public class AdjustCallSC : SynapseCommand
{
	public string m_jsonString;

	public AdjustCallSC(string inJsonString)
	{
		m_jsonString = inJsonString;
	}
}

/*
 * Message that carries a single server string in m_server.
 */
using UnityEngine;

using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Core.Synapse.V1
{
	public class ChangeServerSC : SynapseCommand
	{
		public string m_server;

		public ChangeServerSC(string server)
		{
			m_server = server;
		}
	}
}

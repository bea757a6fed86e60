/*
 * Message carrying a connection state, sent whenever the tracked connectivity flips.
 */
using CYDAVIK.Core.Synapse.V1;
namespace CYDAVIK.Core.ConnectivityManager
{
	public class ConnectionChangeStatusSC: SynapseCommand
	{
		public ConnectionChangeStatusSC ()
		{
		}

      public bool HasConnection
      {
         get;
         set;
      }
	}
}

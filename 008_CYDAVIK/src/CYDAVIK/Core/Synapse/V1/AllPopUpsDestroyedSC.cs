using UnityEngine;

namespace CYDAVIK.Core.Synapse.V1
{
	/// <summary>
	/// All pop ups destroyed synapse command.
	/// 
	/// This command is part of the ABCAppStateController class.
	/// It should be executed whenever the last popup has been destroyed.
	/// 
	/// This means there are currently no popups open.
	/// </summary>
	public class AllPopupsDestroyedSC : SynapseCommand 
	{
        /// <summary>
        /// A signal with no data. Only its type carries meaning.
        /// </summary>
        public AllPopupsDestroyedSC() 
		{
		}
	}
}

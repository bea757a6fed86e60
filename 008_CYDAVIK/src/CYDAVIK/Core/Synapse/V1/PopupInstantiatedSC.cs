using UnityEngine;

namespace CYDAVIK.Core.Synapse.V1
{
	/// <summary>
	/// 
	/// Popup instantiated synapse command.
	///	
	/// This command is part of the ABCAppStateController class.
	/// It notifies the PopupController of any newly instantiated popups.
	/// 
	/// This is the only way to alert the PopupController of new popups.
	/// </summary>
    public class PopupInstantiatedSC : SynapseCommand 
	{
        /// <summary>
        /// A signal with no data. Only its type carries meaning.
        /// </summary>
        public PopupInstantiatedSC() 
		{
		}
	}
}

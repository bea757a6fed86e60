using UnityEngine;

namespace CYDAVIK.Core.Synapse.V1
{
	/// <summary>
	/// Window registered open synapse command.
	/// 
	/// This command is part of the Window class.
	/// It should be executed on the Awake method of any other MonoBehaviours inheriting window.
	/// To notify the WindowsManager of any open Windows with appropriate level of windows and ability to link with ref Window
	/// 
	/// To register to this event the WindowsManager watches for the window.Registered.
	/// </summary>
	public class WindowRegisteredOpenSC : SynapseCommand 
	{	
		///<summary>
		///Get the window referrance
		///</summary>
		public readonly Window window;

		/// <summary>
		/// Initializes a new instance of the <see cref="CYDAVIK.Core.Synapse.V1.WindowRegisteredOpenSC"/> class.
		/// </summary>
		/// <param name="window">Window.</param>
	    public WindowRegisteredOpenSC(Window window) 
		{
			// The window being registered, passed as its reference.
			this.window = window;
		}
	}
}

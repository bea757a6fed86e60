/*
 * Broadcast by the session manager after it accepts a validation reply, carrying the user data it
 * initialized.
 */
using UnityEngine;

using CYDAVIK.Core.Synapse.V1;

using CYDAVIK.DalneTia.Models.UserDataPayload;

namespace CYDAVIK.Core.Synapse.V1
{
	public class ValidatedSessionSC : SynapseCommand
	{
		public UserDataModel userDataPayload;

		public ValidatedSessionSC(UserDataModel payload)
		{
			userDataPayload = payload;
		}
	}
}

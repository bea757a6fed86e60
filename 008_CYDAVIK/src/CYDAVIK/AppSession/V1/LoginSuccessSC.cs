/*
 * Broadcast after a successful login is stored, carrying the server's user data model as a
 * read-only property.
 */
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.Core.Synapse.V1;
namespace CYDAVIK.AppSession.V1
{
	public class LoginSuccessSC : SynapseCommand
	{
		public UserDataModel LoginResponse { get; private set; }

		public LoginSuccessSC(UserDataModel loginResponse)
		{
			LoginResponse = loginResponse;
		}
	}
}

/*
 * Holds a session validation reply as Newtonsoft.Json reads it: the success flag, the user data
 * under "payload", and the inherited token.
 */
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.WebServices.V1;

using Newtonsoft.Json;

namespace CYDAVIK.AppSession.V1
{
	/// <summary>
	/// Response when validating CYDAVIK Session
	/// </summary>
	public class SessionValidationResponse : WebServicesResponse
	{
		[JsonProperty("success")]
		public bool success;	
		
		[JsonProperty("payload")]
        public UserDataModel userDataPayload;
	}
}

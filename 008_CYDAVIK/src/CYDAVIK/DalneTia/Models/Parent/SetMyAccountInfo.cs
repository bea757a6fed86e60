/*
 * Success payload with no data; GetErrorObject wraps m_error in SetMyAccountInfoError for failure
 * handling.
 */
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.DalneTia.Models.Parent
{
	public class SetMyAccountInfo : Payload
	{
		public override string ToString()
		{
			return string.Format("[SetMyAccountInfo] No payload information available.");
		}

		public override IEndpointError GetErrorObject()
		{
			return new SetMyAccountInfoError(m_error);
		}
	}
}

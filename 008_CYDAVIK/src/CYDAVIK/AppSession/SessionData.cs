/*
 * Holds the live session's login model and its latest resource enumeration result together.
 */
using UnityEngine;

using CYDAVIK.ResourceEnumerate;
using CYDAVIK.DalneTia.Models.UserDataPayload;
namespace CYDAVIK.AppSession
{
	public class SessionData
	{
		public UserDataModel loginData;
		public ResourceEnumerateDataPayload resourceData;
	}
}

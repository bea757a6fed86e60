/*
 * Maps the girls clothing store config answer to the store interface through one JSON-keyed field.
 */
using System;
using CYDAVIK.Store.Interface;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using Store.Payloads;

namespace CYDAVIK.Shopping.V1.Payloads
{
	/// <summary>
	/// payload for girls clothing store config
	/// </summary>
	[Serializable]
    public class GirlsClothingStoreConfigPayload : Payload, IStoreConfigPayload
	{
		/// <summary>
		/// If the key is missing, this field stays null, and PlatformStorePayload returns null.
		/// </summary>
		[JsonProperty("STORE_GIRLS_CLOTHING")]
		public PlatformStorePayload m_platformStorePayload;

		public IPlatformStorePayload PlatformStorePayload()
		{
			return m_platformStorePayload;
		}
	}
}

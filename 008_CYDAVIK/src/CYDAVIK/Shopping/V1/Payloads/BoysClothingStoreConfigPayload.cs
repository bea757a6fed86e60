/*
 * Deserializes the boy store's configuration, taking the platform store data from the JSON
 * property named STORE_BOYS_CLOTHING and returning it through the interface method.
 */
using System;
using CYDAVIK.Shopping.V1.Payloads.Interface;
using CYDAVIK.Store.Interface;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using Store.Payloads;

namespace CYDAVIK.Shopping.V1.Payloads
{
	/// <summary>
	/// payload for boys clothing store config
	/// </summary>
	[Serializable]
    public class BoysClothingStoreConfigPayload : Payload, IBoysClothingStoreConfigPayload
	{
		[JsonProperty("STORE_BOYS_CLOTHING")]
		public PlatformStorePayload m_platformStorePayload;

		public IPlatformStorePayload PlatformStorePayload()
		{
			return m_platformStorePayload;
		}
	}
}

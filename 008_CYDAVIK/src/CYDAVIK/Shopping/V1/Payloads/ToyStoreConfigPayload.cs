/*
 * Deserialized store configuration. Newtonsoft reads the STORE_TOYS JSON field into
 * m_platformStorePayload, and PlatformStorePayload() returns that object through its interface.
 */
using System;
using CYDAVIK.Shopping.V1.Payloads.Interface;
using CYDAVIK.Store.Interface;
using Newtonsoft.Json;
using Store.Payloads;

namespace CYDAVIK.Shopping.V1.Payloads
{
	[Serializable]
	public class ToyStoreConfigPayload : CYDAVIK.WebServices.V1.Payload, IToyStoreConfigPayload
	{
		[JsonProperty("STORE_TOYS")]
        public PlatformStorePayload m_platformStorePayload;

		
		public IPlatformStorePayload PlatformStorePayload() { return m_platformStorePayload; }
	}
}

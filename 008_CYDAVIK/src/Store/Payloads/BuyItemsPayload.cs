/*
 * Buy response type that declares no members of its own, relying on Payload.
 */
using System;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Store.Payloads.Interface;

namespace Store.Payloads
{
	[System.Serializable]
	public class BuyItemsPayload : Payload, IBuyItemsPayload
	{
	}
}

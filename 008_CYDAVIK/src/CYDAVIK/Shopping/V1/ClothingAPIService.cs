/*
 * Requests the clothing store's avatar items for the current device. GetAvatarInfo builds URL
 * parameters from the platform name, the screen DPI and the display size from the quality service.
 * It then hands them to the inherited EndpointRequest under the clothing endpoint name, with the
 * caller's success, fail and timeout callbacks. The constructor passes its four dependencies to
 * the base service. The finalizer drops the web services provider reference.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using Store.Payloads.Interface;
using Store.Payloads;
using UnityEngine;

namespace CYDAVIK.Shopping.V1
{
	using Interface;

	public class ClothingAPIService : StoreAPIService, IClothingAPIService
	{
		public ClothingAPIService(IClothingWebServicesProvider webServicesProvider,
			IClothingStoreConstants constants,
			IClothingEndpoints endpoints,
			IQualityService qualityService) :
			base(webServicesProvider,
				constants,
				endpoints,
				qualityService)
		{
			Setup();
		}


		~ClothingAPIService()
		{
			_webServicesProvider = null;
		}

		private void Setup()
		{
		}

		public virtual void GetAvatarInfo(Action<IAvatarInfoPayload> successCallback, Action failCallback = null, Action timeoutCallback = null)
		{
			string platform = GetPlatform();

			// The argument is a one-element JSON-style array built by concatenation, so platform
			// abc becomes ["abc"].
			string arguments = "[ \"" + platform + "\" ]";

			// The as cast yields null if _endpoints is not an IClothingEndpoints, and the request
			// below reads GET_AVATAR_ITEMS from it.
			IClothingEndpoints clothingEndpoints = _endpoints as IClothingEndpoints;

			Dictionary<string, string> urlParams = new Dictionary<string, string>();
			urlParams.Add(ARGUMENTS, arguments);
            // Unity's Screen.dpi is 0 when the device cannot report it, so 0 can reach the server
            // as a valid-looking value.
            var dpi = Screen.dpi;
            var size = _qualityService.DisplaySize();
            // Both values go through JSON serialization, so a float DPI of 326 is sent as the text
            // 326.0 rather than 326.
            var dpijson = JsonConvert.SerializeObject(dpi);
            var sizejson = JsonConvert.SerializeObject(size);
            urlParams.Add("dpi", dpijson);
            urlParams.Add("diagonal_screen_size",sizejson);

            EndpointRequest<AvatarInfoPayload, IAvatarInfoPayload>(clothingEndpoints.GET_AVATAR_ITEMS,
				urlParams, successCallback, failCallback, timeoutCallback, 2);
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

using CYDAVIK.Store.Interface;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.Shopping.V1
{
	public class StoreAPIService : IStoreAPIService
	{
		// MEMBERS

		// services
		protected IStoreWebServicesProvider _webServicesProvider;

		// constants
		protected IStoreConstants _constants;
		protected IStoreEndpoints _endpoints;
		protected IQualityService _qualityService;

		// constants
		protected const string ARGUMENTS = "arguments";

		// PUBLIC

		public StoreAPIService(IStoreWebServicesProvider webServicesProvider, IStoreConstants constants, IStoreEndpoints endpoints, IQualityService qualityService)
		{
			_webServicesProvider = webServicesProvider;
			_constants = constants;
			_endpoints = endpoints;
			_qualityService = qualityService;

			Setup();
		}

		~StoreAPIService()
		{
			_webServicesProvider = null;
		}

		// PRIVATE

		void Setup ()
		{
		}

		// API

		public virtual void BuyItems(List<IItemSku> itemSkus, System.Action<global::Store.Payloads.Interface.IBuyItemsPayload, List<IItemSku>> successCallback, System.Action<List<IItemSku>> failCallback = null, System.Action<List<IItemSku>> timeoutCallback = null)
		{
			List<long> skus = new List<long>();
			for (int i = 0, c = itemSkus.Count; i < c; i++) {
				skus.Add (itemSkus [i].sku);
			}
			string skusJsonStringArray = JsonConvert.SerializeObject( skus.ToArray() );
			string requestParamters = "[ " + skusJsonStringArray + " ]";
			Dictionary<string, string> jsonParams = new Dictionary<string, string> (); 
			jsonParams.Add (ARGUMENTS, requestParamters);
			EndpointRequest <global::Store.Payloads.BuyItemsPayload, global::Store.Payloads.Interface.IBuyItemsPayload, List<IItemSku>> (itemSkus, _endpoints.GET_SHOPPING_BUY, jsonParams, successCallback, failCallback, timeoutCallback, (int)CYDAVIK.IOC.V1.WebServices.WebRequestAttempts.MULTIPLE_TIMES);
		}

		public virtual void GetCategoryInfo(ICategory category, System.Action<ICategoryItemsPayload, ICategory> successCallback, System.Action<ICategory> failCallback = null, System.Action<ICategory> timeoutCallback = null)
		{
			string argumentsArgs = category.Arguments;
			string platform = GetPlatform();
			string argumentsPayloadEndpoint = "[\"" + platform + "\", \"" + argumentsArgs + "\"]";
			Dictionary<string, string> jsonParams = new Dictionary<string, string> ();
			jsonParams.Add(ARGUMENTS, argumentsPayloadEndpoint);

			string dpi = JsonConvert.SerializeObject(Screen.dpi);
			dpi = JsonConvert.SerializeObject(300);
			string diagonalSize = JsonConvert.SerializeObject(_qualityService.DisplaySize());
			jsonParams.Add("dpi", dpi);
			jsonParams.Add("diagonal_screen_size", diagonalSize);

			EndpointRequest <
				global::Store.Payloads.CategoryItemsPayload, 
				ICategoryItemsPayload, 
				ICategory
			> (category, _endpoints.GET_CATEGORY_ITEMS, jsonParams, successCallback, failCallback, timeoutCallback, (int)CYDAVIK.IOC.V1.WebServices.WebRequestAttempts.MULTIPLE_TIMES);
		}	

		public virtual void GetPlatformStore<T, T2>(System.Action<T2> successCallback, System.Action failCallback = null, System.Action timeoutCallback = null) where T : T2 
		{
			string requestString = string.Format("[\"{0}\",[\"{1}\"]]", CYDAVIK.Core.V1.AppData.AppData.Platform, _constants.PLATFORM_STORE);
			Dictionary<string, string> jsonParams = new Dictionary<string, string> ();
			jsonParams.Add (ARGUMENTS, requestString);
			EndpointRequest <T, T2> (_endpoints.GET_PLATFORM_STORE, jsonParams, successCallback, failCallback, timeoutCallback, (int)CYDAVIK.IOC.V1.WebServices.WebRequestAttempts.MULTIPLE_TIMES);
		}

		public virtual void GetUnityAssets(System.Action<IAssetPayload> successCallback, System.Action failCallback = null, System.Action timeoutCallback = null)
		{
			Dictionary<string, string> jsonParams = new Dictionary<string, string> ();
			jsonParams.Add (ARGUMENTS, JsonConvert.SerializeObject (new object[] { new string[]{ _constants.ASSETS_KEY } }));
			EndpointRequest <global::Store.Payloads.AssetPayload, IAssetPayload> (_endpoints.GET_UNITY_ASSETS, jsonParams, successCallback, failCallback, timeoutCallback, (int)CYDAVIK.IOC.V1.WebServices.WebRequestAttempts.MULTIPLE_TIMES);
		}

		// helpers
		public virtual void EndpointRequest<T, T2> (string endPoint, Dictionary<string, string> jsonParams, System.Action<T2> onSuccess, System.Action onFailure = null, System.Action onTimeout = null, int attempts = (int)CYDAVIK.IOC.V1.WebServices.WebRequestAttempts.MULTIPLE_TIMES) where T : T2
		{
			EndpointRequest <T, T2> requestObject = new EndpointRequest<T, T2> (_webServicesProvider, endPoint, jsonParams, onSuccess, onFailure, onTimeout, attempts);
		}	

		public virtual void EndpointRequest<T, T2, T3> (T3 passedObject, string endPoint, Dictionary<string, string> jsonParams, System.Action<T2, T3> onSuccess, System.Action<T3> onFailure = null, System.Action<T3> onTimeout = null, int attempts = (int)CYDAVIK.IOC.V1.WebServices.WebRequestAttempts.MULTIPLE_TIMES) where T : T2
		{
			EndpointRequest <T, T2, T3> requestObject = new EndpointRequest<T, T2, T3> (_webServicesProvider, passedObject, endPoint, jsonParams, onSuccess, onFailure, onTimeout, attempts);
		}	
		
		protected string GetPlatform()
		{
			string platform = "ios";
			#if UNITY_EDITOR
				platform = "ios";
			#elif UNITY_IOS
				platform = "ios";
			#elif UNITY_ANDROID
				platform = "android";
			#endif
			return platform;
		}

		// cleanup - should be called when service is no longer needed
		public void CleanUp()
		{
			_webServicesProvider = null;
			_constants = null;
			_endpoints = null;
		}
	}

	// EndpointRequest CLASS
	public class EndpointRequest<T, T2> where T : T2 
	{
		protected IStoreWebServicesProvider _webServicesProvider;

		System.Action<T2> onSuccess;
		System.Action onFailure;
		System.Action onTimeout;

		public EndpointRequest (
			IStoreWebServicesProvider webServicesProvider, 
			string endPoint, 
			Dictionary<string, string> jsonParams, 
			System.Action<T2> success, 
			System.Action failure = null,
			System.Action timeout  = null,
			int attempts = (int)CYDAVIK.IOC.V1.WebServices.WebRequestAttempts.MULTIPLE_TIMES
		)
		{
			_webServicesProvider = webServicesProvider;

			// for callback
			this.onSuccess = success;
			this.onFailure = failure;
			this.onTimeout = timeout;

			// request
			_webServicesProvider.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<T>> (endPoint, jsonParams, this.RequestReturn, this.RequestFail, this.RequestTimeout, attempts);
		}

		protected void RequestReturn (CYDAVIKWebServicesResponse<T> response)
		{
			var successful = response.m_success;
			if (successful) {
				this.onSuccess(response.m_payload);
				CleanUp ();
			} else {
				this.RequestFail();
			}
		}

		protected void RequestFail ()
		{
			if (this.onFailure != null) {
				this.onFailure ();
			}
			CleanUp ();
		}
	
		protected void RequestTimeout ()
		{
			if (this.onTimeout != null) {
				this.onTimeout ();
			}
			CleanUp ();
		}

		// cleanup - should be called when service is no longer needed
		public void CleanUp()
		{
			_webServicesProvider = null;
			this.onSuccess = null;
			this.onFailure = null;
			this.onTimeout = null;
		}
	}

	// EndpointRequest CLASS 2
	public class EndpointRequest<T, T2, T3> where T : T2 
	{
		protected IStoreWebServicesProvider _webServicesProvider;

		System.Action<T2, T3> onSuccess;
		System.Action<T3> onFailure;
		System.Action<T3> onTimeout;

		private T3 objectRef;

		public EndpointRequest (
			IStoreWebServicesProvider webServicesProvider, 
			T3 passedObject, 
			string endPoint, 
			Dictionary<string, string> jsonParams, 
			System.Action<T2, T3> success, 
			System.Action<T3> failure = null,
			System.Action<T3> timeout  = null,
			int attempts = (int)CYDAVIK.IOC.V1.WebServices.WebRequestAttempts.MULTIPLE_TIMES
		)
		{
			_webServicesProvider = webServicesProvider;

			// for callback
			this.onSuccess = success;
			this.onFailure = failure;
			this.onTimeout = timeout;

			this.objectRef = passedObject;

			// request
			_webServicesProvider.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<T>> (endPoint, jsonParams, this.RequestReturn, this.RequestFail, this.RequestTimeout, attempts);
		}

		protected void RequestReturn (CYDAVIKWebServicesResponse<T> response)
		{
			var successful = response.m_success;
			if (successful) {
				this.onSuccess(response.m_payload, this.objectRef);
				CleanUp ();
			} else {
				this.RequestFail();
			}
		}

		protected void RequestFail ()
		{
			if (this.onFailure != null) {
				this.onFailure (this.objectRef);
			}
			CleanUp ();
		}
	
		protected void RequestTimeout ()
		{
			if (this.onTimeout != null) {
				this.onTimeout (this.objectRef);
			}
			CleanUp ();
		}

		// cleanup - should be called when service is no longer needed
		public void CleanUp()
		{
			_webServicesProvider = null;
			this.onSuccess = null;
			this.onFailure = null;
			this.onTimeout = null;
		}
	}

}

using CYDAVIK.PetPark.V1.Interfaces;

using System;
using System.Collections.Generic;

using CYDAVIK;
using CYDAVIK.IOC.V1.WebServices;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.PetPark.V1
{
    /// <summary>
    /// @class PetParkAPIService
    /// Handles API requests to transport data between client and server.
    /// </summary>
    public class PetParkAPIService : IPetParkAPIService
    {
        protected IWebServicesProviderWithCancel _webServicesProvider;
        protected IPetParkConstants _constants;
        protected IPetParkEndpoints _endpoints;
        protected IQualityService _qualityService;
        protected const string ARGUMENTS = "arguments";

        public PetParkAPIService(	IWebServicesProviderWithCancel webServicesProvider, 
									IPetParkConstants constants, 
									IPetParkEndpoints endpoints,
									IQualityService qualityService)
        {
            _webServicesProvider = webServicesProvider;
            _constants = constants;
            _endpoints = endpoints;
			_qualityService = qualityService;
            Setup();
        }

        ~PetParkAPIService()
        {
            _webServicesProvider = null;
        }

        /**
         * Template Setup - Where we set any default values.
         *
         * @since 1.0.0
         * return void
         */
        private void Setup()
        {
        }
        #region API Wrapper Methods

        public virtual void GetPlatformStore<T, T2>(Action<T2> successCallback, Action failCallback = null, Action timeoutCallback = null) where T : T2
        {
			string arguments = string.Format("[\"{0}\",[\"{1}\"]]", AppData.Platform, _constants.PLATFORM_STORE);
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add(ARGUMENTS, arguments);
			EndpointRequest<T, T2>(_endpoints.GET_PLATFORM_STORE, parameters, successCallback, failCallback, timeoutCallback, 2);
        }

        public virtual void GetUnityAssets(Action<IAssetPayload> successCallback, Action failCallback = null, Action timeoutCallback = null)
        {
			Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add(ARGUMENTS, Newtonsoft.Json.JsonConvert.SerializeObject(new object[]{new string[]{_constants.ASSETS_KEY}}));

			EndpointRequest<CYDAVIK.PetPark.V1.Payloads.AssetPayload, IAssetPayload>(_endpoints.GET_UNITY_ASSETS, parameters, successCallback, failCallback, timeoutCallback, 2);
        }
        
        public virtual void GetInfo(Action<IPetParkGetInfoPayload> successCallback, Action failCallback = null, Action timeoutCallback = null)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            EndpointRequest<CYDAVIK.PetPark.V1.Payloads.PetParkGetInfoPayload, IPetParkGetInfoPayload>(_endpoints.GET_INFO, parameters, successCallback, failCallback, timeoutCallback, 1);
        }

        public virtual void SaveName(long petMemberItemId, string newName, Action<IPetParkSaveNamePayload> successCallback, Action failCallback = null, Action timeoutCallback = null)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            string arguments = string.Format("[{0}, {1} ]", petMemberItemId, Newtonsoft.Json.JsonConvert.ToString(newName ?? string.Empty));
            parameters.Add(ARGUMENTS, arguments);
            EndpointRequest<CYDAVIK.PetPark.V1.Payloads.PetParkSaveNamePayload, IPetParkSaveNamePayload>(_endpoints.SAVE_NAME, parameters, successCallback, failCallback, timeoutCallback, 2);
        }

        public virtual void InteractionComplete(long memberItemId, string actionType, Action<IPetParkInteractionCompletePayload> successCallback, Action failCallback = null, Action timeoutCallback = null)
        {
            string arguments = string.Format("[{0}, \"{1}\" ]", memberItemId, actionType);
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add(ARGUMENTS, arguments);
            EndpointRequest<CYDAVIK.PetPark.V1.Payloads.PetParkInteractionCompletePayload, IPetParkInteractionCompletePayload>(_endpoints.INTERACTION_COMPLETE, parameters, successCallback, failCallback, timeoutCallback, 2);
        }

        public virtual void GetFirstPet(Action<IPetParkGetFirstPetPayload> successCallback, Action failCallback = null, Action timeoutCallback = null)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            EndpointRequest<CYDAVIK.PetPark.V1.Payloads.PetParkGetFirstPetPayload, IPetParkGetFirstPetPayload>(_endpoints.GET_FIRST_PET, parameters, successCallback, failCallback, timeoutCallback, 1);
        }

        public virtual void GetOwnedPets(Action<IPetParkOwnedPetsPayload> successCallback, Action failCallback = null, Action timeoutCallback = null)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            EndpointRequest<CYDAVIK.PetPark.V1.Payloads.PetParkOwnedPetsPayload, IPetParkOwnedPetsPayload>(_endpoints.GET_OWNED_PETS, parameters, successCallback, failCallback, timeoutCallback, 1);
        }

        public virtual void AddPet(long petSku, string petName, Action<IPetParkAddPetPayload> successCallback, Action failCallback = null, Action timeoutCallback = null)
        {
            string arguments = string.Format("[{0}, {1} ]", petSku, Newtonsoft.Json.JsonConvert.ToString(petName ?? string.Empty));
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add(ARGUMENTS, arguments);
            EndpointRequest<CYDAVIK.PetPark.V1.Payloads.PetParkAddPetPayload, IPetParkAddPetPayload>(_endpoints.ADD_PET, parameters, successCallback, failCallback, timeoutCallback, 2);
        }

        public virtual void SetActivePet(long pet_id, Action<IPetParkSetActivePetPayload> successCallback, Action failCallback = null, Action timeoutCallback = null)
        {
            string arguments = string.Format("[{0}]", pet_id);
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add(ARGUMENTS, arguments);
            EndpointRequest<CYDAVIK.PetPark.V1.Payloads.PetParkSetActivePetPayload, IPetParkSetActivePetPayload>(_endpoints.SET_ACTIVE_PET, parameters, successCallback, failCallback, timeoutCallback, 2);
        }
        #endregion
        #region Utility API Calling
        public virtual void EndpointRequest<T, T2>(string endPoint, Dictionary<string, string> jsonParams, Action<T2> onSuccess, Action onFailure = null, Action onTimeout = null, int attempts = 2) where T : T2
        {
			var request = new EndpointRequest<T, T2>(_webServicesProvider, endPoint, jsonParams, onSuccess, onFailure, onTimeout, attempts);
        }
		
		
        public virtual void EndpointRequest<T, T2, T3>(T3 passedObject, string endPoint, Dictionary<string, string> jsonParams, Action<T2, T3> onSuccess, Action<T3> onFailure = null, Action<T3> onTimeout = null, int attempts = 2) where T : T2 
        {
			var request = new EndpointRequest<T, T2, T3>(_webServicesProvider, passedObject, endPoint, jsonParams, onSuccess, onFailure, onTimeout, attempts);
        }
        
        //Helper Method To Create Platform Store Key For Responses
        protected string GetPlatform()
        {
            string platform = "ios";
            #if UNITY_ANDROID && !UNITY_EDITOR
            platform = PlatformString.ANDROID;
            #elif UNITY_IOS && !UNITY_EDITOR
            platform = PlatformString.IOS;
            #elif UNITY_EDITOR
			platform = "android";
            #endif
            return platform;
        }
		#endregion
        #region cleanup
        public void CleanUp()
		{
			_webServicesProvider = null;
			_constants = null;
			_endpoints = null;
		}
        #endregion
    }
}

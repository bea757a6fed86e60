/*
 * Wraps one web-service endpoint call. The constructor sends the request at once through the
 * provider, which later calls back into RequestReturn, RequestFail or RequestTimeout. T is the
 * concrete response type the provider is asked to produce, and T2 is the type handed to the
 * caller, which T must derive from or implement. A response whose m_success is false goes to the
 * failure callback, not the success one. Each outcome ends in CleanUp, which drops the provider
 * and callback references; the three-type class does the same while passing a caller-supplied
 * object to every callback.
 */
using System;
using System.Collections.Generic;

using CYDAVIK;
using CYDAVIK.PetPark;
using CYDAVIK.PetPark.V1;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.IOC.V1.WebServices;
using CYDAVIK.WebServices.V1;

using Newtonsoft.Json;

using UnityEngine;

namespace CYDAVIK.PetPark.V1
{
    /// <summary>
    /// Holds no result itself; it only relays the provider's callbacks to the caller's, so a caller
    /// need not keep the instance.
    /// </summary>
    public class EndpointRequest<T, T2> where T : T2
    {
        protected IWebServicesProviderWithCancel _webServicesProvider;
        Action<T2> onSuccess;
        Action onFailure;
        Action onTimeout;
		
        public EndpointRequest( IWebServicesProviderWithCancel webServicesProvider, 
								string endPoint, 
								Dictionary<string, string> jsonParams, 
								Action<T2> success, 
								Action failure = null, 
								Action timeout = null, 
								int attempts = 2)
        {
			_webServicesProvider = webServicesProvider;
			
            onSuccess = success;
            onFailure = failure;
            onTimeout = timeout;
			
	        // Sending from the constructor means that creating the object is the request; attempts
	        // is passed through unchanged to the provider.
	        _webServicesProvider.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<T>>(
				endPoint,
				jsonParams,
				RequestReturn,
				RequestFail,
				RequestTimeout,
				attempts
			);
        }

        protected void RequestReturn(CYDAVIKWebServicesResponse<T> response)
        {
            // With m_success false, control goes through RequestFail, so the caller's failure
            // callback runs and cleanup happens there.
            if (!response.m_success)
            {
                RequestFail();
                return;
            }
            if (onSuccess != null)
            {
				// The payload is passed on only after checking m_success, like the three-type
				// version.
				onSuccess(response.m_payload);
            }
            CleanUp();
        }

        protected void RequestFail()
        {
			if (onFailure != null)
            {
                onFailure();
            }
            CleanUp();
        }

        protected void RequestTimeout()
        {
            if (onTimeout != null)
            {
                onTimeout();
            }
            CleanUp();
        }
        /// <summary>
        /// After this, any later provider callback finds null delegates and does nothing but clear
        /// them again.
        /// </summary>
        public void CleanUp()
        {
			_webServicesProvider = null;
            onSuccess = null;
            onFailure = null;
            onTimeout = null;
        }
    }
	
	//Request That Takes A Passed Object
    public class EndpointRequest<T, T2, T3> where T : T2
    {
        protected IWebServicesProviderWithCancel _webServicesProvider;
        Action<T2, T3> onSuccess;
        Action<T3> onFailure;
        Action<T3> onTimeout;
        /// <summary>
        /// Handed back to the caller in every callback; CleanUp leaves it set.
        /// </summary>
        T3 objectRef;

        public EndpointRequest( IWebServicesProviderWithCancel webServicesProvider, 
								T3 passedObject, 
								string endPoint, 
								Dictionary<string, string> jsonParams, 
								Action<T2, T3> success, 
								Action<T3> failure = null, 
								Action<T3> timeout = null, int attempts = 2)
        {
			_webServicesProvider = webServicesProvider;
            onSuccess = success;
            onFailure = failure;
            onTimeout = timeout;
            objectRef = passedObject;
			
			_webServicesProvider.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<T>>(
				endPoint,
				jsonParams,
				RequestReturn,
				RequestFail,
				RequestTimeout,
				attempts
			);
        }

        protected void RequestReturn(CYDAVIKWebServicesResponse<T> response)
        {
			if (response.m_success)
			{
				if (onSuccess != null)
				{
					onSuccess(response.m_payload, objectRef);
				}
				CleanUp();
			}
			else
			{
				RequestFail();
			}

        }

        protected void RequestFail()
        {
            if (onFailure != null)
            {
                onFailure(objectRef);
            }
            CleanUp();
        }

        protected void RequestTimeout()
        {
            if (onTimeout != null)
            {
                onTimeout(objectRef);
            }
            CleanUp();
        }
        public void CleanUp()
        {
			_webServicesProvider = null;
            onSuccess = null;
            onFailure = null;
            onTimeout = null;
        }
    }
}

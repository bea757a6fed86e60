/*
 * Student homepage API calls built on one-shot request wrappers. Each public call fills the
 * "arguments" entry of a dictionary with a JSON array string, names an endpoint, and creates an
 * EndpointRequest that sends the request at once through the student web services provider. The
 * request object holds the caller's callbacks and receives a CYDAVIKWebServicesResponse of T. It
 * casts the payload to T2 for the caller and clears its callbacks and provider after success,
 * failure or timeout. The three-type variant also carries a caller object back into every
 * callback.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.StudentHomepage.V1.Interfaces;
using CYDAVIK.StudentHomepage.V1.Payloads;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.StudentHomepage.V1
{
    public class StudentHomepageAPIService : IStudentHomepageAPIService
    {
        /// <summary>
        /// Passed as the apiEndPoint argument in GetNewLessonCount, so that call goes through the
        /// request constructor that takes an API endpoint key.
        /// </summary>
        private const string SWS_ENDPOINT_KEY = "sws";

	    /// <summary>
	    /// Set by the constructor and handed to every EndpointRequest created here; CleanUp and the
	    /// finalizer set it to null.
	    /// </summary>
	    protected IStudentWebServicesProvider _webServicesProvider;

        //
        // SHP SOUNDS
        //
		#region SHP_SOUNDS

        public void GetSHPSounds(string key, Action<GetAssetsPayload> getSoundCallback, Action failCallback = null, Action timeoutCallback = null)
        {
            Dictionary<string, string> jsonParams = new Dictionary<string, string>();
            // Wraps the key in a nested JSON array, so the key "intro" gives [["intro"]].
            jsonParams[ARGUMENTS] = "[[\"" + key + "\"]]";

            string endPoint = "unity_get_assets";

			// Uses the overload without an API endpoint key and makes one attempt.
			// GetAssetsPayload serves as both the parse type and the callback type.
			EndpointRequest<GetAssetsPayload, GetAssetsPayload>(endPoint, jsonParams, getSoundCallback, failCallback, timeoutCallback, 1);

        }
		#endregion SHP_SOUNDS


	    /// <summary>
	    /// Key under which every call stores its argument array; ENDPOINT holds the same string.
	    /// </summary>
	    protected const string ARGUMENTS = "arguments";
	    protected const string ENDPOINT = ARGUMENTS;

	    //
        // GET NEW LESSON COUNT
        //

        public virtual void GetNewLessonCount(string studentID, Action<global::CYDAVIK.StudentHomepage.V1.Interfaces.IStudentHomepagePayload> successCallback, Action failCallback = null, Action timeoutCallback = null)
        {
            Dictionary<string, string> jsonParams = new Dictionary<string, string>();
            // A single-element JSON array, so the student ID "s42" becomes ["s42"].
            jsonParams[ARGUMENTS] = "[\"" + studentID + "\"]";

            string endPoint = "student_get_new_lesson_count";

	        // Parses the response as StudentHomepagePayload but hands it to the caller typed as
	        // IStudentHomepagePayload, which the constraint T : T2 permits. The call makes one
	        // attempt and uses SWS_ENDPOINT_KEY as the API endpoint.
	        EndpointRequest<StudentHomepagePayload, IStudentHomepagePayload>(SWS_ENDPOINT_KEY, endPoint, jsonParams, successCallback, failCallback, timeoutCallback, 1);
        }

        /// <summary>
        /// The constructor starts the request, so the created object needs no further call and is
        /// not kept here; the default is two attempts.
        /// </summary>
        public virtual void EndpointRequest<T, T2>(string endPoint, Dictionary<string, string> jsonParams, Action<T2> onSuccess, Action onFailure = null, Action onTimeout = null, int attempts = 2) where T : T2
		{
			EndpointRequest<T, T2> req = new EndpointRequest<T, T2>(_webServicesProvider, endPoint, jsonParams,onSuccess,onFailure,onTimeout,attempts);
		}

	    public virtual void EndpointRequest<T, T2>(string apiEndPoint, string endPoint, Dictionary<string, string> jsonParams, Action<T2> onSuccess, Action onFailure = null, Action onTimeout = null, int attempts = 2) where T : T2
		{
			EndpointRequest<T, T2> req = new EndpointRequest<T, T2>(_webServicesProvider, apiEndPoint, endPoint, jsonParams, onSuccess, onFailure, onTimeout, attempts);
		}

	    /// <summary>
	    /// In this variant every callback also receives passedObject, so callers can tell which
	    /// request a result belongs to.
	    /// </summary>
	    public virtual void EndpointRequest<T, T2, T3>(T3 passedObject, string endPoint, Dictionary<string, string> jsonParams, Action<T2, T3> onSuccess, Action<T3> onFailure = null, Action<T3> onTimeout = null, int attempts = 2) where T : T2
		{
			EndpointRequest<T, T2, T3> req = new EndpointRequest<T, T2, T3>(_webServicesProvider, passedObject, endPoint, jsonParams, onSuccess, onFailure, onTimeout, attempts);

		}

	    public StudentHomepageAPIService(IStudentWebServicesProvider webServicesProvider)
	    {
		    _webServicesProvider = webServicesProvider;
	    }

	    ~StudentHomepageAPIService()
	    {
		    _webServicesProvider = null;
	    }

		private void OnAPIReady()
		{
		}

        public void CleanUp()
	    {
			// Requests already in flight keep their own provider reference, so clearing this field
			// does not affect them.
			_webServicesProvider = null;
	    }
    }

    /**
	 * Wraps a single endpoint request
	 */
    public class EndpointRequest<T, T2> where T : T2
	    {
	        protected IStudentWebServicesProvider _webServicesProvider;

	        private Action<T2> onSuccess;
	        private Action onFailure;
	        private Action onTimeout;

	        /// <summary>
	        /// Sends at once with an explicit API endpoint key. The three result handlers are
	        /// methods of this object, so the provider calls back into it however the request ends.
	        /// </summary>
	        public EndpointRequest(IStudentWebServicesProvider webServicesProvider, string apiEndPoint, string endPoint, Dictionary<string, string> jsonParams, Action<T2> success, Action failure = null, Action timeout = null, int attempts = 2)
	        {
	            _webServicesProvider = webServicesProvider;
	            onSuccess = success;
	            onFailure = failure;
	            onTimeout = timeout;

		        _webServicesProvider.ApiRequestWithEndpoint<global::CYDAVIK.WebServices.V1.CYDAVIKWebServicesResponse<T>>(apiEndPoint, endPoint, jsonParams,
			        RequestReturn, RequestFail, RequestTimeout, attempts);
	        }

	        /// <summary>
	        /// Same as above but without an API endpoint key, using the provider's overload that
	        /// takes only the endpoint.
	        /// </summary>
	        public EndpointRequest(IStudentWebServicesProvider webServicesProvider, string endPoint, Dictionary<string, string> jsonParams, Action<T2> success, Action failure = null, Action timeout = null, int attempts = 2)
	        {
		        _webServicesProvider = webServicesProvider;
		        onSuccess = success;
		        onFailure = failure;
		        onTimeout = timeout;
		        _webServicesProvider.ApiRequestWithEndpoint<global::CYDAVIK.WebServices.V1.CYDAVIKWebServicesResponse<T>>(endPoint, jsonParams,
			        RequestReturn, RequestFail, RequestTimeout, attempts);
	        }

	        /// <summary>
	        /// Like the three-type version, this one checks m_success, so a failed
	        /// response goes to the failure path instead of onSuccess.
	        /// </summary>
	        protected void RequestReturn(global::CYDAVIK.WebServices.V1.CYDAVIKWebServicesResponse<T> response)
	        {
		        if (!response.m_success)
		        {
			        RequestFail();
			        return;
		        }
		        // A missing success callback is allowed; the request is then simply cleaned up.
		        if (onSuccess != null)
			        onSuccess((T2)response.m_payload);
		        // Clearing after every outcome means a later call into any handler finds null
		        // callbacks and runs none of them.
		        CleanUp();
	        }

	        protected void RequestFail()
	        {
		        if (onFailure != null)
			        onFailure();
		        CleanUp();
	        }

	        protected void RequestTimeout()
	        {
		        if (onTimeout != null)
			        onTimeout();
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

    /**
	 * Wraps a single request, but supports a passed object, to return to callbacks
	 */
    public class EndpointRequest<T, T2, T3> where T : T2
	{
		protected IStudentWebServicesProvider _webServicesProvider;

		private Action<T2, T3> onSuccess;
		private Action<T3> onFailure;
		private Action<T3> onTimeout;
		/// <summary>
		/// Caller's object, returned unchanged to each callback; CleanUp leaves this field in
		/// place.
		/// </summary>
		private T3 objectRef;

		public EndpointRequest(IStudentWebServicesProvider webServicesProvider, T3 passedObject, string endPoint, Dictionary<string, string> jsonParams, Action<T2, T3> success, Action<T3> failure = null, Action<T3> timeout = null, int attempts = 2)
		{
			_webServicesProvider = webServicesProvider;
			onSuccess = success;
			onFailure = failure;
			onTimeout = timeout;
			objectRef = passedObject;
			_webServicesProvider.ApiRequestWithEndpoint<global::CYDAVIK.WebServices.V1.CYDAVIKWebServicesResponse<T>>(endPoint, jsonParams, RequestReturn, RequestFail, RequestTimeout, attempts);
		}

		protected void RequestReturn(global::CYDAVIK.WebServices.V1.CYDAVIKWebServicesResponse<T> response)
		{
			// On success the payload is cast to T2 and passed along with objectRef. A failed
			// response goes to RequestFail, so onFailure receives objectRef instead.
			if (response.m_success)
			{
				onSuccess((T2)response.m_payload, objectRef);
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
				onFailure(objectRef);
			CleanUp();
		}

		protected void RequestTimeout()
		{
			if (onTimeout != null)
				onTimeout(objectRef);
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

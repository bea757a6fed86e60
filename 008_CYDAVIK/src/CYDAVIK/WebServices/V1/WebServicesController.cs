using CYDAVIK.WebServices.V1;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Web services controller
/// 
/// This controller is designed to make calls to our web services (My Room).
/// </summary>
namespace CYDAVIK.WebServices.V1
{
    /// <summary>
    /// The instance property is only set in Awake, so it returns null until the component has
    /// woken.
    /// </summary>
    public class WebServicesController : BaseWebServicesController
	{
	    private static WebServicesController m_instance;

        public WebServicesController()
		{
		}
			/// <summary>
			/// Gets the instance of this particular singleton class.
			/// </summary>
			/// <value>The instance.</value>
		public static WebServicesController instance
		{
		    get { return m_instance; }
		}
			
		public override void Awake ()
		{
			base.Awake ();
            // The last instance to wake replaces any earlier one.
            m_instance = this;
		}

        /// <summary>
        /// Sends the request.
        /// </summary>
        /// <param name="url">URL.</param> Endpoint you want to hit
        /// <param name="dic">Dic.</param> any parameters you want to send.
        /// <param name="callback">Callback.</param> return a new instance of the web services response.
        /// <typeparam name="T">The 1st type parameter.</typeparam> Type of the response coming back.
        /// <param name="onFailure">On failure.</param> what you want to happen on failure
        /// <param name="onTimeout">On timeout.</param> what you want to happen if they have no internet access.
        public void WebServicesRequest<T> ( string url, Dictionary<string,string> dic, Action<T> callback , Action onFailure, Action onTimeout )
			where T: WebServicesResponse
        {
            // Generic wrappers that forward to the base controller's send methods, so callers get
            // responses typed as T.
            SendRequest(url, dic, callback, onFailure, onTimeout);
        }
        public void WebServicesBinaryDataRequest<T>(string url,string fieldNameBinaryData, string fileNameBinaryData, byte[] contentBinaryData, Dictionary<string, string> dic, Action<T> callback, Action onFailure, Action onTimeout)
            where T : WebServicesResponse
        {
            SendRequestWithBinaryData(url,fieldNameBinaryData, fileNameBinaryData, contentBinaryData, dic, callback, onFailure, onTimeout);
        }
    }
}

/*
 * Extends ApiSendRequest with one binary part (field name, file name, bytes) and a MIME type,
 * which the constructor stores and doRequestAttempt passes to WebServicesController. The base
 * constructor keeps the URL, JSON parameters, callbacks, attempt count and headers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.WebServices.V1
{
    public class ApiSendRequestWithBinaryDataAndMimeType<T>: ApiSendRequest<T> where T : WebServicesResponse
    {
        public string m_fieldNameBinaryData;
        public string m_fileNameBinaryData;
        public byte[] m_contentBinaryData;

        public string m_mimeType;

        public ApiSendRequestWithBinaryDataAndMimeType(string url,string fieldNameBinaryData, string fileNameBinaryData, byte[] contentBinaryData, Dictionary<string, string> jsonParams, string mimeType, Action<T> onComplete, Action onFailure = null, Action onTimeout = null, int attempts = 2, Dictionary<string,string> headers = null):
            base( url,  jsonParams,  onComplete , onFailure , onTimeout , attempts , headers)
        {
            m_fieldNameBinaryData = fieldNameBinaryData;
            m_fileNameBinaryData = fileNameBinaryData;
            m_contentBinaryData = contentBinaryData;
            m_mimeType = mimeType;
        }
        protected override void doRequestAttempt()
        {
            // Headers are set on the shared controller first because the send call takes none of
            // its own. The instance is only assigned in the controller's Awake, so it is null
            // before then.
            WebServicesController.instance.SetHeadersForRequest(m_headers);
            WebServicesController.instance.SendRequestWithBinaryDataAndMimeType(m_url, m_fieldNameBinaryData,m_fileNameBinaryData,m_contentBinaryData, m_jsonParams,m_mimeType, m_myOnComplete, onFailure, onTimeOut);
        }
    }
}

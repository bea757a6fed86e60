/*
 * Wraps Unity WWW downloads in one blocking text read and three coroutine-based requests for text,
 * config text and bytes. The component registers itself as the static instance in Awake and runs
 * the coroutines, so requests depend on that object staying alive and active. Each coroutine
 * records the scene name at send time and waits for the download. On success it runs the internal
 * callback before the external one; on error it runs only the external failure callback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using CYDAVIK.Error.V1;
using System.Text;
using System;

namespace CYDAVIK.WebServices.V1.Network
{
    public class NetworkWrapper : MonoBehaviour
    {
        public static NetworkWrapper instance { get; private set; }

        private void Awake()
        {
            // Each later Awake replaces the reference, so the last component to initialize is the
            // one used.
            instance = this;
        }

        /// <summary>
        /// Spins the calling thread until the download finishes, then decodes the bytes as UTF-8.
        /// On a download error or empty text it reports to ErrorHandler and returns null, so
        /// callers must treat null as failure.
        /// </summary>
        public string GetFileContent(string fullPath)
        {
            var www = new WWW(fullPath);
            while (!www.isDone)
            { }
            if (www.error != null)
            {
                ErrorHandler.TrackError(ErrorCategory.CAN_NOT_LOAD_RES, "OnFileLoadError", fullPath, www.error, string.Empty);
                return null;
            }

            var text = Encoding.UTF8.GetString(www.bytes);
            if ((text == null) || (text == String.Empty))
            {
                ErrorHandler.TrackError(ErrorCategory.CAN_NOT_LOAD_RES, "OnFileLoadEmpty", fullPath, "no_message", string.Empty);
                return null;
            }
            return text;
        }

        public void SendRequest(string url, System.Action<string> externaLcallback = null, System.Action<string> externalCallbackFail = null,
            System.Action<string> internalCallback = null)
        {
            var www = new WWW(url);
            // The scene name is captured now so the completion step can tell whether a response
            // arrived after a scene change. StartCoroutine ties the wait to this component, so if
            // its GameObject is deactivated or destroyed the wait stops and no callback runs.
            StartCoroutine(WaitForRequest(www, SceneManager.GetActiveScene().name, externaLcallback, externalCallbackFail, internalCallback));
        }

        IEnumerator WaitForRequest(WWW www, string senderSceneName, System.Action<string> externalCallback, System.Action<string> externalCallbackFail, System.Action<string> internalCallback)
        {
            yield return www;
            if (www.error == null)
            {
                // A scene change is only logged; both success callbacks still run with the stale
                // response.
                if (senderSceneName != SceneManager.GetActiveScene().name)
                {
                    Debug.LogError("Get text request from old senderSceneName =" + senderSceneName + "SceneManager.GetActiveScene().name text=" + www.text);
                }

                if (internalCallback != null)
                {
                    internalCallback(www.text);
                }

                if (externalCallback != null)
                {
                    externalCallback(www.text);
                }
            }
            else
            {
                if (externalCallbackFail != null)
                {
                    externalCallbackFail(www.error);
                }
                // The failure is logged after the callback, and internalCallback never sees it.
                Debug.Log("WWW Error: " + www.error);
            }
        }

        public void SendConfigRequest(string hostName, string partialUrl, System.Action<string> externaLcallback, System.Action<string> externalCallbackFail,
        System.Action<string> internalCallback)
        {
            // Host and partial URL are joined with no separator, so one of them must supply the
            // slash, as with a host ending in "/" plus "cfg/a.json".
            var fullUrl = hostName + partialUrl;

            var www = new WWW(fullUrl);
            StartCoroutine(WaitForConfigRequest(www, SceneManager.GetActiveScene().name, externaLcallback, externalCallbackFail, internalCallback));
        }

        IEnumerator WaitForConfigRequest(WWW www, string senderSceneName, System.Action<string> externalCallback, System.Action<string> externalCallbackFail, System.Action<string> internalCallback)
        {
            yield return www;
            if (www.error == null)
            {
                if (senderSceneName != SceneManager.GetActiveScene().name)
                {
                    Debug.LogError("Get text request from old senderSceneName =" + senderSceneName + "SceneManager.GetActiveScene().name text=" + www.text);
                }

                if (internalCallback != null)
                {
                    internalCallback(www.text);
                }

                if (externalCallback != null)
                {
                    externalCallback(www.text);
                }
            }
            else
            {
                if (externalCallbackFail != null)
                {
                    externalCallbackFail(www.error);
                }
                Debug.Log("WWW Error: " + www.error);
            }
        }

        public void SendBytesRequest(string hostName, string partialUrl, System.Action<byte[]> externaLcallback, System.Action<string> externalCallbackFail,
            System.Action<byte[]> internalCallback)
        {
            var fullUrl = hostName + partialUrl;

            var www = new WWW(fullUrl);
            StartCoroutine(WaitForBytesRequest(www, SceneManager.GetActiveScene().name, externaLcallback, externalCallbackFail, internalCallback));
        }

        IEnumerator WaitForBytesRequest(WWW www, string senderSceneName, System.Action<byte[]> externalCallback, System.Action<string> externalCallbackFail, System.Action<byte[]> internalCallback)
        {
            yield return www;
            if (www.error == null)
            {
                if (senderSceneName != SceneManager.GetActiveScene().name)
                {
                    Debug.LogError("Get byte request from old senderSceneName =" + senderSceneName + "SceneManager.GetActiveScene().name");
                }

                if (internalCallback != null)
                {
                    internalCallback(www.bytes);
                }
                if (externalCallback != null)
                {
                    externalCallback(www.bytes);
                }
            }
            else
            {
                if (externalCallbackFail != null)
                {
                    externalCallbackFail(www.error);
                }

                Debug.Log("WWW Error: " + www.error);
            }
        }
    }
}

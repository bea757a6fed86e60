/*
 * Sends asset lookups to the unity_get_assets endpoint for one key, an array of keys or a list of
 * keys. Each overload writes the keys as quoted strings inside a doubly nested JSON array and
 * stores that text under "arguments". It then hands the arguments, with the callbacks, to the
 * shared WebServicesWrapper instance. Null or empty keys are logged; when none are usable,
 * onFailure runs and no request is made.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Text;

namespace CYDAVIK.WebServices.V1
{
    public class WebservicesAssets
    {
        private const string GET_ASSETS = "unity_get_assets";

        public WebservicesAssets()
        {
        }

        /// <summary>
        /// One key "abc" becomes the argument [["abc"]]; a null or empty key ends the call through
        /// onFailure with no request.
        /// </summary>
        public static void Get<T>(string key, Action<T> onComplete, Action onFailure = null, Action onTimeout = null) where T : WebServicesResponse
        {
            // validations
            if (string.IsNullOrEmpty(key))
            {
                Debug.LogErrorFormat("{0} is not a valid key for get_assets", key);
                onFailure?.Invoke();
                return;
            }

            // build argument string
            string argumentValue = string.Format("[[\"{0}\"]]", key);
            var dict = new Dictionary<string, string>();
            dict["arguments"] = argumentValue;

            WebServicesWrapper.instance.ApiRequestWithEndpoint(GET_ASSETS, dict, onComplete, onFailure, onTimeout);
        }

        /// <summary>
        /// A null keys array is not checked, so the foreach throws before any callback runs.
        /// </summary>
        public static void Get<T>(string[] keys, Action<T> onComplete, Action onFailure = null, Action onTimeout = null) where T : WebServicesResponse
        {
            // validations
            StringBuilder builder = new StringBuilder();
            foreach (var key in keys)
            {
                if (string.IsNullOrEmpty(key))
                {
                    Debug.LogErrorFormat("{0} is not a valid key for get_assets", key);
                    // Bad keys are skipped rather than failing the call, so the rest still go out
                    // in one request.
                    continue;
                }

                // build argument string
                builder.AppendFormat("\"{0}\",", key);
            }
            
            // check that we have some valid keys
            if (builder.Length == 0)
            {
                // Reached when the array is empty or every key was null or empty, since only valid
                // keys write to the builder.
                Debug.LogError("There were no valid keys for gets assets.");
                onFailure?.Invoke();
                return;
            }

            // format the json array
            builder.Remove(builder.Length - 1, 1);
            // Worked example: keys {"a", "", "b"} give "a","b", then the trailing comma is cut and
            // the brackets make [["a","b"]].
            builder.Insert(0, "[[");
            builder.Append("]]");

            var dict = new Dictionary<string, string>
            {
                {"arguments", builder.ToString()}
            };

            WebServicesWrapper.instance.ApiRequestWithEndpoint(GET_ASSETS, dict, onComplete, onFailure, onTimeout);
        }
        
        /// <summary>
        /// Same steps as the array overload, for a List; a null list also throws in the foreach.
        /// </summary>
        public static void Get<T>(List<string> keys, Action<T> onComplete, Action onFailure = null, Action onTimeout = null) where T : WebServicesResponse
        {
            // validations
            StringBuilder builder = new StringBuilder();
            foreach (var key in keys)
            {
                if (string.IsNullOrEmpty(key))
                {
                    Debug.LogErrorFormat("{0} is not a valid key for get_assets", key);
                    continue;
                }

                // build argument string
                builder.AppendFormat("\"{0}\",", key);
            }
            
            // check that we have some valid keys
            if (builder.Length == 0)
            {
                Debug.LogError("There were no valid keys for gets assets.");
                onFailure?.Invoke();
                return;
            }

            // format the json array
            builder.Remove(builder.Length - 1, 1);
            builder.Insert(0, "[[");
            builder.Append("]]");

            var dict = new Dictionary<string, string>
            {
                {"arguments", builder.ToString()}
            };

            WebServicesWrapper.instance.ApiRequestWithEndpoint(GET_ASSETS, dict, onComplete, onFailure, onTimeout);
        }
    }
}

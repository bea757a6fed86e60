/*
 * Parses a session failure callback from the Adjust SDK out of a JSON string. Besides adid,
 * message and timestamp, it reads whether the SDK will retry. It copies the nested JSON response
 * into a dictionary only when that field is present and is an object. If parsing returns null,
 * every property stays at its default.
 */
using System;
using System.Collections.Generic;

namespace com.adjust.sdk {
    public class AdjustSessionFailure    {
        public string Adid { get; set; }
        public string Message { get; set; }
        public string Timestamp { get; set; }
        public bool WillRetry { get; set; }
        public Dictionary<string, object> JsonResponse { get; set; }

        public AdjustSessionFailure() {
        }

        public AdjustSessionFailure(string jsonString) {
            var jsonFields = JSON.Parse(jsonString);
            if (jsonFields == null) {
                return;
            }

            this.Adid = AdjustUtils.GetJsonString(jsonFields, AdjustUtils.KeyAdid);
            this.Message = AdjustUtils.GetJsonString(jsonFields, AdjustUtils.KeyMessage);
            this.Timestamp = AdjustUtils.GetJsonString(jsonFields, AdjustUtils.KeyTimestamp);
            // Convert.ToBoolean accepts True or False in any letter case and gives false for a
            // null string. Any other text throws a FormatException out of the constructor.
            this.WillRetry = Convert.ToBoolean(AdjustUtils.GetJsonString(jsonFields, AdjustUtils.KeyWillRetry));

            // A missing or non-object response field returns early, which leaves JsonResponse
            // null.
            JSONNode jsonResponseNode = jsonFields[AdjustUtils.KeyJsonResponse];
            if (jsonResponseNode == null) {
                return;
            }
            if (jsonResponseNode.AsObject == null) {
                return;
            }

            this.JsonResponse = new Dictionary<string, object>();
            AdjustUtils.WriteJsonResponseDictionary(jsonResponseNode.AsObject, this.JsonResponse);
        }

        /// <summary>
        /// Replaces only JsonResponse; if the string parses to null, the existing dictionary is
        /// kept.
        /// </summary>
        public void BuildJsonResponseFromString(string jsonResponseString) {
            var jsonResponse = JSON.Parse(jsonResponseString);
            if (jsonResponse == null) {
                return;
            }

            this.JsonResponse = new Dictionary<string, object>();
            AdjustUtils.WriteJsonResponseDictionary(jsonResponse.AsObject, this.JsonResponse);
        }

        /// <summary>
        /// Turns the dictionary back into compact JSON text through AdjustUtils.
        /// </summary>
        public string GetJsonResponse() {
            return AdjustUtils.GetJsonResponseCompact(this.JsonResponse);
        }
    } 
}

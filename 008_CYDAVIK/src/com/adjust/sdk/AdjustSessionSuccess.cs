/*
 * Parses a session success callback from the Adjust SDK out of a JSON string into adid, message
 * and timestamp. It copies the nested JSON response into a dictionary only when that field is
 * present and is an object. If parsing returns null, all properties stay unset.
 */
using System.Collections.Generic;

namespace com.adjust.sdk { 
    public class AdjustSessionSuccess    {
        public string Adid { get; set; }
        public string Message { get; set; }
        public string Timestamp { get; set; }
        public Dictionary<string, object> JsonResponse { get; set; }

        public AdjustSessionSuccess() {
        }

        public AdjustSessionSuccess(string jsonString) {
            var jsonFields = JSON.Parse(jsonString);
            if (jsonFields == null) {
                return;
            }

            this.Adid = AdjustUtils.GetJsonString(jsonFields, AdjustUtils.KeyAdid);
            this.Message = AdjustUtils.GetJsonString(jsonFields, AdjustUtils.KeyMessage);
            this.Timestamp = AdjustUtils.GetJsonString(jsonFields, AdjustUtils.KeyTimestamp);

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

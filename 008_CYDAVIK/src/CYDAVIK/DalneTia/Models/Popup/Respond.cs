/*
 * Represents a reply that carries no data of its own and translates its error codes into fixed
 * ResponseError objects. Respond only supplies a placeholder ToString and builds a RespondError
 * from the inherited m_error. RespondError looks the numeric code up in a switch. It returns the
 * matching shared instance for 100110 or 100111 and an undocumented wrapper for any other code.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.DalneTia.Models.Popup
{
    public class Respond : Payload
    {
        public Respond() { }

        public override string ToString()
        {
            return string.Format("[Respond] No Payload Information");
        }

        public override IEndpointError GetErrorObject()
        {
            return new RespondError(m_error);
        }
    }

    public class RespondError : EndpointError
    {

        private const int POPUP_KEY_INVALID = 100110;
        private const int RESPONSE_DATA_MISSING = 100111;

        private static readonly ResponseError PopupKeyInvalid = new ResponseError(POPUP_KEY_INVALID, POPUP_KEY_INVALID_MESSAGE);
        private static readonly ResponseError ResponseDataMissing = new ResponseError(RESPONSE_DATA_MISSING, RESPONSE_DATA_MISSING_MESSAGE);

        /// <summary>
        /// Static initializers run in textual order, so this list must stay below the two
        /// ResponseError fields it holds or it would capture nulls. The message constants below are
        /// compile-time values, so their position does not matter.
        /// </summary>
        private static List<ResponseError> allPossibleErrors = new List<ResponseError>()
        {
            PopupKeyInvalid,
            ResponseDataMissing,
        };

        private const string POPUP_KEY_INVALID_MESSAGE = "Popup key is invalid.";
        private const string RESPONSE_DATA_MISSING_MESSAGE = "Response data missing.";

        public RespondError(ErrorCode code) : base(code, allPossibleErrors) { }

        protected override List<ResponseError> GenerateAllPossibleResponseErrors()
        {
            return allPossibleErrors;
        }

        protected override List<ResponseError> GenerateResponseErrors(ErrorCode code)
        {
            List<ResponseError> errors = new List<ResponseError>();
            if (code != null)
            {
                // For example, code 100111 adds ResponseDataMissing, while 100200 falls to the
                // default branch and is wrapped as undocumented.
                switch (code.m_code)
                {
                    case POPUP_KEY_INVALID:
                        errors.Add(PopupKeyInvalid);
                        break;
                    case RESPONSE_DATA_MISSING:
                        errors.Add(ResponseDataMissing);
                        break;
                    default:
                        errors.Add(ResponseError.UndocumentedError(code.m_code));
                        break;
                }
            }
            else
            {
                // With no code there is nothing to match, so the error is logged and the returned
                // list stays empty.
                Debug.LogError("ErrorCode is null.");
            }
            return errors;
        }
    }
}

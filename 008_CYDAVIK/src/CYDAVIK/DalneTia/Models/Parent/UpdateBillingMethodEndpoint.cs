/*
 * Holds the reply to a billing method update as three strings, update, type and hash, and maps its
 * failures through UpdateBillingMethodError. Besides three errors of its own, that class uses a
 * ResponseError from SharedEndpointErrorResponseErrors, both in its list of all possible errors
 * and in its switch, so this endpoint reports that shared error as well.
 */
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.DalneTia.Models.Parent
{
    public class UpdateBillingMethod : Payload
    {
        [JsonProperty("update")]
        public string update;

        [JsonProperty("type")]
        public string type;

        [JsonProperty("hash")]
        public string hash;

        public UpdateBillingMethod() : base() { }

        public override string ToString()
        {
            return string.Format("[UpdateBillingMethod] update:{0}, type:{1}, hash:{2}", update, type, hash);
        }

        /// <summary>
        /// Creates a new error object on each call from the m_error field that Payload provides.
        /// </summary>
        public override IEndpointError GetErrorObject()
        {
            return new UpdateBillingMethodError(m_error);
        }
    }

    public class UpdateBillingMethodError : EndpointError
    {
        private const int REQUEST_RECEIVED_BUT_UPDATE_FAILED = 110122;
        private const int CREDIT_CARD_EXPIRED = 110123;
        private const int INVALID_INPUT = 110124;

        private const string REQUEST_RECEIVED_BUT_UPDATE_FAILED_MESSAGE = "The request was received, but the update failed.";
        private const string CREDIT_CARD_EXPIRED_MESSAGE = "Credit card is expired.";
        private const string INVALID_INPUT_MESSAGE = "One or more inputs was invalid.";

        private static readonly ResponseError RequestReceivedButUpdateFailed = new ResponseError(REQUEST_RECEIVED_BUT_UPDATE_FAILED, REQUEST_RECEIVED_BUT_UPDATE_FAILED_MESSAGE);
        private static readonly ResponseError CreditCardExpired = new ResponseError(CREDIT_CARD_EXPIRED, CREDIT_CARD_EXPIRED_MESSAGE);
        private static readonly ResponseError InvalidInput = new ResponseError(INVALID_INPUT, INVALID_INPUT_MESSAGE);

        /// <summary>
        /// Holds four entries. The last is an instance taken from SharedEndpointErrorResponseErrors
        /// rather than one this class creates.
        /// </summary>
        private static List<ResponseError> allPossibleErrors = new List<ResponseError>
        {
            RequestReceivedButUpdateFailed,
            CreditCardExpired,
            InvalidInput,
            SharedEndpointErrorResponseErrors.RequestDidNotReceive200Response
        };

        public UpdateBillingMethodError(ErrorCode code) : base(code, allPossibleErrors) { }

        protected override List<ResponseError> GenerateAllPossibleResponseErrors()
        {
            return allPossibleErrors;
        }

        protected override List<ResponseError> GenerateResponseErrors(ErrorCode code)
        {
            List<ResponseError> responseErrors = new List<ResponseError>();
            // Each known code maps to its static entry in a one-entry list; for example, 110123
            // yields CreditCardExpired.
            if (code != null)
            {
                switch (code.m_code)
                {
                    case REQUEST_RECEIVED_BUT_UPDATE_FAILED:
                        responseErrors.Add(RequestReceivedButUpdateFailed);
                        break;
                    case CREDIT_CARD_EXPIRED:
                        responseErrors.Add(CreditCardExpired);
                        break;
                    case INVALID_INPUT:
                        responseErrors.Add(InvalidInput);
                        break;
                    // This literal code maps to the shared RequestDidNotReceive200Response entry
                    // that allPossibleErrors also lists. Without this case, the code would fall to
                    // the default branch and come back as an undocumented error.
                    case 110114:
                        responseErrors.Add(SharedEndpointErrorResponseErrors.RequestDidNotReceive200Response);
                        break;
                    default:
                        responseErrors.Add(ResponseError.UndocumentedError(code.m_code));
                        break;
                }
            }
            else
            {
                // A null code is only logged through Unity and leaves the returned list empty.
                Debug.LogError("ErrorCode is null.");
            }
            return responseErrors;
        }
    }
}

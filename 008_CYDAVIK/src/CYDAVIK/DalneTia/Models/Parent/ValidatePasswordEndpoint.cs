/*
 * Holds the reply to a password check as a single valid flag and maps failures through
 * ValidatePasswordError. That class knows one code, 100000 for invalid input, and wraps any other
 * as undocumented.
 */
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.DalneTia.Models.Parent
{
    public class ValidatePassword : Payload
    {
        /// <summary>
        /// Stays false when the JSON lacks the valid key, which reads the same as an explicit
        /// false.
        /// </summary>
        [JsonProperty("valid")]
        public bool valid;

        public ValidatePassword() : base() { }

        public override string ToString()
        {
            return string.Format("[ValidatePassword] valid:{0}", valid);
        }

        public override IEndpointError GetErrorObject()
        {
            return new ValidatePasswordError(m_error);
        }
    }

    public class ValidatePasswordError : EndpointError
    {
        private const int INVALID_INPUT = 100000;

        private const string INVALID_INPUT_MESSAGE = "Input is invalid (bad formatting or no arguments supplied).";

        /// <summary>
        /// Declared before allPossibleErrors so that the list initializer reads an already built
        /// instance.
        /// </summary>
        private static readonly ResponseError InvalidInput = new ResponseError(INVALID_INPUT, INVALID_INPUT_MESSAGE);

        private static List<ResponseError> allPossibleErrors = new List<ResponseError>
            {
                InvalidInput
            };
        public ValidatePasswordError(ErrorCode code) : base(code, allPossibleErrors) { }

        protected override List<ResponseError> GenerateAllPossibleResponseErrors()
        {
            return allPossibleErrors;
        }

        protected override List<ResponseError> GenerateResponseErrors(ErrorCode code)
        {
            List<ResponseError> responseErrors = new List<ResponseError>();
            // Gives exactly one entry for a non-null code and none for a null one, which is only
            // logged.
            if (code != null)
            {
                switch (code.m_code)
                {
                    case INVALID_INPUT:
                        responseErrors.Add(InvalidInput);
                        break;
                    default:
                        responseErrors.Add(ResponseError.UndocumentedError(code.m_code));
                        break;
                }
            }
            else
            {
                Debug.LogError("ErrorCode is null.");
            }
            return responseErrors;
        }
    }
}

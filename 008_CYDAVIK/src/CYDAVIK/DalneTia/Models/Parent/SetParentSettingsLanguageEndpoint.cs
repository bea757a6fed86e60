/*
 * Holds the reply to a request that sets the parent settings language, sent under the JSON key
 * parent_settings_lang, and maps its error code through SetParentSettingsLanguageError. That error
 * class knows one code and wraps any other through ResponseError.UndocumentedError.
 */
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.DalneTia.Models.Parent
{
    public class SetParentSettingsLanguage : Payload
    {
        [JsonProperty("parent_settings_lang")]
        public string newLanguage;

        public SetParentSettingsLanguage() : base() { }

        public override string ToString()
        {
            return string.Format("[SetParentSettingsLanguage] newLanguage:{0}", newLanguage);
        }

        /// <summary>
        /// Builds a new error object from m_error on each call; m_error comes from Payload.
        /// </summary>
        public override IEndpointError GetErrorObject()
        {
            return new SetParentSettingsLanguageError(m_error);
        }
    }

    public class SetParentSettingsLanguageError : EndpointError
    {
        private const int BAD_LANGUAGE_PARAMETER = 1101123;

        private const string BAD_LANGUAGE_PARAMETER_MESSAGE = "Language not allowed for the current domain.";

        /// <summary>
        /// Declared above allPossibleErrors so that the list initializer sees it already built.
        /// </summary>
        private static readonly ResponseError BadLanguageParameter = new ResponseError(BAD_LANGUAGE_PARAMETER, BAD_LANGUAGE_PARAMETER_MESSAGE);

        private static List<ResponseError> allPossibleErrors = new List<ResponseError>
            {
                BadLanguageParameter
            };

        public SetParentSettingsLanguageError(ErrorCode code) : base(code, allPossibleErrors) { }

        protected override List<ResponseError> GenerateAllPossibleResponseErrors()
        {
            return allPossibleErrors;
        }

        protected override List<ResponseError> GenerateResponseErrors(ErrorCode code)
        {
            List<ResponseError> responseErrors = new List<ResponseError>();
            // A null code is only logged and gives an empty list. Otherwise the list holds exactly
            // one entry: BadLanguageParameter for 1101123, or an undocumented error for any other
            // value.
            if (code != null)
            {
                switch (code.m_code)
                {
                    case BAD_LANGUAGE_PARAMETER:
                        responseErrors.Add(BadLanguageParameter);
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

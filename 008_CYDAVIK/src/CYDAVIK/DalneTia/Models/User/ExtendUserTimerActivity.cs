/*
 * Holds the success flag returned when a user's timer activity is extended, and builds the
 * matching error object. ExtendUserTimerActivityError knows no specific codes, so it wraps any
 * non-null code in one undocumented ResponseError. For a null code it logs through Unity and
 * returns an empty list.
 */
using System.Collections.Generic;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.DalneTia.Models.User
{
    public class ExtendUserTimerActivity : Payload
    {
        /// <summary>
        /// Stays false when the reply omits the success key, since a bool field keeps its default.
        /// </summary>
        [JsonProperty("success")]
        public bool success;

        public ExtendUserTimerActivity() { }

        public override string ToString()
        {
            return string.Format("[ExtendUserTimerActivity] success:{0}", success);
        }
        public override IEndpointError GetErrorObject()
        {
            return new ExtendUserTimerActivityError(m_error);
        }
    }

    public class ExtendUserTimerActivityError : EndpointError
    {
        private static List<ResponseError> allPossibleErrors = new List<ResponseError>();

        public ExtendUserTimerActivityError(ErrorCode code) : base(code, allPossibleErrors) { }

        protected override List<ResponseError> GenerateAllPossibleResponseErrors()
        {
            return allPossibleErrors;
        }

        protected override List<ResponseError> GenerateResponseErrors(ErrorCode code)
        {
            List<ResponseError> errors = new List<ResponseError>();
            if (code != null)
            {
                errors.Add(ResponseError.UndocumentedError(code.m_code));
            }
            else
            {
                UnityEngine.Debug.LogError("ErrorCode is null.");
            }
            return errors;
        }
    }
}

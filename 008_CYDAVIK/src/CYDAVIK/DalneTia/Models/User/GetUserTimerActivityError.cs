/*
 * Wraps an error code from the user timer activity request. With no documented errors, the shared
 * empty list is passed to the base class, and any code becomes a single undocumented response
 * error.
 */
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Models.User
{
    /// <summary>
    /// No error codes are documented for the timer reply; every code is reported as undocumented.
    /// </summary>
    public class GetUserTimerActivityError : EndpointError
    {
        /// <summary>
        /// Never filled, so it stays empty and is shared by every instance.
        /// </summary>
        private static List<ResponseError> allPossibleErrors = new List<ResponseError>();

        public GetUserTimerActivityError(ErrorCode code) : base(code, allPossibleErrors) { }

        protected override List<ResponseError> GenerateAllPossibleResponseErrors()
        {
            return allPossibleErrors;
        }

        protected override List<ResponseError> GenerateResponseErrors(ErrorCode code)
        {
            List<ResponseError> errors = new List<ResponseError>();
            // A null code is logged and gives an empty list instead of an error entry.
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

/*
 * Holds the reply to a password change, which carries a Cookies object with two string values,
 * plog and ulog, read from the JSON key cookies. Failures become ResponseError lists through
 * UpdateAccountPasswordError. That class recognises an incorrect current password and a new
 * password that fails the requirements, and wraps any other code as undocumented.
 */
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.DalneTia.Models.Parent
{
    public class UpdateAccountPassword : Payload
    {
        /// <summary>
        /// Null when the reply has no cookies key.
        /// </summary>
        [JsonProperty("cookies")]
        public Cookies cookies;

        public UpdateAccountPassword() : base() { }

        /// <summary>
        /// Formats both cookies and m_error; either prints as empty when null,
        /// such as on a reply without cookies.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[UpdateAccountPassword] cookies:{0}\n[UpdateAccountPasswordErrorCode] m_error:{1}",
                cookies,
                m_error);
        }

        /// <summary>
        /// Creates a new error object on each call, built from the m_error field inherited from
        /// Payload.
        /// </summary>
        public override IEndpointError GetErrorObject()
        {
            return new UpdateAccountPasswordError(m_error);
        }
    }
    public class Cookies
    {
        [JsonProperty("plog")]
        public string plog;

        [JsonProperty("ulog")]
        public string ulog;

        public Cookies() { }

        public override string ToString()
        {
            // Null values print as empty text, as string.Format does for null arguments.
            return string.Format("[Cookies] plog:{0}, ulog:{1}", plog, ulog);
        }
    }

    public class UpdateAccountPasswordError : EndpointError
    {
        private const int INCORRECT_CURRENT_PASSWORD = 110120;
        private const int NEW_PASSWORD_DOES_NOT_MEET_REQUIREMENTS = 110121;

        private const string INCORRECT_CURRENT_PASSWORD_MESSAGE = "Incorrect current password.";
        private const string NEW_PASSWORD_DOES_NOT_MEET_REQUIREMENTS_MESSAGE = "New password does not meet requirements.";

        /// <summary>
        /// These two must stay above allPossibleErrors, whose initializer reads them in declaration
        /// order.
        /// </summary>
        private static readonly ResponseError IncorrectCurrentPassword = new ResponseError(INCORRECT_CURRENT_PASSWORD, INCORRECT_CURRENT_PASSWORD_MESSAGE);
        private static readonly ResponseError NewPasswordDoesNotMeetRequirements = new ResponseError(NEW_PASSWORD_DOES_NOT_MEET_REQUIREMENTS, NEW_PASSWORD_DOES_NOT_MEET_REQUIREMENTS_MESSAGE);

        private static List<ResponseError> allPossibleErrors = new List<ResponseError>
            {
                IncorrectCurrentPassword,
                NewPasswordDoesNotMeetRequirements
            };
        public UpdateAccountPasswordError(ErrorCode code) : base(code, allPossibleErrors) { }

        protected override List<ResponseError> GenerateAllPossibleResponseErrors()
        {
            // The static list is returned by reference, so changes made by a caller reach every
            // instance.
            return allPossibleErrors;
        }

        protected override List<ResponseError> GenerateResponseErrors(ErrorCode code)
        {
            List<ResponseError> responseErrors = new List<ResponseError>();
            // 110120 yields IncorrectCurrentPassword, 110121 yields
            // NewPasswordDoesNotMeetRequirements, and any other code yields one undocumented
            // entry. A null code is logged and returns an empty list.
            if (code != null)
            {
                switch (code.m_code)
                {
                    case INCORRECT_CURRENT_PASSWORD:
                        responseErrors.Add(IncorrectCurrentPassword);
                        break;
                    case NEW_PASSWORD_DOES_NOT_MEET_REQUIREMENTS:
                        responseErrors.Add(NewPasswordDoesNotMeetRequirements);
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

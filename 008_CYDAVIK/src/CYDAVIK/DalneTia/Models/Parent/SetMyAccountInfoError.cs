/*
 * Turns a server error code from the account-info update call into a list of ResponseError
 * entries. Four known codes each map to one shared static ResponseError, and any other code is
 * wrapped by ResponseError.UndocumentedError. A null code is logged and yields an empty list. The
 * same static list of the four known errors goes to the base constructor and is also returned by
 * GenerateAllPossibleResponseErrors.
 */
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.DalneTia.Models.Parent
{
    public class SetMyAccountInfoError : EndpointError
    {
        private const int INVALID_EMAIL_FORMAT = 110147;
        private const int INVALID_FIELD_SUBMITTED = 110149;
        private const int EMAIL_NOT_UNIQUE_TO_DATABASE = 110150;
        private const int PHONE_NOT_UNIQUE_TO_DATABASE = 110151;

        private const string INVALID_EMAIL_FORMAT_MESSAGE = "Invalid email format.";
        private const string INVALID_FIELD_SUBMITTED_MESSAGE = "Invalid field submitted.";
        private const string EMAIL_NOT_UNIQUE_TO_DATABASE_MESSAGE = "Email not unique to database.";
        private const string PHONE_NOT_UNIQUE_TO_DATABASE_MESSAGE = "Phone not unique to database.";

        /// <summary>
        /// These must stay declared above allPossibleErrors, because static initializers run in
        /// textual order; moved below it, they would put nulls into the list.
        /// </summary>
        private static readonly ResponseError InvalidEmailFormat = new ResponseError(INVALID_EMAIL_FORMAT, INVALID_EMAIL_FORMAT_MESSAGE);
        private static readonly ResponseError InvalidFieldSubmitted = new ResponseError(INVALID_FIELD_SUBMITTED, INVALID_FIELD_SUBMITTED_MESSAGE);
        private static readonly ResponseError EmailNotUniqueToDatabase = new ResponseError(EMAIL_NOT_UNIQUE_TO_DATABASE, EMAIL_NOT_UNIQUE_TO_DATABASE_MESSAGE);
        private static readonly ResponseError PhoneNotUniqueToDatabase = new ResponseError(PHONE_NOT_UNIQUE_TO_DATABASE, PHONE_NOT_UNIQUE_TO_DATABASE_MESSAGE);

        /// <summary>
        /// One list instance is shared by every SetMyAccountInfoError. Adding an error means adding
        /// it here and adding a matching case in GenerateResponseErrors.
        /// </summary>
        private static List<ResponseError> allPossibleErrors = new List<ResponseError>
            {
                InvalidEmailFormat,
                InvalidFieldSubmitted,
                EmailNotUniqueToDatabase,
                PhoneNotUniqueToDatabase
            };

        public SetMyAccountInfoError(ErrorCode code) : base(code, allPossibleErrors) { }

        protected override List<ResponseError> GenerateAllPossibleResponseErrors()
        {
            // Returns the shared static list itself rather than a copy, so any change a caller
            // makes to it is seen by all instances.
            return allPossibleErrors;
        }

        protected override List<ResponseError> GenerateResponseErrors(ErrorCode code)
        {
            List<ResponseError> responseErrors = new List<ResponseError>();
            // The result holds at most one entry. For example, a code of 110150 yields just
            // EmailNotUniqueToDatabase, while 999 yields UndocumentedError(999).
            if (code != null)
            {
                switch (code.m_code)
                {
                    case INVALID_EMAIL_FORMAT:
                        responseErrors.Add(InvalidEmailFormat);
                        break;
                    case INVALID_FIELD_SUBMITTED:
                        responseErrors.Add(InvalidFieldSubmitted);
                        break;
                    case EMAIL_NOT_UNIQUE_TO_DATABASE:
                        responseErrors.Add(EmailNotUniqueToDatabase);
                        break;
                    case PHONE_NOT_UNIQUE_TO_DATABASE:
                        responseErrors.Add(PhoneNotUniqueToDatabase);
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

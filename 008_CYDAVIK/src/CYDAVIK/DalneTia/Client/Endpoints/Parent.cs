/*
 * Maps each parent-side operation to a fixed endpoint name and an argument array, then hands both
 * to EndpointRequest, which handles serialization, the progress indicator and error routing. Calls
 * without input pass null arguments, which go out as an empty array. The others put their inputs
 * into the array in a fixed order, and that order is the order the server reads them in. Each
 * callback receives the typed payload for its endpoint. Every method defaults
 * autoManageProgressIndicator to false, so the indicator stays hidden unless the caller asks for
 * it.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Client.Endpoints
{
    /// <summary>
    /// Client of the parent account endpoints (account, billing, children, settings, password).
    /// MasterUserDataManager caches what these return for the parent pages.
    /// </summary>
    public static class Parent
    {
        /// <summary>
        /// Endpoint names are sent exactly as written here and must match the server's names
        /// character for character.
        /// </summary>
        private const string GET_PARENT_SETTINGS_LANGUAGE_ENDPOINT = "parent_get_settings_language";
        private const string SET_PARENT_SETTINGS_LANGUAGE_ENDPOINT = "parent_set_settings_language";
        private const string GET_BILLING_INFO_ENDPOINT = "parent_get_billing_info";
        private const string GET_MY_ACCOUNT_INFO_ENDPOINT = "parent_get_my_account_info";
        private const string SET_MY_ACCOUNT_INFO_ENDPOINT = "parent_set_my_account_info";
        private const string GET_SUBSCRIPTION_INFO_ENDPOINT = "parent_get_subscription_info";
        private const string GET_TRANSACTION_HISTORY_ENDPOINT = "parent_get_transaction_history";
        private const string UPDATE_ACCOUNT_PASSWORD_ENDPOINT = "parent_update_account_password";
        private const string UPDATE_BILLING_METHOD_ENDPOINT = "parent_update_billing_method";
        private const string DELETE_CHILD_ENDPOINT = "parent_delete_child";
        private const string GET_CHILDREN_INFO_ENDPOINT = "parent_get_children_info";
        private const string GET_USER_SETTINGS_ENDPOINT = "parent_get_user_settings";
        private const string SET_USER_SETTINGS_ENDPOINT = "parent_set_user_settings";
        private const string RESET_CHILD_PATH_ENDPOINT = "parent_reset_child_path";
        private const string VALIDATE_PASSWORD_ENDPOINT = "parent_validate_password";
        private const string GET_FAQ_CONTENT_ENDPOINT = "parent_get_faq_content";
        private const string GET_FEEDBACK_URL_ENDPOINT = "parent_get_feedback_url";

        /// <summary>
        /// Tag sent as the first argument of the billing method update, telling which method any
        /// further arguments describe.
        /// </summary>
        private const string BILLING_METHOD_CREDIT_CARD = "credit_card";
        private const string BILLING_METHOD_PAYPAL = "paypal";

        public static void GetParentSettingsLanguage(Action<GetParentSettingsLanguage> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            // The null arguments become an empty JSON array inside EndpointRequest.Send.
            EndpointRequest.Send(GET_PARENT_SETTINGS_LANGUAGE_ENDPOINT, null, callback, errorCallback, autoManageProgressIndicator);
        }

        public static void SetParentSettingsLanguage(string language, Action<SetParentSettingsLanguage> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false, Action onFailure = null, Action onTimeout = null)
        {
            // Only this call passes failure and timeout callbacks through. Every other method
            // leaves them null, so a failure or timeout there reaches errorCallback as a
            // RequestFailedError.
            EndpointRequest.Send(SET_PARENT_SETTINGS_LANGUAGE_ENDPOINT, new object[] { language }, callback, errorCallback, autoManageProgressIndicator, onFailure, onTimeout);
        }

        public static void GetBillingInfo(Action<GetBillingInfo> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            EndpointRequest.Send(GET_BILLING_INFO_ENDPOINT, null, callback, errorCallback, autoManageProgressIndicator);
        }

        public static void GetMyAccountInfo(Action<GetMyAccountInfo> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            EndpointRequest.Send(GET_MY_ACCOUNT_INFO_ENDPOINT, null, callback, errorCallback, autoManageProgressIndicator);
        }

        public static void GetSubscriptionInfo(Action<GetSubscriptionInfo> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            EndpointRequest.Send(GET_SUBSCRIPTION_INFO_ENDPOINT, null, callback, errorCallback, autoManageProgressIndicator);
        }

        public static void GetTransactionHistory(Action<GetTransactionHistory> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            EndpointRequest.Send(GET_TRANSACTION_HISTORY_ENDPOINT, null, callback, errorCallback, autoManageProgressIndicator);
        }

        /// <summary>
        /// A null email or phone is left unchanged by the server.
        /// </summary>
        public static void SetMyAccountInfo(string email, string phone, Action<SetMyAccountInfo> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            // Both slots are always sent, with null in the slot not being changed;
            // SetMyAccountInfo(null, "x") sends [null, "x"].
            EndpointRequest.Send(SET_MY_ACCOUNT_INFO_ENDPOINT, new object[] { email, phone }, callback, errorCallback, autoManageProgressIndicator);
        }

        public static void SetMyAccountInfoEmailOnly(string email, Action<SetMyAccountInfo> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            // Email-only variant: the phone slot goes out as null, so the array is [email, null].
            SetMyAccountInfo(email, null, callback, errorCallback, autoManageProgressIndicator);
        }

        public static void SetMyAccountInfoPhoneOnly(string phone, Action<SetMyAccountInfo> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            // Phone-only variant: the email slot goes out as null, so the array is [null, phone].
            SetMyAccountInfo(null, phone, callback, errorCallback, autoManageProgressIndicator);
        }

        public static void UpdateAccountPassword(string currentPassword, string newPassword, Action<UpdateAccountPassword> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            // The array is [currentPassword, newPassword]; the server reads them in that order.
            EndpointRequest.Send(UPDATE_ACCOUNT_PASSWORD_ENDPOINT, new object[] { currentPassword, newPassword }, callback, errorCallback, autoManageProgressIndicator);
        }

        public static void UpdateBillingMethodForCreditCard(string nameOnCard, string cardNumber, int cardExpirationMonth, int cardExpirationYear, int cardSecurityCode, int cardZipCode, Action<UpdateBillingMethod> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            // The card is serialized as a JSON object with these keys and sent as the second
            // element after the method tag, giving ["credit_card", {"name_on_card": ...,
            // "card_number": ..., ...}]. The expiry, security code and zip code go out as JSON
            // numbers, while the card number stays a string.
            Dictionary<string, object> card = new Dictionary<string, object>
            {
                { "name_on_card", nameOnCard },
                { "card_number", cardNumber },
                { "expiration_month", cardExpirationMonth },
                { "expiration_year", cardExpirationYear },
                { "security_code", cardSecurityCode },
                { "zip_code", cardZipCode }
            };
            EndpointRequest.Send(UPDATE_BILLING_METHOD_ENDPOINT, new object[] { BILLING_METHOD_CREDIT_CARD, card }, callback, errorCallback, autoManageProgressIndicator);
        }

        public static void UpdateBillingMethodForPayPal(Action<UpdateBillingMethod> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            // This billing method sends only its tag, so the array has one element and no details
            // object.
            EndpointRequest.Send(UPDATE_BILLING_METHOD_ENDPOINT, new object[] { BILLING_METHOD_PAYPAL }, callback, errorCallback, autoManageProgressIndicator);
        }

        public static void DeleteChild(string childMemberID, Action<DeleteChild> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            // The id is sent as a string, the sole element of the array.
            EndpointRequest.Send(DELETE_CHILD_ENDPOINT, new object[] { childMemberID }, callback, errorCallback, autoManageProgressIndicator);
        }

        public static void DeleteChild(int childMemberID, Action<DeleteChild> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            // The int overload turns the id into its decimal string and reuses the string version,
            // so the server gets the same shape either way: 42 goes out as ["42"].
            DeleteChild(childMemberID.ToString(), callback, errorCallback, autoManageProgressIndicator);
        }

        public static void GetChildrenInfo(Action<GetChildrenInfo> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            // No input, so this sends an empty argument array and relies on the account the
            // request is made for.
            EndpointRequest.Send(GET_CHILDREN_INFO_ENDPOINT, null, callback, errorCallback, autoManageProgressIndicator);
        }

        public static void GetUserSettings(List<string> memberIDs, Action<GetUserSettings> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            // A null list is replaced by an empty one, so the server receives [[]] rather than
            // [null].
            EndpointRequest.Send(GET_USER_SETTINGS_ENDPOINT, new object[] { memberIDs ?? new List<string>() }, callback, errorCallback, autoManageProgressIndicator);
        }

        /// <summary>
        /// The input writes its own JSON array of arguments.
        /// </summary>
        public static void SetUserSettings(IEndpointInput input, Action<SetUserSettings> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            // SendRaw skips serialization, so input must not be null, since ToJsonString is called
            // on it directly. Its string must already be a JSON array.
            EndpointRequest.SendRaw(SET_USER_SETTINGS_ENDPOINT, input.ToJsonString(), callback, errorCallback, autoManageProgressIndicator);
        }

        public static void ResetChildPath(int childMemberID, Action<ResetChildPath> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            // As with DeleteChild, the int id is converted to a string before sending, so 7 goes
            // out as ["7"].
            EndpointRequest.Send(RESET_CHILD_PATH_ENDPOINT, new object[] { childMemberID.ToString() }, callback, errorCallback, autoManageProgressIndicator);
        }

        /// <summary>
        /// The parent password gate; the answer says whether the password is the account's.
        /// </summary>
        public static void ValidatePassword(string password, Action<ValidatePassword> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            // The password is the only element of the argument array.
            EndpointRequest.Send(VALIDATE_PASSWORD_ENDPOINT, new object[] { password }, callback, errorCallback, autoManageProgressIndicator);
        }

        public static void GetFAQContent(string language, Action<GetFAQContent> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            // The language string is the sole argument. GetFeedbackURL sends the same one-element
            // shape to its own endpoint, so both methods take the same language value.
            EndpointRequest.Send(GET_FAQ_CONTENT_ENDPOINT, new object[] { language }, callback, errorCallback, autoManageProgressIndicator);
        }

        public static void GetFeedbackURL(string language, Action<FeedbackURL> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            EndpointRequest.Send(GET_FEEDBACK_URL_ENDPOINT, new object[] { language }, callback, errorCallback, autoManageProgressIndicator);
        }
    }
}

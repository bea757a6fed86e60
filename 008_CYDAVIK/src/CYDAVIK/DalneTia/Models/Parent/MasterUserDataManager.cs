/*
 * Client-side cache for the parent account area. Each public request method sends one endpoint
 * request and wraps the caller's callback, so the response payload is first stored in a matching
 * field and then handed on. OnEndpointResponse is the shared step that keeps the last non-null
 * payload for each request kind, and the read-only properties expose those cached objects. The
 * constructor seeds every cache except the two feedback URLs with an empty instance, so reads
 * before any response see defaults rather than null. Language ties several members together:
 * SelectedParentLangauge reads the cached language, FeedbackUrl picks a cached URL from it, and
 * the FAQ and feedback getters come in a default-language and a localized-language pair.
 */
using System;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.DalneTia.Client.Endpoints;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.DalneTia.Models.Parent
{
    public class MasterUserDataManager
    {
        /// <summary>
        /// There is one cache field per request kind. Each is replaced whenever its endpoint
        /// returns a non-null payload and is read through the matching property below.
        /// </summary>
        private SetParentSettingsLanguage setParentSettingsLanguage;
        private GetParentSettingsLanguage getParentSettingsLanguage;
        private GetBillingInfo getBillingInfo;
        private GetMyAccountInfo getMyAccountInfo;
        private GetSubscriptionInfo getSubscriptionInfo;
        private GetTransactionHistory getTransactionHistory;
        private SetMyAccountInfo setMyAccountInfo;
        private UpdateAccountPassword updateAccountPassword;
        private UpdateBillingMethod updateBillingMethod;
        private DeleteChild deleteChild;
        private GetChildrenInfo getChildrenInfo;
        private GetUserSettings getUserSettings;
        private ResetChildPath resetChildPath;
        private SetUserSettings setUserSettings;
        private ValidatePassword validatePassword;
        /// <summary>
        /// The FAQ and feedback caches come in pairs, one fetched with AppData.DefaultLanguage and
        /// one with AppData.LocalizedLanguage, so both languages stay available at the same time.
        /// </summary>
        private GetFAQContent getDefaultLanguageFAQContent;
        private GetFAQContent getLocalizedLanguageFAQContent;
        /// <summary>
        /// Unlike the other fields, the two feedback URL caches are not created in the constructor
        /// and stay null until their endpoint first returns a payload.
        /// </summary>
        private FeedbackURL defaultFeedbackUrl;
        private FeedbackURL localizedFeedbackUrl;

        /// <summary>
        /// The properties return the cached object itself. A caller that keeps the reference still
        /// holds the old object after a later response assigns a new one to the field.
        /// </summary>
        public SetParentSettingsLanguage SetParentSettingsLanguageData
        {
            get { return setParentSettingsLanguage; }
        }

        public GetParentSettingsLanguage GetParentSettingsLanguageData
        {
            get { return getParentSettingsLanguage; }
        }

        public GetBillingInfo GetBillingInfoData
        {
            get { return getBillingInfo; }
        }

        public GetMyAccountInfo GetMyAccountInfoData
        {
            get { return getMyAccountInfo; }
        }

        public GetSubscriptionInfo GetSubscriptionInfoData
        {
            get { return getSubscriptionInfo; }
        }

        public GetTransactionHistory GetTransactionHistoryData
        {
            get { return getTransactionHistory; }
        }

        public SetMyAccountInfo SetMyAccountInfoData
        {
            get { return setMyAccountInfo; }
        }

        public UpdateAccountPassword UpdateAccountPasswordData
        {
            get { return updateAccountPassword; }
        }

        public UpdateBillingMethod UpdateBillingMethodData
        {
            get { return updateBillingMethod; }
        }

        public DeleteChild DeleteChildData
        {
            get { return deleteChild; }
        }

        public GetChildrenInfo GetChildrenInfoData
        {
            get { return getChildrenInfo; }
        }

        public GetUserSettings GetUserSettingsData
        {
            get { return getUserSettings; }
        }

        public ResetChildPath ResetChildPathData
        {
            get { return resetChildPath; }
        }

        public SetUserSettings SetUserSettingsData
        {
            get { return setUserSettings; }
        }

        public ValidatePassword ValidatePasswordData
        {
            get { return validatePassword; }
        }

        public GetFAQContent GetDefaultLanguageFAQContentData
        {
            get { return getDefaultLanguageFAQContent; }
        }

        public GetFAQContent GetLocalizedLanguageFAQContentData
        {
            get { return getLocalizedLanguageFAQContent; }
        }

        /// <summary>
        /// Chooses between the two cached feedback URLs by the parent language, and returns an
        /// empty string while the chosen one has not arrived yet.
        /// </summary>
        public string FeedbackUrl
        {
            get
            {
                FeedbackURL selectedFeedbackUrl = null;
                var locale = SelectedParentLangauge;
                // This is a substring test, not an equality test. Any code containing "en" picks
                // the default URL, "es" picks the localized one, and a null or empty locale falls
                // back to the default.
                if (string.IsNullOrEmpty(locale) || locale.Contains("en"))
                {
                    selectedFeedbackUrl = DefaultFeedbackUrl;
                }
                else
                {
                    selectedFeedbackUrl = LocalizedFeedbackUrl;
                }

                // Both feedback fields start out null, so until GetDefaultFeedbackUrl or
                // GetLocalizedFeedbackUrl delivers a payload this returns string.Empty.
                if (selectedFeedbackUrl != null)
                {
                    return selectedFeedbackUrl.feedbackURL;
                }
                return string.Empty;
            }
        }

        public FeedbackURL DefaultFeedbackUrl
        {
            get { return defaultFeedbackUrl; }
        }

        public FeedbackURL LocalizedFeedbackUrl
        {
            get { return localizedFeedbackUrl; }
        }

        /// <summary>
        /// Fires eleven read requests, each with null for both callbacks. The only lasting effect
        /// is on the cache fields, and no result or error comes back to the caller. Callers that
        /// need a value should call the individual getter with their own callback.
        /// </summary>
        public void CallAllGetterEndpoints(string currentMemberID)
        {
            GetParentSettingsLanguage(null, null);
            GetBillingInfo(null, null);
            GetMyAccountInfo(null, null);
            GetSubscriptionInfo(null, null);
            GetTransactionHistory(null, null);
            GetChildrenInfo(null, null);
            // GetAllUserSettings needs two requests in sequence, family info and then settings,
            // before getUserSettings is filled.
            GetAllUserSettings(null, null);
            GetDefaultLanguageFAQContent(null, null);
            GetLocalizedLanguageFAQContent(null, null);
            GetDefaultFeedbackUrl(null, null);
            GetLocalizedFeedbackUrl(null, null);
        }

        public string SelectedParentLangauge
        {
            get
            {
                // The language is read from the cached settings object, and the market-based
                // fallbacks below apply only when that cache is null.
                if (getParentSettingsLanguage != null)
                {
                    return getParentSettingsLanguage.currentLanguage;
                }
                else if (AppData.Market != MarketInfo.US)
                {
                    // Outside the US market the fallback is the default language, while the US
                    // branch below uses the localized language. Both are converted with
                    // LanguageConverter.ToCydavikCode before being returned.
                    return LanguageConverter.ToCydavikCode(AppData.DefaultLanguage);
                }
                else
                {
                    return LanguageConverter.ToCydavikCode(AppData.LocalizedLanguage);
                }
            }
            set
            {
                // When there is no cached settings object to write into, the assigned value is
                // dropped.
                if (getParentSettingsLanguage != null)
                {
                    getParentSettingsLanguage.currentLanguage = value;
                }
            }
        }

        /// <summary>
        /// Every request-backed cache except the feedback URLs gets a fresh instance here, so the
        /// Data properties can be read before any request returns.
        /// </summary>
        public MasterUserDataManager()
        {
            setParentSettingsLanguage = new SetParentSettingsLanguage();
            getParentSettingsLanguage = new GetParentSettingsLanguage();
            getBillingInfo = new GetBillingInfo();
            getMyAccountInfo = new GetMyAccountInfo();
            getSubscriptionInfo = new GetSubscriptionInfo();
            getTransactionHistory = new GetTransactionHistory();
            setMyAccountInfo = new SetMyAccountInfo();
            updateAccountPassword = new UpdateAccountPassword();
            updateBillingMethod = new UpdateBillingMethod();
            deleteChild = new DeleteChild();
            getChildrenInfo = new GetChildrenInfo();
            getUserSettings = new GetUserSettings();
            resetChildPath = new ResetChildPath();
            setUserSettings = new SetUserSettings();
            validatePassword = new ValidatePassword();
            getDefaultLanguageFAQContent = new GetFAQContent();
            getLocalizedLanguageFAQContent = new GetFAQContent();

            // This must follow the creation of getParentSettingsLanguage, because the setter
            // writes into that object and would drop the value if it were still null. The seeded
            // language is replaced once GetParentSettingsLanguage caches a server payload.
            if (AppData.Market != MarketInfo.US)
            {
                SelectedParentLangauge = LanguageConverter.ToCydavikCode(AppData.DefaultLanguage);
            }
            else
            {
                SelectedParentLangauge = LanguageConverter.ToCydavikCode(AppData.LocalizedLanguage);
            }
        }

        /// <summary>
        /// Shared completion step. A non-null payload replaces the cached field through the ref
        /// parameter, and a null one leaves the previous cache in place. The caller's callback, if
        /// given, receives the payload exactly as delivered, null included.
        /// </summary>
        private void OnEndpointResponse<T>(T payload, ref T cachedPayload, Action<T> callback) where T : Payload
        {
            // Example: if billing info is already cached and a null response follows,
            // getBillingInfo keeps the old data while the callback receives null.
            if (payload != null)
            {
                cachedPayload = payload;
            }

            if (callback != null)
            {
                callback(payload);
            }
        }

        /// <summary>
        /// Write requests use the same wrapping as the reads, so this reply is kept in
        /// setParentSettingsLanguage. This write does not touch getParentSettingsLanguage, so
        /// SelectedParentLangauge keeps its old value until a later get or an explicit assignment.
        /// Of these request methods, only this one forwards onFailure and onTimeout to the
        /// endpoint.
        /// </summary>
        public void SetParentSettingsLanguage(string language, Action<CYDAVIK.DalneTia.Models.Parent.SetParentSettingsLanguage> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false, Action onFailure = null, Action onTimeout = null)
        {
            Action<CYDAVIK.DalneTia.Models.Parent.SetParentSettingsLanguage> innerCallback = delegate(CYDAVIK.DalneTia.Models.Parent.SetParentSettingsLanguage payload)
            {
                OnEndpointResponse(payload, ref setParentSettingsLanguage, callback);
            };
            CYDAVIK.DalneTia.Client.Endpoints.Parent.SetParentSettingsLanguage(language, innerCallback, errorCallback, autoManageProgressIndicator, onFailure, onTimeout);
        }

        /// <summary>
        /// Before caching, the returned language code is converted and assigned to
        /// TranslationManager.instance.currentLanguage_parent_dashboard, so that translation
        /// setting follows the server's value.
        /// </summary>
        public void GetParentSettingsLanguage(Action<CYDAVIK.DalneTia.Models.Parent.GetParentSettingsLanguage> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {


            Action<CYDAVIK.DalneTia.Models.Parent.GetParentSettingsLanguage> innerCallback = delegate(CYDAVIK.DalneTia.Models.Parent.GetParentSettingsLanguage payload)
            {

                if (payload != null)
                {
                    // A failure in the conversion or in the TranslationManager assignment is
                    // logged and swallowed, so the payload is still cached and the callback still
                    // runs.
                    try
                    {
                        var language_current_level_name = LanguageConverter.ToLanguageFromCydavikCode(payload.currentLanguage);

                        TranslationManager.instance.currentLanguage_parent_dashboard = language_current_level_name;

                    }
                    catch (Exception ex)
                    {
                        Debug.LogException(ex);
                        // Swallow exception and continue
                    }
                }

                OnEndpointResponse(payload, ref getParentSettingsLanguage, callback);
            };
            CYDAVIK.DalneTia.Client.Endpoints.Parent.GetParentSettingsLanguage(innerCallback, errorCallback, autoManageProgressIndicator);
        }

        /// <summary>
        /// The plain getters below follow one pattern. They wrap the callback so that
        /// OnEndpointResponse caches the payload in the matching field, then pass the wrapper and
        /// errorCallback to the endpoint of the same name.
        /// </summary>
        public void GetBillingInfo(Action<CYDAVIK.DalneTia.Models.Parent.GetBillingInfo> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            Action<CYDAVIK.DalneTia.Models.Parent.GetBillingInfo> innerCallback = delegate(CYDAVIK.DalneTia.Models.Parent.GetBillingInfo payload)
            {
                OnEndpointResponse(payload, ref getBillingInfo, callback);
            };
            CYDAVIK.DalneTia.Client.Endpoints.Parent.GetBillingInfo(innerCallback, errorCallback, autoManageProgressIndicator);
        }

        public void GetMyAccountInfo(Action<CYDAVIK.DalneTia.Models.Parent.GetMyAccountInfo> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            Action<CYDAVIK.DalneTia.Models.Parent.GetMyAccountInfo> innerCallback = delegate(CYDAVIK.DalneTia.Models.Parent.GetMyAccountInfo payload)
            {
                OnEndpointResponse(payload, ref getMyAccountInfo, callback);
            };
            CYDAVIK.DalneTia.Client.Endpoints.Parent.GetMyAccountInfo(innerCallback, errorCallback, autoManageProgressIndicator);
        }

        public void GetSubscriptionInfo(Action<CYDAVIK.DalneTia.Models.Parent.GetSubscriptionInfo> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            Action<CYDAVIK.DalneTia.Models.Parent.GetSubscriptionInfo> innerCallback = delegate(CYDAVIK.DalneTia.Models.Parent.GetSubscriptionInfo payload)
            {
                OnEndpointResponse(payload, ref getSubscriptionInfo, callback);
            };
            CYDAVIK.DalneTia.Client.Endpoints.Parent.GetSubscriptionInfo(innerCallback, errorCallback, autoManageProgressIndicator);
        }

        public void GetTransactionHistory(Action<CYDAVIK.DalneTia.Models.Parent.GetTransactionHistory> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            Action<CYDAVIK.DalneTia.Models.Parent.GetTransactionHistory> innerCallback = delegate(CYDAVIK.DalneTia.Models.Parent.GetTransactionHistory payload)
            {
                OnEndpointResponse(payload, ref getTransactionHistory, callback);
            };
            CYDAVIK.DalneTia.Client.Endpoints.Parent.GetTransactionHistory(innerCallback, errorCallback, autoManageProgressIndicator);
        }

        /// <summary>
        /// The three account-info setters (phone only, email only and both) share setMyAccountInfo,
        /// so the field holds the non-null reply that reached OnEndpointResponse last.
        /// </summary>
        public void SetMyAccountInfoPhoneOnly(string phone, Action<CYDAVIK.DalneTia.Models.Parent.SetMyAccountInfo> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            Action<CYDAVIK.DalneTia.Models.Parent.SetMyAccountInfo> innerCallback = delegate(CYDAVIK.DalneTia.Models.Parent.SetMyAccountInfo payload)
            {
                OnEndpointResponse(payload, ref setMyAccountInfo, callback);
            };
            CYDAVIK.DalneTia.Client.Endpoints.Parent.SetMyAccountInfoPhoneOnly(phone, innerCallback, errorCallback, autoManageProgressIndicator);
        }

        public void SetMyAccountInfoEmailOnly(string email, Action<CYDAVIK.DalneTia.Models.Parent.SetMyAccountInfo> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            Action<CYDAVIK.DalneTia.Models.Parent.SetMyAccountInfo> innerCallback = delegate(CYDAVIK.DalneTia.Models.Parent.SetMyAccountInfo payload)
            {
                OnEndpointResponse(payload, ref setMyAccountInfo, callback);
            };
            CYDAVIK.DalneTia.Client.Endpoints.Parent.SetMyAccountInfoEmailOnly(email, innerCallback, errorCallback, autoManageProgressIndicator);
        }

        public void SetMyAccountInfo(string email, string phone, Action<CYDAVIK.DalneTia.Models.Parent.SetMyAccountInfo> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            Action<CYDAVIK.DalneTia.Models.Parent.SetMyAccountInfo> innerCallback = delegate(CYDAVIK.DalneTia.Models.Parent.SetMyAccountInfo payload)
            {
                OnEndpointResponse(payload, ref setMyAccountInfo, callback);
            };
            CYDAVIK.DalneTia.Client.Endpoints.Parent.SetMyAccountInfo(email, phone, innerCallback, errorCallback, autoManageProgressIndicator);
        }

        public void UpdateAccountPassword(string currentPassword, string newPassword, Action<CYDAVIK.DalneTia.Models.Parent.UpdateAccountPassword> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            Action<CYDAVIK.DalneTia.Models.Parent.UpdateAccountPassword> innerCallback = delegate(CYDAVIK.DalneTia.Models.Parent.UpdateAccountPassword payload)
            {
                OnEndpointResponse(payload, ref updateAccountPassword, callback);
            };
            CYDAVIK.DalneTia.Client.Endpoints.Parent.UpdateAccountPassword(currentPassword, newPassword, innerCallback, errorCallback, autoManageProgressIndicator);
        }

        /// <summary>
        /// The card details go straight to the endpoint. This class keeps only the returned
        /// UpdateBillingMethod payload, which the PayPal variant below also writes.
        /// </summary>
        public void UpdateBillingMethodForCreditCard(string nameOnCard, string cardNumber, int cardExpirationMonth, int cardExpirationYear, int cardSecurityCode, int cardZipCode, Action<CYDAVIK.DalneTia.Models.Parent.UpdateBillingMethod> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            Action<CYDAVIK.DalneTia.Models.Parent.UpdateBillingMethod> innerCallback = delegate(CYDAVIK.DalneTia.Models.Parent.UpdateBillingMethod payload)
            {
                OnEndpointResponse(payload, ref updateBillingMethod, callback);
            };
            CYDAVIK.DalneTia.Client.Endpoints.Parent.UpdateBillingMethodForCreditCard(nameOnCard, cardNumber, cardExpirationMonth, cardExpirationYear, cardSecurityCode, cardZipCode, innerCallback, errorCallback, autoManageProgressIndicator);
        }

        public void UpdateBillingMethodForPayPal(Action<CYDAVIK.DalneTia.Models.Parent.UpdateBillingMethod> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            Action<CYDAVIK.DalneTia.Models.Parent.UpdateBillingMethod> innerCallback = delegate(CYDAVIK.DalneTia.Models.Parent.UpdateBillingMethod payload)
            {
                OnEndpointResponse(payload, ref updateBillingMethod, callback);
            };
            CYDAVIK.DalneTia.Client.Endpoints.Parent.UpdateBillingMethodForPayPal(innerCallback, errorCallback, autoManageProgressIndicator);
        }

        /// <summary>
        /// The string and int overloads of DeleteChild reach different endpoint overloads but cache
        /// into the same deleteChild field.
        /// </summary>
        public void DeleteChild(string childMemberID, Action<CYDAVIK.DalneTia.Models.Parent.DeleteChild> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            Action<CYDAVIK.DalneTia.Models.Parent.DeleteChild> innerCallback = delegate(CYDAVIK.DalneTia.Models.Parent.DeleteChild payload)
            {
                OnEndpointResponse(payload, ref deleteChild, callback);
            };
            CYDAVIK.DalneTia.Client.Endpoints.Parent.DeleteChild(childMemberID, innerCallback, errorCallback, autoManageProgressIndicator);
        }

        public void DeleteChild(int childMemberID, Action<CYDAVIK.DalneTia.Models.Parent.DeleteChild> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            Action<CYDAVIK.DalneTia.Models.Parent.DeleteChild> innerCallback = delegate(CYDAVIK.DalneTia.Models.Parent.DeleteChild payload)
            {
                OnEndpointResponse(payload, ref deleteChild, callback);
            };
            CYDAVIK.DalneTia.Client.Endpoints.Parent.DeleteChild(childMemberID, innerCallback, errorCallback, autoManageProgressIndicator);
        }

        public void GetChildrenInfo(Action<CYDAVIK.DalneTia.Models.Parent.GetChildrenInfo> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            Action<CYDAVIK.DalneTia.Models.Parent.GetChildrenInfo> innerCallback = delegate(CYDAVIK.DalneTia.Models.Parent.GetChildrenInfo payload)
            {
                OnEndpointResponse(payload, ref getChildrenInfo, callback);
            };
            CYDAVIK.DalneTia.Client.Endpoints.Parent.GetChildrenInfo(innerCallback, errorCallback, autoManageProgressIndicator);
        }

        /// <summary>
        /// This method is private, so callers reach it through GetAllUserSettings, which collects
        /// the member IDs first.
        /// </summary>
        private void GetUserSettings(System.Collections.Generic.List<string> memberIDs, Action<CYDAVIK.DalneTia.Models.Parent.GetUserSettings> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            Action<CYDAVIK.DalneTia.Models.Parent.GetUserSettings> innerCallback = delegate(CYDAVIK.DalneTia.Models.Parent.GetUserSettings payload)
            {
                OnEndpointResponse(payload, ref getUserSettings, callback);
            };
            CYDAVIK.DalneTia.Client.Endpoints.Parent.GetUserSettings(memberIDs, innerCallback, errorCallback, autoManageProgressIndicator);
        }

        /// <summary>
        /// Two-step request: family info first, then settings for each member with a non-empty ID.
        /// A family-info error is logged and then passed to errorCallback. The settings request
        /// itself reports errors through errorCallback.
        /// </summary>
        public void GetAllUserSettings(Action<CYDAVIK.DalneTia.Models.Parent.GetUserSettings> successCallback, Action<IEndpointError> errorCallback, bool p_autoManageLoadingIndicator = false)
        {
            Action<CYDAVIK.DalneTia.Models.User.GetFamilyInfo> innerSuccessCallback = (payload) =>
            {
                // Example: members with IDs "12" and "" plus a null entry give ids = ["12"],
                // because null members and empty IDs are skipped.
                System.Collections.Generic.List<string> ids = new System.Collections.Generic.List<string>();
                foreach (var member in payload.memberInfo)
                {
                    if (member != null && !string.IsNullOrEmpty(member.id))
                        ids.Add(member.id);
                }

                // The settings request runs only after family info succeeds, and it is the step
                // that fills the getUserSettings cache.
                GetUserSettings(ids, successCallback, errorCallback, p_autoManageLoadingIndicator);
            };

            Action<IEndpointError> innerErrorCallback = (error) =>
            {
                // Every family-info error is logged, including when the caller passed no
                // errorCallback, as CallAllGetterEndpoints does.
                Debug.LogError("GetAllUserSettings encountered an error: " + error.ToString());
                if (errorCallback != null)
                {
                    errorCallback(error);
                }
            };

            CYDAVIK.DalneTia.Client.Endpoints.User.GetFamilyInfo(innerSuccessCallback, innerErrorCallback, p_autoManageLoadingIndicator);
        }

        /// <summary>
        /// Like DeleteChild, this keeps only the endpoint's reply, in its own field resetChildPath.
        /// </summary>
        public void ResetChildPath(int childMemberID, Action<CYDAVIK.DalneTia.Models.Parent.ResetChildPath> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            Action<CYDAVIK.DalneTia.Models.Parent.ResetChildPath> innerCallback = delegate(CYDAVIK.DalneTia.Models.Parent.ResetChildPath payload)
            {
                OnEndpointResponse(payload, ref resetChildPath, callback);
            };
            CYDAVIK.DalneTia.Client.Endpoints.Parent.ResetChildPath(childMemberID, innerCallback, errorCallback, autoManageProgressIndicator);
        }

        /// <summary>
        /// The settings to write arrive as an IEndpointInput and are passed through unchanged. This
        /// does not update the getUserSettings cache, so reading them back takes a later
        /// GetAllUserSettings.
        /// </summary>
        public void SetUserSettings(IEndpointInput input, Action<CYDAVIK.DalneTia.Models.Parent.SetUserSettings> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            Action<CYDAVIK.DalneTia.Models.Parent.SetUserSettings> innerCallback = delegate(CYDAVIK.DalneTia.Models.Parent.SetUserSettings payload)
            {
                OnEndpointResponse(payload, ref setUserSettings, callback);
            };
            CYDAVIK.DalneTia.Client.Endpoints.Parent.SetUserSettings(input, innerCallback, errorCallback, autoManageProgressIndicator);
        }

        /// <summary>
        /// Only the endpoint's reply is kept, in validatePassword, and the password itself is not
        /// stored by this class.
        /// </summary>
        public void ValidatePassword(string currentPassword, Action<CYDAVIK.DalneTia.Models.Parent.ValidatePassword> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            Action<CYDAVIK.DalneTia.Models.Parent.ValidatePassword> innerCallback = delegate(CYDAVIK.DalneTia.Models.Parent.ValidatePassword payload)
            {
                OnEndpointResponse(payload, ref validatePassword, callback);
            };
            CYDAVIK.DalneTia.Client.Endpoints.Parent.ValidatePassword(currentPassword, innerCallback, errorCallback, autoManageProgressIndicator);
        }

        /// <summary>
        /// The language code comes from AppData at call time, not from SelectedParentLangauge, so
        /// this fetches the default-language FAQ whatever language the parent has chosen.
        /// </summary>
        public void GetDefaultLanguageFAQContent(Action<CYDAVIK.DalneTia.Models.Parent.GetFAQContent> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            Action<CYDAVIK.DalneTia.Models.Parent.GetFAQContent> innerCallback = delegate(CYDAVIK.DalneTia.Models.Parent.GetFAQContent payload)
            {
                OnEndpointResponse(payload, ref getDefaultLanguageFAQContent, callback);
            };
            CYDAVIK.DalneTia.Client.Endpoints.Parent.GetFAQContent(LanguageConverter.ToCydavikCode(AppData.DefaultLanguage), innerCallback, errorCallback, autoManageProgressIndicator);
        }

        /// <summary>
        /// Works the same as the default-language FAQ request but uses AppData.LocalizedLanguage
        /// and caches separately in getLocalizedLanguageFAQContent.
        /// </summary>
        public void GetLocalizedLanguageFAQContent(Action<CYDAVIK.DalneTia.Models.Parent.GetFAQContent> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            Action<CYDAVIK.DalneTia.Models.Parent.GetFAQContent> innerCallback = delegate(CYDAVIK.DalneTia.Models.Parent.GetFAQContent payload)
            {
                OnEndpointResponse(payload, ref getLocalizedLanguageFAQContent, callback);
            };
            CYDAVIK.DalneTia.Client.Endpoints.Parent.GetFAQContent(LanguageConverter.ToCydavikCode(AppData.LocalizedLanguage), innerCallback, errorCallback, autoManageProgressIndicator);
        }

        /// <summary>
        /// Fills defaultFeedbackUrl, which FeedbackUrl returns when the parent language is empty or
        /// contains "en".
        /// </summary>
        public void GetDefaultFeedbackUrl(Action<CYDAVIK.DalneTia.Models.Parent.FeedbackURL> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            Action<CYDAVIK.DalneTia.Models.Parent.FeedbackURL> innerCallback = delegate(CYDAVIK.DalneTia.Models.Parent.FeedbackURL payload)
            {
                OnEndpointResponse(payload, ref defaultFeedbackUrl, callback);
            };
            CYDAVIK.DalneTia.Client.Endpoints.Parent.GetFeedbackURL(LanguageConverter.ToCydavikCode(AppData.DefaultLanguage), innerCallback, errorCallback, autoManageProgressIndicator);
        }

        /// <summary>
        /// Fills localizedFeedbackUrl, which FeedbackUrl returns for any other parent language.
        /// </summary>
        public void GetLocalizedFeedbackUrl(Action<CYDAVIK.DalneTia.Models.Parent.FeedbackURL> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            Action<CYDAVIK.DalneTia.Models.Parent.FeedbackURL> innerCallback = delegate(CYDAVIK.DalneTia.Models.Parent.FeedbackURL payload)
            {
                OnEndpointResponse(payload, ref localizedFeedbackUrl, callback);
            };
            CYDAVIK.DalneTia.Client.Endpoints.Parent.GetFeedbackURL(LanguageConverter.ToCydavikCode(AppData.LocalizedLanguage), innerCallback, errorCallback, autoManageProgressIndicator);
        }
    }
}

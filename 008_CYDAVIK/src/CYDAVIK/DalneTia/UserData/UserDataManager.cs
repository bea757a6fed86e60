/*
 * Holds the logged-in user's payload, answers null-tolerant queries over it and broadcasts a
 * UserDataUpdatedSC after it changes. Awake makes the component the static instance and subscribes
 * to logout, end-session and ticket commands. New data arrives through Initialize,
 * UpdateUserDataModel or the user_change request, all funneled through SetUserData, which also
 * rebuilds MasterUserData. Mutators only raise a dirty flag, and Update sends at most one
 * notification per frame, so several changes in one frame produce one message. The second
 * namespace declares the JSON-mapped payload types read by these queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.Utils.V1;
using UnityEngine;
using CYDAVIK.WebServices.V1;
using CYDAVIK.AppSession.V1;
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Utils;

namespace CYDAVIK.DalneTia.UserData
{
    /// <summary>
    /// User Data Manager handles all the user related data and methods.
    /// </summary>
    public class UserDataManager : MonoBehaviour
    {
        // Current User Model
        protected UserDataModel m_userData;
        // Did we get new data that needs to be processed
        private bool m_dirty = false;

        /// <summary>
        /// Member id of the child the session targets. Empty means the current user, and the
        /// sentinel "ALL_USERS" selects every user (see IsAllUsersAccount).
        /// </summary>
        private string m_targetChildID = string.Empty;

        /// <summary>
        /// Assigned in Awake, so a later component's Awake replaces it. The static properties and
        /// several instance members read the target and settings through it.
        /// </summary>
        public static UserDataManager instance { get; private set; }

        /// <summary>
        /// Go-to locations that IsExpiredAccount treats as a deactivated account.
        /// </summary>
        private readonly string[] m_deactivatedAccountLocations = { "LOCATION_OUT_OF_TIME", "LOCATION_RENEW_SUBSCRIPTION", "LOCATION_UNSUB_ASSESSMENT_CENTER" };

        /// <summary>
        /// Retrieves the master account member ID for the current account.
        /// </summary>
        public static string MasterAccountMemberId
        {
            // Returns null when no manager exists, but an empty string from GetAccountMasterID
            // when one exists with no data loaded.
            get
            {
                if (instance != null)
                {
                    return instance.GetAccountMasterID();
                }
                else
                {
                    Debug.LogWarning("UserDataManager is null");
                    return null;
                }
            }
        }

        public static string MemberId
        {
            // Null both when no manager exists and when no user is loaded; otherwise the current
            // user's m_id.
            get
            {
                if (instance != null)
                {
                    if (instance.GetCurrentUser() != null)
                    {
                        return instance.GetCurrentUser().m_id;
                    }
                    else
                    {
                        Debug.Log("No current user");
                        return null;
                    }
                }
                else
                {
                    Debug.LogWarning("UserDataManager is null");
                    return null;
                }
            }
        }

        protected virtual void Awake()
        {
            instance = this;

            // Starts as an empty manager until SetUserData loads a payload and replaces it.
            MasterUserData = new MasterUserDataManager();
            // Short code of the default language; en_US gives "en".
            nativeUserLanguage = LanguageConverter.ToCydavikCode(AppData.DefaultLanguage);
            string languageString = AppData.DefaultLanguage.ToString();
            // Uses the last two characters of the enum name as the country, so "en_US" gives "US".
            // Math.Max keeps Substring valid for names shorter than two characters.
            country = languageString.Substring(Math.Max(0, languageString.Length - 2));
            if (AppData.Market == MarketInfo.US)
            {
                selectedUserLanguage = LanguageConverter.ToCydavikCode(AppData.DefaultLanguage);
            }
            else
            {
                selectedUserLanguage = LanguageConverter.ToCydavikCode(AppData.LocalizedLanguage);
            }

            imageResolution = "sdpi";

            abTestingVariant = "NoRotation";

            // Each command type is routed to its HandleSC overload. OnDestroy removes the same
            // three, so no handler stays registered after this object is gone.
            Transmitter.instance.AddListener<LogoutSC>(HandleSC);
            Transmitter.instance.AddListener<EndSessionSC>(HandleSC);
            Transmitter.instance.AddListener<TicketSC>(HandleSC);
        }


        void OnDestroy()
        {
            Transmitter.instance.RemoveListener<LogoutSC>(HandleSC);
            Transmitter.instance.RemoveListener<EndSessionSC>(HandleSC);
            Transmitter.instance.RemoveListener<TicketSC>(HandleSC);
        }

        // Update is called once per frame
        void Update()
        {
            // Sending here instead of from each mutator folds several changes made in one frame
            // into a single UserDataUpdatedSC.
            if (m_dirty)
            {
                SendUpdatedSC();
                SetDirty(false);
            }
        }

        /// <summary>
        /// Loads the login payload and flags it so the next Update announces it.
        /// </summary>
        public void Initialize(UserDataModel userModel)
        {
            SetUserData(userModel);

            SetDirty(true);
        }

        public void HandleSC(LogoutSC command)
        {
            // Logout and end of session both drop the payload and MasterUserData; later queries
            // fall back to their empty defaults.
            ClearSessionData();
        }

        public void HandleSC(EndSessionSC command)
        {
            ClearSessionData();
        }

        public void HandleSC(TicketSC command)
        {
            // Only an increase is applied. With 120 stored points, a ticket of 150 calls
            // AddPoints(30), which raises both daily and total points, while a ticket of 100
            // changes nothing. A null stored total skips the update.
            if (GetCurrentUser().m_points != null && command.m_points > (int)GetCurrentUser().m_points)
            {
                int dif = command.m_points - (int)GetCurrentUser().m_points;
                AddPoints(dif);
                SetDirty(true);
            }
        }

        public void SetTargetChild(string p_id)
        {
            // Stored on the singleton: "ALL_USERS" addresses every user, and an empty string
            // returns to the current user.
            instance.m_targetChildID = p_id;
        }

        public bool TargetChildSet
        {
            // True for any non-empty target, including the ALL_USERS sentinel.
            get
            {
                return !string.IsNullOrEmpty(instance.m_targetChildID);
            }
        }

        public MasterUserDataManager MasterUserData { get; private set; }


        public string SelectedIsParentAsString
        {
            // "all users" for the ALL_USERS target; otherwise "parent" or "child" from the matched
            // settings, and "child" when no settings match.
            get
            {
                string m_web_account_selected_user_is_parent = "child";
                if (IsAllUsersAccount())
                {
                    m_web_account_selected_user_is_parent = "all users";
                }
                else if (CurrentMasterUserSettings != null)
                {
                    m_web_account_selected_user_is_parent = CurrentMasterUserSettings.isParent ? "parent" : "child";
                }
                return m_web_account_selected_user_is_parent;
            }
        }

        public bool isSameFontsSetForAllLanguages { get; set; }

        public bool isTeacherAccount
        {
            get
            {
                // True only when the master account type is exactly "teacher", with matching case.
                if (m_userData == null || string.IsNullOrEmpty(m_userData.m_masterAccountType))
                    return false;
                return m_userData.m_masterAccountType.Equals("teacher");
            }
        }

        public UserSettings CurrentMasterUserSettings
        {
            // Runs a linear search on every access. With a target child set, it returns the first
            // settings entry whose memberID equals the target; without one, it returns the entry
            // for the current MemberId. Returns null when nothing matches or there is no settings
            // list. The ALL_USERS sentinel is non-empty, so it is looked up as a member id like
            // any other target.
            get
            {
                UserSettings settings = null;
                if (MasterUserData != null && MasterUserData.GetUserSettingsData != null && MasterUserData.GetUserSettingsData.userSettings != null)
                {
                    foreach (UserSettings item in MasterUserData.GetUserSettingsData.userSettings)
                    {
                        if (!string.IsNullOrEmpty(instance.m_targetChildID) && item != null && !string.IsNullOrEmpty(item.memberID) && item.memberID == instance.m_targetChildID)
                        {
                            settings = item;
                            break;
                        }
                        else if (string.IsNullOrEmpty(instance.m_targetChildID) && item.memberID == MemberId)
                        {
                            settings = item;
                            break;
                        }
                    }
                }

                return settings;
            }
        }

        private void ClearSessionData()
        {
            SetUserData(null);
        }

        /// <summary>
        /// Returns the member ID that corresponds to an active connected session with LoginService
        /// </summary>
        /// <returns> USER ID as string </returns>
        public string GetUserID()
        {
            // Returns an empty string instead of null when nothing is loaded, so callers can
            // compare strings directly.
            if (m_userData == null)
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(m_userData.m_userID))
            {
                return string.Empty;
            }

            return m_userData.m_userID;
        }

        /// <summary>
        /// Returns Master account ID. This value exists on every type of account and should never be null.
        /// </summary>
        /// <returns></returns>
        public string GetAccountMasterID()
        {
            if (m_userData == null)
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(m_userData.m_masterID))
            {
                return string.Empty;
            }

            return m_userData.m_masterID;
        }

        /// <summary>
        /// Indicates whether user is master of the account
        /// </summary>
        /// <returns>true if user is master of account</returns>
        public bool IsMasterAccount()
        {
            if (m_userData == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(m_userData.m_masterID))
            {
                return false;
            }

            // The current user is the master when their own id equals the account's master id.
            if (GetCurrentUser().m_id == GetAccountMasterID())
            {
                return true;
            }

            return false;
        }

        public bool IsAllUsersAccount()
        {
            return m_targetChildID == "ALL_USERS";
        }

        public string GetMasterAccountType()
        {
            if (m_userData == null)
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(m_userData.m_masterAccountType))
            {
                return string.Empty;
            }

            return m_userData.m_masterAccountType;
        }

        public int GetUserPathLevel()
        {
            // Returns -1 when there is no user or no path info.
            AccountData userInfo = GetCurrentUser();

            if (userInfo != null && userInfo.m_pathInfo != null)
            {
                return userInfo.m_pathInfo.m_level;
            }

            return -1;
        }

        public bool IsExpiredAccount()
        {
            // GetGoTo rewrites a library account's location to LOCATION_STUDENT_HOME or leaves
            // LOCATION_LIBRARY_HOME. Neither is in the list, so a library account never counts as
            // expired here.
            if (m_deactivatedAccountLocations.Contains(m_userData.GetGoTo()))
            {
                return true;
            }

            return false;
        }

        public virtual string GetUserGoToLocation()
        {
            // With no data it returns "NonMemberHomePage" plus the market string, for example
            // "NonMemberHomePageUS".
            if (m_userData == null)
            {
                Debug.Log("GetUserGoToLocation is returning NonMemberHomePage.");
                return "NonMemberHomePage" + MarketAndLanguage.GetMarketInfoString();

            }

            string goTo = m_userData.GetGoTo();

            // A go-to key that MWSDataCache.m_locationMap does not know falls back to
            // "StudentHomepageMain"; known keys return their mapped destination.
            if (!MWSDataCache.m_locationMap.ContainsKey(goTo))
            {
                Debug.LogWarning("Error during GetUserHomepage call, returning StudentHomepage to avoid any crash error");
                return "StudentHomepageMain";
            }
            else
            {
                return MWSDataCache.m_locationMap[goTo];
            }
        }

        public AccountType GetUserAccountType()
        {
            if (m_userData == null)
            {
                return AccountType.NONE;
            }

            AccountData currentUser = GetCurrentUser();

            if (currentUser == null)
            {
                return AccountType.NONE;
            }

            // Only these exact lowercase values are matched; any other value, including a
            // different casing, gives NONE.
            switch (currentUser.m_accountType)
            {
                case "parent":
                    return AccountType.PARENT;
                case "teacher":
                    return AccountType.TEACHER;
                case "child":
                    return AccountType.CHILD;
                case "student":
                    return AccountType.STUDENT;
                case "library":
                    return AccountType.LIBRARY;
                case "parent_demo":
                    return AccountType.PARENT_DEMO;
                default:
                    return AccountType.NONE;
            }
        }

        public Gender GetUserGender()
        {
            if (m_userData == null)
            {
                return Gender.UNDEFINED;
            }

            string gender = GetCurrentUser().gender;

            // Only the first character counts, and the test is case-sensitive: "Female" gives
            // FEMALE, while "male" gives UNDEFINED.
            if (!string.IsNullOrEmpty(gender))
            {
                char genderChar = gender[0];
                if (genderChar.Equals('M'))
                {
                    return Gender.MALE;
                }
                else if (genderChar.Equals('F'))
                {
                    return Gender.FEMALE;
                }
            }
            return Gender.UNDEFINED;
        }

        public ChosenClothingStore GetChosenClothingStore()
        {
            if (m_userData == null)
            {
                return ChosenClothingStore.UNDEFINED;
            }

            // The feature flags decide first: boy-only gives MALE and girl-only gives FEMALE. With
            // both or neither, gender decides, and anything but MALE, including UNDEFINED, gives
            // FEMALE.
            if (GetCurrentUser().m_boyFeatures)
            {
                if (GetCurrentUser().m_girlFeatures)
                {
                    if (GetUserGender().Equals(Gender.MALE))
                    {
                        return ChosenClothingStore.MALE;
                    }
                    else
                    {
                        return ChosenClothingStore.FEMALE;
                    }
                }
                else
                {
                    return ChosenClothingStore.MALE;
                }
            }
            else
            {
                if (GetCurrentUser().m_girlFeatures)
                {
                    return ChosenClothingStore.FEMALE;
                }
                else
                {
                    if (GetUserGender().Equals(Gender.MALE))
                    {
                        return ChosenClothingStore.MALE;
                    }
                    else
                    {
                        return ChosenClothingStore.FEMALE;
                    }
                }
            }
        }

        /// <summary>
        /// The loaded user data model (the login's payload, with its subscription)
        /// </summary>
        public UserDataModel GetUserDataModel()
        {
            return m_userData;
        }

        /// <summary>
        /// Grabs the current user data model out of the loaded user data model
        /// </summary>
        /// <returns>The current user data model.</returns>
        public AccountData GetCurrentUser()
        {
            if (m_userData == null)
            {
                return null;
            }

            if (m_userData.m_userInfo == null)
            {
                return null;
            }

            return m_userData.m_userInfo;
        }

        public string GetUserName()
        {
            AccountData user = GetCurrentUser();
            if (user == null)
            {
                return null;
            }
            return user.m_firstname;
        }

        public Dictionary<string, Rotation> GetRotations()
        {
            // Returns a new empty dictionary rather than null, so callers can iterate without
            // checks; entries added to that dictionary are not stored anywhere.
            if (m_userData != null && m_userData.m_rotations != null)
            {
                return m_userData.m_rotations;
            }

            Dictionary<string, Rotation> rotations = new Dictionary<string, Rotation>();
            return rotations;
        }

        /// <summary>
        /// Indicates whether user is restricted to the learning path
        /// </summary>
        /// <returns>true if user is restricted to the learning path</returns>
        public bool IsRestrictedToLearningPath()
        {
            if (m_userData == null)
            {
                Debug.LogError("UserDataManager: IsRestrictedToLearningPath: No user-data found.");
                return false;
            }

            return m_userData.m_restrictToLearningPath;
        }

        /// <summary>
        /// Indicates whether user is an EMS user
        /// </summary>
        /// <returns>True if user is an EMS user</returns>
        public bool IsEMS()
        {
            if (m_userData == null)
            {
                Debug.LogError("UserDataManager: IsEMS: No user-data found.");
                return false;
            }

            if (m_userData.m_userInfo == null)
            {
                Debug.LogError("UserDataManager: IsEMS: No user-info found.");
                return false;
            }

            return m_userData.m_userInfo.m_IsEMS;
        }

        /// <summary>
        /// Indicates if this account is an Great School Lesson account.
        /// </summary>
        /// <returns></returns>
        public bool IsGsLessons()
        {
            if (m_userData == null)
            {
                Debug.LogError("UserDataManager: IsGsLessons: No user-data found.");
                return false;
            }

            if (m_userData.m_userInfo == null)
            {
                Debug.LogError("UserDataManager: IsGsLessons: No user-info found.");
                return false;
            }

            return m_userData.m_userInfo.m_IsGsLessons;
        }

        /// <summary>
        /// Indicates if this account is a Great School Home account.  If not false is returned.
        /// </summary>
        /// <returns></returns>
        public bool IsGsHome()
        {
            if (m_userData == null)
            {
                Debug.LogError("UserDataManager: IsGsHome: No user-data found.");
                return false;
            }

            if (m_userData.m_userInfo == null)
            {
                Debug.LogError("UserDataManager: IsGsHome: No user-info found.");
                return false;
            }

            return m_userData.m_userInfo.m_IsGsHome;
        }

        [Obsolete("This method is not more used, because we don't have list of users coming from login payload. To use that it is necessary to call GetFamily endpoint")]
        public AccountData[] GetAccountUsers()
        {
            // Always returns null.
            return null;
        }

        public bool HasAsessementAccess()
        {
            if (m_userData == null)
            {
                return false;
            }

            if (m_userData.m_subscription != null)
            {
                // Access requires the exact string "TRUE"; "true" or a missing value means no
                // access.
                if (m_userData.m_subscription.m_assessmentAccess != null && m_userData.m_subscription.m_assessmentAccess == "TRUE")
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasTimeLimitEnabled()
        {
            // Each read of CurrentMasterUserSettings repeats the search over the settings list.
            if (CurrentMasterUserSettings == null)
            {
                Debug.LogError("UserDataManager: CurrentMasterUserSettings == null");
                return false;
            }

            return CurrentMasterUserSettings.siteTimeLimitActive;
        }

		public bool UserHasFlag(USER_FLAG flag)
		{
			if (m_userData == null) 
			{
				Debug.Log("UserDataManager: m_userData == null");
				return false;
			}

			if (m_userData.m_userInfo == null) 
			{
				Debug.Log("UserDataManager:  m_userData.m_userInfo == null");
				return false;
			}

			// Passes the enum's integer value as the flag to test against the user's m_flags.
			return ByteFlagChecker.CheckFlag (m_userData.m_userInfo.m_flags, (int)flag);
		}

        public string GetUserPopupValue()
        {
            if (m_userData == null)
            {
                return null;
            }
            return m_userData.m_popup;
        }

        /// <summary>
        /// Gets the cookies for the current user. Managed by the cookies PlatformFeature.
        /// </summary>
        public List<Cookie> GetCookiesList()
        {
            // Unlike GetRotations, this returns null rather than an empty list when no data is
            // loaded.
            if (m_userData == null)
            {
                Debug.LogWarning("UserDataManager: GetCookiesList: No user-data found.");
                return null;
            }

            return m_userData.m_cookies;
        }


        private void SendUpdatedSC()
        {
            // Called only from Update, once per frame in which the dirty flag is set.
            Transmitter.instance.Send<UserDataUpdatedSC>(new UserDataUpdatedSC());
        }

        public void SetEarnedPoints(int points)
        {
            // Overwrites only the daily points; the total is left as it is.
            GetCurrentUser().m_dailyPoints = points;
            SetDirty(true);
        }

        public void AddPoints(int points)
        {
            // Adds to both the daily and the total count: daily 10, total 200 and points 5 become
            // 15 and 205. The total is nullable, so a null total stays null.
            GetCurrentUser().m_dailyPoints += points;
            AccountData user = GetCurrentUser();
            user.m_points = user.m_points + points;
            SetDirty(true);
        }

        public void SetPoints(int points)
        {
            // Overwrites the total only; daily points are left as they are.
            GetCurrentUser().m_points = points;
            SetDirty(true);
        }

        /// <summary>
        /// Updates UserModel with the active user (p_account).
        /// </summary>
        /// <param name="p_account"></param>
        public void UpdateActiveUser(AccountData p_account)
        {
            if (p_account == null)
            {
                return;
            }

            // Replaces only the user info; unlike SetUserData, it leaves MasterUserData as it was.
            m_userData.m_userInfo = p_account;

            SetDirty(true);
        }

        public void RefreshUserDataModel()
        {
            string token = String.Empty;

            Dictionary<string, string> args = new Dictionary<string, string>();
            // Builds a JSON-style array of the current user's id and an empty token; id 42 gives
            // ["42",""].
            args.Add("arguments", "[" + "\"" + m_userData.m_userInfo.m_id + "\"" + "," + "\"" + token + "\"" + "]");

            // The request is asynchronous; OnChangeUser receives the response and applies it.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<UserDataModel>>("user_change", args, OnChangeUser);
        }


        private void OnChangeUser(CYDAVIKWebServicesResponse<UserDataModel> p_type)
        {
            // Only a successful response that carries user info replaces the loaded data; any
            // failure just logs and keeps the current data.
            if (p_type.m_success)
            {
                if (p_type.m_payload != null && p_type.m_payload.m_userInfo != null)
                {
                    UpdateUserDataModel(p_type.m_payload);
                }
                else
                {
                    Debug.LogError("Change user fail payload is null");
                }
            }
            else
            {
                Debug.LogError("Change User fail");
            }
        }

        /// <summary>
        /// Updates UserModel with the loaded user data (p_userModel) and optionally its token.
        /// </summary>
        /// <param name="p_userModel"></param>
        public void UpdateUserDataModel(UserDataModel p_userModel, string p_token = null)
        {
            if (p_userModel == null)
            {
                return;
            }

            // Goes through SetUserData so MasterUserData is rebuilt for the new payload.
            SetUserData(p_userModel);

            // A null or empty token keeps whatever token came with the payload.
            if (!string.IsNullOrEmpty(p_token))
            {
                m_userData.m_token = p_token;
            }

            SetDirty(true);
        }

        public string nativeUserLanguage { get; set; }

        public string country { get; set; }

        public string imageResolution { get; set; }

        public string abTestingVariant { get; set; }

        public string selectedUserLanguage
        {
            // With data loaded, the value comes from the user's language info. Without data, US
            // builds use the default language and other markets the localized one, both converted
            // to the short code.
            get
            {
                if (m_userData != null)
                {
                    return m_userData.m_userInfo.m_languageInfo.m_userLang;
                }

                if (AppData.Market == MarketInfo.US)
                {
                    return LanguageConverter.ToCydavikCode(AppData.DefaultLanguage);
                }
                else
                {
                    return LanguageConverter.ToCydavikCode(AppData.LocalizedLanguage);
                }
            }
            set
            {
                // With no data loaded the value is dropped, since there is nowhere to store it.
                if (m_userData != null)
                {
                    m_userData.m_userInfo.m_languageInfo.m_userLang = value;
                }
            }
        }

        public bool isUserCountrySouthernHemisphere { get; set; }

        public DateTime GetDate()
        {
            // Local device time.
            return System.DateTime.Now;
        }

        /// <summary>
        /// Protected so subclasses can request a notification; Update clears the flag only after
        /// sending one.
        /// </summary>
        protected void SetDirty(bool value)
        {
            m_dirty = value;
        }

        public void SetCurrentUserFirstName(string name)
        {
            // Raises the dirty flag only on a real change, so an unchanged or empty name sends no
            // notification.
            if (GetCurrentUser() != null && !string.IsNullOrEmpty(name) && name != GetCurrentUser().m_firstname)
            {
                GetCurrentUser().m_firstname = name;
                SetDirty(true);
            }
        }

        public void SetCurrentMasterUserFirstName(string name)
        {
            // Requires the matched settings to already have a first name, and applies the same
            // change-only rule as SetCurrentUserFirstName.
            if (instance.CurrentMasterUserSettings.firstName != null && !string.IsNullOrEmpty(name) && name != instance.CurrentMasterUserSettings.firstName)
            {
                instance.CurrentMasterUserSettings.firstName = name;
                SetDirty(true);
            }
        }

        /// <summary>
        /// Single entry point for replacing the payload. It keeps MasterUserData paired with the
        /// payload: a new manager for a non-null model, and null after clearing.
        /// </summary>
        private void SetUserData(UserDataModel userData)
        {
            m_userData = userData;
            if (userData != null)
            {
                UpdateMasterUserDataManager();
            }
            else
            {
                MasterUserData = null;
            }
        }

        private void UpdateMasterUserDataManager()
        {
            // A new manager for each load, so data fetched for the previous user is not carried
            // over.
            MasterUserData = new MasterUserDataManager();

            string memberID = null;

            AccountData accountData = GetCurrentUser();
            if (accountData != null)
            {
                memberID = accountData.m_id;
            }
            // Only the CN, US, JP and TW markets fetch the master-user endpoints; elsewhere the
            // manager stays empty. memberID is null when the payload has no user info.
            switch (MarketAndLanguage.GetMarketInfoString())
            {
                case "CN":
                case "US":
                case "JP":
                case "TW":
                    MasterUserData.CallAllGetterEndpoints(memberID);
                    break;
                default:
                    break;
            }

        }

    }
}

namespace CYDAVIK.DalneTia.Models.UserDataPayload
{
    /// <summary>
    /// The UserModel class is only used to read in information from the Login request which are necessary to start using the APP.
    /// </summary>
    public class UserDataModel : Payload
    {
        /// <summary>
        /// Master account type group
        /// </summary>
        [Newtonsoft.Json.JsonProperty("master_account_account_type_group")]
        public string m_masterAccountType;

        /// <summary>
        /// account master id
        /// </summary>
        [Newtonsoft.Json.JsonProperty("master_account_member_id")]
        public string m_masterID;

        /// <summary>
        /// current user id
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id")]
        public string m_userID;

        /// <summary>
        /// id of the active rotation, need for possible change rotation
        /// </summary>
        [Newtonsoft.Json.JsonProperty("rotations")]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.ObjectOrEmptyArrayConverter<Dictionary<string, Rotation>>))]
        public Dictionary<string, Rotation> m_rotations;

        /// <summary>
        /// security token
        /// </summary>
        [Newtonsoft.Json.JsonProperty("token")]
        public string m_token;

        /// <summary>
        /// popup visible at startup of the application
        /// </summary>
        [Newtonsoft.Json.JsonProperty("popup")]
        public string m_popup;

        /// <summary>
        /// content hash it's content of hash_file and use to check the zip file.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("content_hash")]
        public string m_contentHash;

        /// <summary>
        /// Initial location of the application
        /// </summary>
        [Newtonsoft.Json.JsonProperty("go_to")]
        public string m_goTo;

        /// <summary>
        /// contains information about subscription account
        /// </summary>
        [Newtonsoft.Json.JsonProperty("subscription_info")]
        public SubscriptionInfo m_subscription;

        /// <summary>
        /// contains information about user account
        /// </summary>
        [Newtonsoft.Json.JsonProperty("user_info")]
        public AccountData m_userInfo;

        /// <summary>
        /// Session wide cookies for things like abtesting variants.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("cookies")]
        public List<Cookie> m_cookies;

        /// <summary>
        /// indicates whether the user is restricted to the learning path
        /// </summary>
        [Newtonsoft.Json.JsonProperty("restrict_to_learning_path")]
        public bool m_restrictToLearningPath;

        public string GetGoTo()
        {
            string goToLocation = m_goTo;

            // A library account may start only at LOCATION_LIBRARY_HOME; any other location
            // becomes LOCATION_STUDENT_HOME.
            if (WebServicesWrapper.instance.IsLibraryAccount() && 
                goToLocation != "LOCATION_LIBRARY_HOME")
            {
                Debug.LogWarning("We are in a LibraryAccount and also not at the Landing page");
                goToLocation = "LOCATION_STUDENT_HOME";
            }

            return goToLocation;
        }
    }

    public class Rotation
    {
        /// <summary>
        /// current rotation id
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id")]
        public int m_id;

        /// <summary>
        /// content Rotation group
        /// </summary>
        [Newtonsoft.Json.JsonProperty("tag")]
        public string m_tag;

        [Newtonsoft.Json.JsonProperty("analytics_tag")]
        public string m_analytics_tag;

        [Newtonsoft.Json.JsonProperty("status")]
        public string m_status;

        [Newtonsoft.Json.JsonProperty("rotation_assignment")]
        public string m_rotation_assignment;

        [Newtonsoft.Json.JsonProperty("send_analytics")]
        public string m_send_analytics;

        [Newtonsoft.Json.JsonProperty("analytics_tag_value")]
        public string m_analytics_tag_value;

        [Newtonsoft.Json.JsonProperty("tag_value")]
        public int m_tag_value;
    }

    public class SubscriptionInfo
    {
        /// <summary>
        /// Nullable, so an absent or null product id stays null instead of becoming 0.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("product_id")]
        public int? m_productID;

        /// <summary>
        /// Subscription type: free or paid
        /// </summary>
        [Newtonsoft.Json.JsonProperty("subscription_type")]
        public string m_subscriptionType;

        [Newtonsoft.Json.JsonProperty("subscription_timestamp")]
        public int? m_subscriptionTimestamp;

        [Newtonsoft.Json.JsonProperty("current_subscription_ends_timestamp")]
        public long current_subscription_ends_timestamp;

        [Newtonsoft.Json.JsonProperty("is_subscribed")]
        public bool m_isSubscribed;

        /// <summary>
        /// Kept as a string; HasAsessementAccess compares it with "TRUE".
        /// </summary>
        [Newtonsoft.Json.JsonProperty("assessment_center_access")]
        public string m_assessmentAccess;
    }
    
}

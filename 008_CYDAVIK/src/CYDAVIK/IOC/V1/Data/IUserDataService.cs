/*
 * Reads the current user's account data, account type, gender, chosen clothing store, name,
 * cookies, path level and go-to location, checks assessment access, and adds points.
 */
using UserDataPayload = CYDAVIK.DalneTia.Models.UserDataPayload;

namespace CYDAVIK.IOC.V1.Data
{
    public interface IUserDataService
    {
        UserDataPayload.AccountType GetUserAccountType();
        UserDataPayload.Gender GetUserGender();
        UserDataPayload.ChosenClothingStore GetChosenClothingStore();
        UserDataPayload.AccountData GetCurrentUser();
        string GetUserName();
        bool HasAssessmentAccess();
        System.Collections.Generic.List<UserDataPayload.Cookie> GetCookiesList();
        
        int GetUserPathLevel();
        string GetUserGoToLocation();

        /// <summary>
        /// Of all members here, the only one that changes user data; the rest return values.
        /// </summary>
        void AddPoints(int points);
    }
}

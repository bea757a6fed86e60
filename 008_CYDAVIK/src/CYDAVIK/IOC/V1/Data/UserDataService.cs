/*
 * Implements IUserDataService by forwarding each call to UserDataManager.instance, with no caching
 * or checks of its own. Results, nulls and exceptions come straight from that manager, and every
 * read happens at call time, so callers see the manager's current state.
 */
using System.Collections.Generic;

using CYDAVIK.DalneTia.Models;
using CYDAVIK.DalneTia.UserData;

using CYDAVIK.DalneTia.Models.UserDataPayload;

namespace CYDAVIK.IOC.V1.Data
{
    public class UserDataService : IUserDataService
    {
        public ChosenClothingStore GetChosenClothingStore()
        {
            return UserDataManager.instance.GetChosenClothingStore();
        }

        public List<Cookie> GetCookiesList()
        {
            return UserDataManager.instance.GetCookiesList();
        }

        public AccountData GetCurrentUser()
        {
            return UserDataManager.instance.GetCurrentUser();
        }

        public AccountType GetUserAccountType()
        {
            return UserDataManager.instance.GetUserAccountType();
        }

        public Gender GetUserGender()
        {
            return UserDataManager.instance.GetUserGender();
        }

        public string GetUserGoToLocation()
        {
            return UserDataManager.instance.GetUserGoToLocation();
        }

        /// <summary>
        /// The manager's GetRotations result is exposed under the interface's GetUserRotations
        /// name.
        /// </summary>
        public Dictionary<string, Rotation> GetUserRotations()
        {
            return UserDataManager.instance.GetRotations();
        }

        public string GetUserName()
        {
            return UserDataManager.instance.GetUserName();
        }

        public int GetUserPathLevel()
        {
            return UserDataManager.instance.GetUserPathLevel();
        }

        public bool HasAssessmentAccess()
        {
            return UserDataManager.instance.HasAsessementAccess();
        }

        /// <summary>
        /// The points value is passed on unchanged; any limit on negative or very large values is
        /// left to UserDataManager.
        /// </summary>
        public void AddPoints(int points)
        {
            UserDataManager.instance.AddPoints(points);
        }
	}
}

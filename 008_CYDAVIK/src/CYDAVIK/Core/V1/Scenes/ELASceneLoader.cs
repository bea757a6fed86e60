/*
 * Fills in missing navigation parameters before a scene loads. A cid parameter turns on the
 * loading indicator. When a resource payload exists, four progress-tracking keys are copied from
 * webview cookies into the parameters, and each cookie is blanked once it has been used. The class
 * also reports whether the user has any account type other than NONE.
 */
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CYDAVIK.Core.V1.Scenes
{
    public class ELASceneLoader : SceneLoader
    {
        protected override void HandleNavigateParameters(System.Collections.Generic.Dictionary<string, string> navigateParameters)
        {
            if (navigateParameters.ContainsKey("cid"))
            {
                LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            }

            if (WebServicesWrapper.instance.resourcePayload != null)
            {
                LoadCookie(navigateParameters, "pathid");
                LoadCookie(navigateParameters, "member_lesson_id");
                LoadCookie(navigateParameters, "teachers_lessons_id");
                LoadCookie(navigateParameters, "lessonid");
            }
        }

        /// <summary>
        /// Parameters that are already present take priority: the cookie is read only when the key
        /// is missing and the webview exists. An empty cookie or one holding "0" is ignored and
        /// left as it is. Any other value, such as "42", is added as the key's value, and the
        /// cookie is then set to an empty string so it applies to one navigation only.
        /// </summary>
        private void LoadCookie(System.Collections.Generic.Dictionary<string, string> navigateParameters, string cookieKey)
        {
            if (!navigateParameters.ContainsKey(cookieKey) && UnityWebviewController.instance && UnityWebviewController.instance.m_Webview)
            {
                string progTrackID = UnityWebviewController.instance.m_Webview.GetCookie(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.SiteRootUrl), cookieKey);
                Debug.Log("looking for " + cookieKey + " and found : " + progTrackID);

                if (!string.IsNullOrEmpty(progTrackID) && !progTrackID.Equals("0"))
                {
                    navigateParameters.Add(cookieKey, progTrackID);
                    UnityWebviewController.instance.m_Webview.SetCookie(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.SiteRootUrl), cookieKey, string.Empty, ".kidslearning.example");
                    Debug.Log("adding " + cookieKey + ":" + progTrackID + " to nav params");
                }
            }
        }

        /// <summary>
        /// Returns false when no UserDataManager exists; otherwise returns true for every account
        /// type except NONE.
        /// </summary>
        protected bool IsInsidePayWall()
        {
            if (UserDataManager.instance == null)
                return false;

            var currentUserAccountType = UserDataManager.instance.GetUserAccountType();

            return currentUserAccountType != DalneTia.Models.UserDataPayload.AccountType.NONE;
        }
    }
}

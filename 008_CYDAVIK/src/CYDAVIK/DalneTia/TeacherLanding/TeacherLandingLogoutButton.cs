/*
 * Handles the logout button: a click opens the password popup with the logout type and a LogoutSC
 * payload, then reports the click to analytics with the page's linked-account flag.
 */
using UnityEngine;
using CYDAVIK.AppSession.V1;
using CYDAVIK.DalneTia.Popups;
namespace CYDAVIK.DalneTia.TeacherLanding
{
    [ButtonHandlerClass("TeacherLandingLogoutButton")]
    public class TeacherLandingLogoutButton : ButtonHandler
    {
        public override void OnButtonClicked(GameObject sender)
        {
            WindowsManager.instance.OpenPasswordPopup(new LogoutSC(), RequiredPasswordType.LOGOUT, true);
            TeacherLandingPage teacherLandingPage = FindObjectOfType<TeacherLandingPage>();
            TeacherLandingAnalytics analytics = new TeacherLandingAnalytics();
            analytics.SendAnalyticsLogoutButtonClicked(teacherLandingPage.IsLinkedAccount());
        }
	}
}

/*
 * Writes five assessment-context cookies into the shared webview for the site root domain: once
 * when constructed and once more after the next page load completes. The constructor writes the
 * cookies, then subscribes LoadComplete to the webview's load-complete event. That subscription
 * keeps the instance reachable even if the caller drops its reference. LoadComplete unsubscribes
 * before rewriting, so only the first completed load triggers the second write.
 */
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Assessments.V1
{
    public class AssessmentCookieSetter
    {
        private int _lessonId;

        public AssessmentCookieSetter(int lessonId)
        {
            _lessonId = lessonId;
        
            SetCookies();
            UnityWebviewController.instance.m_Webview.OnLoadComplete += LoadComplete;
        }

        /// <summary>
        /// Runs on the first completed load whether or not it succeeded, because success is not
        /// checked; unsubscribing first limits the rewrite to one run.
        /// </summary>
        private void LoadComplete(UniWebView view, bool success, string errorMessage)
        {
            //make sure this is only done for the next url
            UnityWebviewController.instance.m_Webview.OnLoadComplete -= LoadComplete;
            SetCookies();
        }

        private void SetCookies()
        {
            CYDAVIKLog.Log(AssessmentLogCat.Generic, "Navigate to lesson " + _lessonId );
            UnityWebviewController.instance.m_Webview.SetCookie(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.SiteRootUrl), 
                "pageArea", "assessment center", ".kidlearn.example");

            UnityWebviewController.instance.m_Webview.SetCookie(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.SiteRootUrl), 
                "lastactivityarea", "parentAssessment", ".kidlearn.example");

            UnityWebviewController.instance.m_Webview.SetCookie(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.SiteRootUrl), 
                "member_lesson_id", _lessonId.ToString(), ".kidlearn.example");

            UnityWebviewController.instance.m_Webview.SetCookie(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.SiteRootUrl), 
                "lessonType", "assessment", ".kidlearn.example");

            UnityWebviewController.instance.m_Webview.SetCookie(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.SiteRootUrl),
                "continueTo", "/html5/assessment" , ".kidlearn.example");
        }
    }
}

/*
 * Sets lesson cookies in the shared webview once its next page load finishes. The constructor
 * subscribes to OnLoadComplete; LoadComplete unsubscribes and then calls SetCookies, which writes
 * four cookies, including member_lesson_id, against the site root URL.
 */
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.MyLessons.V1;
using CYDAVIK.WebServices.V1;
using System;

namespace CYDAVIK.MyLessons.Sample
{
  public class MyLessonsCookieSetter
  {
    /// <summary>
    /// Kept until the load completes, when it becomes the member_lesson_id cookie value.
    /// </summary>
    private string _lessonId;

    public MyLessonsCookieSetter(string lessonId)
    {
      _lessonId = lessonId;

      // The event now holds a reference to this object, which keeps it alive after the caller
      // drops it, until LoadComplete runs.
      UnityWebviewController.instance.m_Webview.OnLoadComplete += LoadComplete;
    }

    private void LoadComplete(UniWebView view, bool success, string errorMessage)
    {
      // Unsubscribing first means the cookies are set once, on the first load only; success and
      // errorMessage are ignored, so this also happens after a failed load.
      UnityWebviewController.instance.m_Webview.OnLoadComplete -= LoadComplete;

      SetCookies();
    }

    private void SetCookies()
    {
      // The last two dot-separated parts form the domain, so "app.example.com" gives
      // ".example.com"; a ServerURI with no dot makes Length - 2 equal -1, and that index throws.
      string[] serverUri = AppData.ServerURI.Split('.');
      string secondToLastPart = serverUri[serverUri.Length - 2];
      string lastPart = serverUri[serverUri.Length - 1];
      string domain = string.Format(".{0}.{1}", secondToLastPart, lastPart);

      #region debug
      UnityEngine.Debug.Log($"SetCookies, _lessonId = {_lessonId}");
      UnityEngine.Debug.Log($"SetCookies, domain = {domain}");
      UnityEngine.Debug.Log($"SetCookies, WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.SiteRootUrl) = {WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.SiteRootUrl)}");
      #endregion

      // Each cookie is written for the site-root URL, with m_primaryDomain passed as the final
      // argument.
      UnityWebviewController.instance.m_Webview.SetCookie(WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.SiteRootUrl), "member_lesson_id", _lessonId, UnityWebviewController.m_primaryDomain);
      UnityWebviewController.instance.m_Webview.SetCookie(WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.SiteRootUrl), "lastactivityarea", "schools", UnityWebviewController.m_primaryDomain);
      UnityWebviewController.instance.m_Webview.SetCookie(WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.SiteRootUrl), "lessonType", "assessment", UnityWebviewController.m_primaryDomain);
      UnityWebviewController.instance.m_Webview.SetCookie(WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.SiteRootUrl), "continueTo", "/html5/abc/myactivities", UnityWebviewController.m_primaryDomain);
    }
  }
}

/*
 * Fills a scrolling popup with one activity template per activity info and opens the chosen
 * activity on click. Show first deletes any templates from a previous call, then creates, parents
 * and binds a new template for each info before activating the view; Hide deletes them and
 * deactivates it. The click callback writes path, lesson and area cookies to the web view and
 * sends a navigation request with pathid and lessonid query parameters.
 */
using CYDAVIK.LearningPath.V2.Data;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.LearningPath.V2
{
    public class ActivityPopupMultiActivityViewController : LearningPathViewControllerBase<IActivityPopupMultiActivityView>, IActivityPopupMultiActivityViewController
    {
        private readonly List<IActivityTemplateViewController> m_viewContent = new List<IActivityTemplateViewController>(10);

        public void Show(IActivityInfo[] activityInfos)
        {
            ClearActivities();

            for (int i = 0; i < activityInfos.Length; i++)
            {
                AddActivity(activityInfos[i]);
            }
            
            View.gameObject.SetActive(true);
        }

        public void Hide()
        {
            ClearActivities();
            View.gameObject.SetActive(false);
        }

        private void AddActivity(IActivityInfo activity)
        {
            IActivityTemplateViewController viewController = _viewFactory.Create<IActivityTemplateViewController>();
            viewController.SetParent(View.ViewportContent);
            viewController.Bind(activity, OnOpenActivityClickedCallback);
            m_viewContent.Add(viewController);
        }
      
        private void ClearActivities()
        {
            // Resetting i to 0 on each pass makes the loop run while entries remain. Each pass
            // deletes and removes the head entry, and the loop stops early if that entry is null.
            for (int i = 0; i < m_viewContent.Count; i = 0)
            {
                IActivityTemplateViewController viewController = m_viewContent.FirstOrDefault();
                if (viewController == null)
                {
                    break;
                }

                viewController.Delete();
                m_viewContent.RemoveAt(0);
            } 
        }

        private static void OnOpenActivityClickedCallback(IActivityInfo activityInfo)
        {
            string path = activityInfo.Url;
            string pathId = activityInfo.PathId.ToString();
            Dictionary<string, string> queryParameters = new Dictionary<string, string>() { { "pathid", pathId }, { "lessonid", activityInfo.LessonId.ToString() } };

            // The cookie domain is built from the last two dot-separated parts of ServerURI: parts
            // a, b, c give ".b.c". A value with no dot leaves one part, so the index Length - 2 is
            // out of range.
            string[] uriParts = AppData.ServerURI.Split(new char[]
            {
                '.'
            });
            string rootDomainUrl = uriParts[uriParts.Length - 2];
            string domainExtension = uriParts[uriParts.Length - 1];
            string cookieDomain = string.Format(".{0}.{1}", rootDomainUrl, domainExtension);

            UnityWebviewController.instance.m_Webview.SetCookie(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.SiteRootUrl), "pathid", activityInfo.PathId.ToString(), cookieDomain);
            UnityWebviewController.instance.m_Webview.SetCookie(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.SiteRootUrl), "lessonid", activityInfo.LessonId.ToString(), cookieDomain);
            UnityWebviewController.instance.m_Webview.SetCookie(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.SiteRootUrl), "lastactivityarea", "path", cookieDomain);

            NavigationEventRequestedSC setRequestVo = new NavigationEventRequestedSC(path, queryParameters);
            Transmitter.instance.Send(setRequestVo);
        }
    }
}

/*
 * Shows the popup for one activity, reusing a single template controller that OnViewSetup creates
 * once and parents into the view's ActivityContainer. Each Show resets the template's visuals and
 * rebinds it to the new activity; the overload with a play count sets the stars, and the other
 * hides them. Hide clears the stars, deactivates the view and resets the template. The click
 * callback sets path, lesson and area cookies on the web view for the site root and sends a
 * navigation request carrying pathid and lessonid.
 */
using System.Collections.Generic;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.LearningPath.V2.Data;
using UnityEngine;

using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.LearningPath.V2
{
    public class ActivityPopupSingleActivityViewController : LearningPathViewControllerBase<IActivityPopupSingleActivityView>, IActivityPopupSingleActivityViewController
    {
        private IActivityTemplateViewController m_activityTemplate;
        
        public void Show(IActivityInfo activityInfo, int playCount)
        {
            Debug.Log(("ActivityPopupSingleActivityViewController.Show - playcount: " + playCount + "").LC_MAGENTA() );
            m_activityTemplate.ResetVisuals();
            m_activityTemplate.Bind(activityInfo, OnOpenActivityClickedCallback);
            // Zero or negative play counts hide the stars through the view's PlayCount setter.
            View.PlayCount = playCount;
            View.gameObject.SetActive(true);
        }


        public void Show(IActivityInfo activityInfo)
        {
            m_activityTemplate.ResetVisuals();
            m_activityTemplate.Bind(activityInfo, OnOpenActivityClickedCallback);
            View.DisableStars();
            View.gameObject.SetActive(true);
        }

        public void Hide()
        {
            View.DisableStars();
            View.gameObject.SetActive(false);
            
            //Reset the visuals to the initial state
            m_activityTemplate.ResetVisuals();
        }
      
        public override void OnViewSetup(IView view)
        {
            base.OnViewSetup(view);

            // Created here, once per view setup, so Show and Hide require OnViewSetup to have run.
            m_activityTemplate = _viewFactory.Create<IActivityTemplateViewController>();
            m_activityTemplate.SetParent(View.ActivityContainer);
        }

        private static void OnOpenActivityClickedCallback(IActivityInfo activityInfo)
        {
            string path = activityInfo.Url;
            string pathId = activityInfo.PathId.ToString();
            Dictionary<string, string> queryParameters = new Dictionary<string, string>() { { "pathid", pathId }, { "lessonid", activityInfo.LessonId.ToString() } };

            string[] uriParts = AppData.ServerURI.Split(new char[]
            {
                '.'
            });
            // Uses the last two dot-separated parts of ServerURI as the cookie domain: parts a, b,
            // c give ".b.c". A value without a dot has no index Length - 2.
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

/*
 * Describes an icon-manager request for an activity's preview image. The key is the activity Id as
 * a string, the path is the activity's Icon, and the URI joins the CDN root domain with that path.
 * On success the texture goes to the callback; on failure the request only logs, so the callback
 * is not invoked.
 */
using System;
using CYDAVIK.LearningPath.V2.Data;
using CYDAVIK.LearningPath.V2.Utils;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using ServicesWrapperBase = CYDAVIK.WebServices.V1.ServicesWrapperBase;

namespace CYDAVIK.LearningPath.V2
{
    public class ActivityPreviewIconRequest : IIconManagerRequest
    {
        private readonly IActivityInfo m_activityInfo;
        private readonly IActivityTemplateViewController m_card;
        private readonly Action<Texture2D> m_onCompleteCallback;
        
        public ActivityPreviewIconRequest(IActivityInfo activity, Action<Texture2D> onCompleteCallback)
        {
            m_activityInfo = activity;
            m_onCompleteCallback = onCompleteCallback;
        }
        
        public string IconKey
        {
            get { return m_activityInfo.Id.ToString(); }
        }
        
        public string IconPath
        {
            get { return m_activityInfo.Icon; }
        }

        public string IconUri
        {
            get
            {
                // The domain is looked up on each read, so the URI follows whatever the web
                // services wrapper currently returns.
                string root = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnRootUrl);
                string uri = System.IO.Path.Combine(root, IconPath);
            
                return uri;
            }
        }

        /// <summary>
        /// Only a successful result reaches m_onCompleteCallback; a failure leaves the caller's
        /// image unchanged.
        /// </summary>
        public void OnRequestComplete(bool success, Texture2D texture)
        {
            if (!success)
            {
                Debug.Log("ActivityPreviewIconRequest.OnRequestComplete() - Fail".LC_RED());
                return;
            }
            
            Debug.Log("ActivityPreviewIconRequest.OnRequestComplete() - Success".LC_YELLOW());
            m_onCompleteCallback(texture);
        }
    }
}

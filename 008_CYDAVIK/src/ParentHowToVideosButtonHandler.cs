/*
 * Drives a how-to video tile button. It holds a page name, a video path, a thumbnail path and a
 * title, and downloads the thumbnail from the CDN. On click it logs analytics, plays tap audio,
 * requests the page and starts the video. Values come either from SetParams, which needs all five
 * arguments and builds an FAQ analytics breadcrumb, or from the dynamic parameter dictionary,
 * which can supply a ready-made click breadcrumb. The video starts through the player page's
 * static instance, so that page must already have run Awake.
 */
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.ParentDashboard.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Registers this handler under the "HowToVideosButton" name.
/// </summary>
[ButtonHandlerClass("HowToVideosButton")]
public class ParentHowToVideosButtonHandler : ButtonWithParametersHandler
{
    public const string PAGE_NAME_PARAM_KEY = "page_name";
    public const string VIDEO_PARAM_KEY = "video_url";
    public const string IMAGE_PARAM_KEY = "image_url";
    public const string TITLE_PARAM_KEY = "video_title";
    private const string ANALYTICS_CLICK_KEY = "analytics_click";

    [SerializeField] protected string m_pageName = string.Empty;
    [SerializeField] protected string m_videoUrl = string.Empty;
    [SerializeField] protected string m_imageUrl = string.Empty;
    private string m_analyticsHowTo = string.Empty;
    private string m_analyticsFAQ = string.Empty;
    private string m_videoTitle = string.Empty;

    public const string IMAGE_OBJ_NAME = "ImageBG";

    public void SetParams(string p_pageName, string p_videoUrl, string p_imageUrl, string p_faqId, string p_videoTitle)
    {
        // All five arguments must be non-empty; otherwise nothing is stored and no thumbnail is
        // requested.
        if(!string.IsNullOrEmpty(p_pageName) && !string.IsNullOrEmpty(p_videoUrl) && !string.IsNullOrEmpty(p_imageUrl) && !string.IsNullOrEmpty(p_faqId) && !string.IsNullOrEmpty(p_videoTitle))
        {
            m_videoTitle = p_videoTitle;
            m_pageName = p_pageName;
            m_videoUrl = p_videoUrl;
            m_imageUrl = p_imageUrl;
            // Example: FAQ id "3" and title "Bath Time" end the breadcrumb with ":native faq
            // 3:native play bath time".
            m_analyticsFAQ = "native parents:native customer support:native faqs:native faq " + p_faqId + ":native play " + p_videoTitle.ToLower();
                        
            DownloadThumbImage(m_imageUrl, OnImageDownloaded);
        }
        else
        {
            Debug.LogError("Null or empty values passed to ParentHowToVideosButtonHandler.SetParams()");
        }
    }

	public override void HandleParameters(Dictionary<string, string> dynamic_parameters)
	{
        base.HandleParameters(dynamic_parameters);

        if(dynamic_parameters != null)
        {
            // Values are read from the keys page_name, video_url, image_url, video_title and
            // analytics_click.
            TryExtractString(dynamic_parameters, PAGE_NAME_PARAM_KEY, ref m_pageName);
            TryExtractString(dynamic_parameters, VIDEO_PARAM_KEY, ref m_videoUrl);
            TryExtractString(dynamic_parameters, IMAGE_PARAM_KEY, ref m_imageUrl);
            TryExtractString(dynamic_parameters, TITLE_PARAM_KEY, ref m_videoTitle);
            TryExtractString(dynamic_parameters, ANALYTICS_CLICK_KEY, ref m_analyticsHowTo);

            // The thumbnail is requested with whatever m_imageUrl holds after extraction.
            DownloadThumbImage(m_imageUrl, OnImageDownloaded);
        }

	}

    private void DownloadThumbImage(string imagePath, System.Action<bool, Sprite, LoadWebAssetRequest<Sprite>> onDownloadCallback)
    {
        LoadWebAssetRequest<Sprite> request = new LoadWebAssetRequest<Sprite>();
        // The relative image path is appended to the CDN root URL, as the player page does for
        // videos.
        request.m_url = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.RealCdnRootUrl) + imagePath;
        request.m_callback = onDownloadCallback;
        WebServicesWrapper.instance.GetAsset<Sprite>(request);
    }

    private void OnImageDownloaded(bool isSuccess, Sprite assetLoaded, LoadWebAssetRequest<Sprite> assetLoadRequest)
    {
        if(isSuccess)
        {
            Transform[] transforms = GetComponentsInChildren<Transform>();
            foreach(Transform trans in transforms)
            {
                // Every object named ImageBG in this hierarchy gets the sprite, including this
                // object itself, since GetComponentsInChildren includes it.
                if(trans.name == IMAGE_OBJ_NAME)
                {
                    trans.GetComponent<Image>().sprite = assetLoaded;
                }
            }
        }
        else
        {
            Debug.LogError("Image not found on server");
        }
    }

    void SendCustomClickAnalytics()
    {      
        // The FAQ breadcrumb from SetParams takes priority over the how-to breadcrumb from the
        // parameter dictionary; with neither set, no click is logged.
        if(!string.IsNullOrEmpty(m_analyticsFAQ))
        {
            AnalyticsReceiver.instance.LogClickEvent(m_analyticsFAQ);
        }    
        else if(!string.IsNullOrEmpty(m_analyticsHowTo))
        {
            AnalyticsReceiver.instance.LogClickEvent(m_analyticsHowTo);
        }
    }

    public override void OnButtonClicked(GameObject sender)
    {
        SendCustomClickAnalytics();
        // A localized tap audio config takes precedence over the plain audio key.
        if(m_baseAudioTap != null)
        {
            if(m_baseAudioTap.m_isLocalized)
            {
                PlayLocalizedAudio(m_baseAudioTap);
            }
            else
            {
                Debug.LogError("Non-localized audio configs are not currently supported.");
            }
        }
        else if(m_audioTapKey != string.Empty)
        {
            PlayAudio(m_audioTapKey);
        }

        // The page request is sent before the video loads, and each step skips itself when its
        // value is empty.
        LoadPage();
        LoadVideo();
    }

    protected void LoadPage()
    {
        if(string.IsNullOrEmpty(m_pageName))
        {
           return;
        }

        Transmitter.instance.Send(new LoadPageSC(m_pageName));	
							
    }

    protected void LoadVideo()
    {
        if(string.IsNullOrEmpty(m_videoUrl))
        {
            return;
        }

        // Uses the player page's static instance, which is null until that page has run Awake.
        ParentHowToVideoPlayerPage.instance.LoadVideo(m_videoUrl, m_videoTitle);
    }
}

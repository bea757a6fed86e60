/*
 * Page controller for the parent homepage, configured by its loader through setters for the
 * payload, market and audio map before its content is built. Awake finds the optional
 * content-resize component and subscribes to DynamicPageLoadSoundSC; OnDestroy removes that
 * subscription. Each sound command looks up its asset key in the audio map and preloads the
 * matching CDN clip as a rollover sound. When all pending content has been instantiated, the page
 * may fill the What's New carousel from the payload, adjusts panel padding on some phone screens,
 * and then recalculates the content height.
 */
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Pages.V1;

namespace CYDAVIK.DalneTia.ParentHomePage
{
  public class ParentHomepage : DynamicBasePage
  {
    private const string BACKGROUND_MUSIC = "/artwork/snd/sitemap/background_music/furniture_store.mp3";
    /// <summary>
    /// Resolved relative to this page's transform; if nothing is found, m_contentResize stays null
    /// and the height recalculation in OnAllPendingContentInstantiated is skipped.
    /// </summary>
    private const string CONTENT_RESIZE_PATH = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters";

    private ParentHomepageCarrouselButton m_whatsNewsButton;
    private ParentHomePagePayload m_payload;
    private Core.V1.Utils.MarketLocation m_marketLocation;
    private Dictionary<string, string> m_audioMap;

    private ContentWindowResize m_contentResize;

    protected override void Awake() 
    {
      base.Awake();

      Transform contentTransform = transform.Find(CONTENT_RESIZE_PATH);
      if (contentTransform != null)
      {
        m_contentResize = contentTransform.GetComponent<ContentWindowResize>();
      }

      // HandleSC reads m_audioMap, so SetAudioMap has to have run before any sound command
      // arrives.
      Transmitter.instance.AddListener<DynamicPageLoadSoundSC>(HandleSC);
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();
      
      Transmitter.instance.RemoveListener<DynamicPageLoadSoundSC>(HandleSC);
    }

    protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
    {
      base.SetupPointerEventHandler(child, pointerEventHandler);

      // modifies the event handle of the assessment button based on if the current region needs to show the assessment button
      if (child.name == "AssessmentsMain")
      {
        // The comparison is against the exact string "TRUE"; any other value, including lower
        // case, switches the button to buying assessments.
        if (m_payload.assessment_center_info.has_access == "TRUE")
        {
          child.GetComponent<ParentHomepageButtonHandler>().m_buyAssessments = false;
        }
        else
        {
          child.GetComponent<ParentHomepageButtonHandler>().m_buyAssessments = true;
        }
      }
    }

    public void SetAudioMap(Dictionary<string, string> audioMap)
    {
      m_audioMap = audioMap;
    }

    /// <summary>
    /// ParentHomepageLoader.InitController calls this right after the controller is created, ahead
    /// of OnAllPendingContentInstantiated, which reads the payload.
    /// </summary>
    public void SetParentHomePagePayload(ParentHomePagePayload payload)
    {
      m_payload = payload;
    }

    public void SetCurrentMarketLocation(Core.V1.Utils.MarketLocation location)
    {
      m_marketLocation = location;
    }

    public override void OnAllPendingContentInstantiated ()
    {
      // if it's null, are you sure the additional content has a "assessment_center_info" set as root?
      if (m_payload.assessment_center_info != null)
      {
          ParentHomePagePayload.AssessmentCenterInfo assessment = m_payload.assessment_center_info;

          // The carousel is filled only when the payload has assessment info and either
          // show_button is "FALSE" or the market is INTERNATIONAL; for example, a US market with
          // show_button "TRUE" leaves it empty.
          if (assessment.show_button == "FALSE" || m_marketLocation == Core.V1.Utils.MarketLocation.INTERNATIONAL)
          {
              PrepareWhatsNews();
          }
      }

      // Padding is applied before the height recalculation below, so the computed height reflects
      // the adjusted layout.
      ValidadeResolution();

      if (m_contentResize != null)
      {
        m_contentResize.CalculateHeight();
      }
    }

    /// <summary>
    /// Each missing piece is logged and stops the setup. Items are added in the order of news_ids,
    /// and each id is looked up as a string key in news_info. For example, ids [7, 3] add
    /// news_info["7"] and then news_info["3"]; the carousel later orders its thumbnails by this
    /// insertion order.
    /// </summary>
    protected void PrepareWhatsNews()
    {
      if (m_payload == null)
      {
        Debug.LogError("No payload found");
        return;
      }

      GameObject button = transform.Find("Content/UIPanel/BottomSection/ParentHomepageButtonHandler/WhatsNew").gameObject;

      if (button == null)
      {
        Debug.LogError("Whatsnews button not found");
        return;
      }

      m_whatsNewsButton = button.GetComponent<ParentHomepageCarrouselButton>();

      if (m_whatsNewsButton == null)
      {
        Debug.LogError("ParentHomepageCarrouselButton not found");
        return;
      }

      if (m_payload.whats_new_info == null)
      {
        Debug.LogError("whats_new_info not found");
        return;
      }
      
      List<int> sortHelper = m_payload.whats_new_info.news_ids;
      for (int i = 0; i < sortHelper.Count; i++)
      {
        ParentHomePagePayload.NewInfo newInfo = m_payload.whats_new_info.news_info[sortHelper[i].ToString()];
        m_whatsNewsButton.AddItem(newInfo);
      }

      // Runs only after every item has been queued; it replaces the button's pointer actions with
      // the carousel's own hold handling.
      m_whatsNewsButton.SetUpEventHandler();
    }
    /// <summary>
    /// Builds a rollover sound config whose unique id is the asset key and whose clip path is the
    /// CDN content root followed by the mapped relative path. Keys missing from the map are only
    /// logged.
    /// </summary>
    public void HandleSC (DynamicPageLoadSoundSC command) 
    {
      if (m_audioMap.ContainsKey(command.m_assetKey))
      {
        Debug.Log("adding sound " + command.m_buttonKey + ", sonund url = " + m_audioMap[command.m_assetKey]);

        SoundConfigParamObject soundData = new SoundConfigParamObject();
        soundData.m_groupType = AudioGroupType.ROLLOVER_AUDIO;
        soundData.m_uniqueId = command.m_assetKey;
        soundData.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + m_audioMap[command.m_assetKey];

        UnityAudioPlayerController.instance.PreloadSound(soundData);
      }
      else
      {
        Debug.Log(command.m_assetKey + " key not found on m_audioMap");
      }
    }

    /// <summary>
    /// Only phones with a 4:3 or 3:2 aspect are adjusted: the UI panel's VerticalLayoutGroup gets
    /// 15 units of padding left and right and 18 units top and bottom.
    /// </summary>
    private void ValidadeResolution()
    {
      if (QualityManager.GetDeviceType() != HandheldType.PHONE) return;
      if ((AspectRatio.STANDARD_4_3 != QualityManager.GetAspect()) &&
          (AspectRatio.STANDARD_3_2 != QualityManager.GetAspect())) return;

      GameObject content = transform.Find("Content/UIPanel").gameObject;

      if (content != null)
      {
        var verticalLayoutGroup = content.GetComponent<VerticalLayoutGroup>();
        verticalLayoutGroup.padding.right = 15;
        verticalLayoutGroup.padding.left = 15;

        verticalLayoutGroup.padding.bottom = 18;
        verticalLayoutGroup.padding.top = 18;
      }
      else
      {
        Debug.LogError("ValidadeResolution, ui panel not found");
      }
    }
  }
}

/*
 * Loads the parent homepage. It requests the page payload from the web service, chooses the
 * additional-content JSON name from the market and the assessment flag, and then starts loading
 * the main UI prefab. Non-international markets first fetch an audio asset map, and the prefab
 * load goes ahead whether that fetch succeeds or fails. InitController then hands the payload,
 * market and audio map to the ParentHomepage controller.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Pages.V1;

namespace CYDAVIK.DalneTia.ParentHomePage
{
  public class ParentHomepageLoader : DynamicBasePageLoader
  {
    public static readonly string PREFAB_NAME                = "UIComponents/ParentHomepageUI";
    public static readonly string BUNDLE_PACKAGE_NAME        = "ParentHomeLandingUI_Test.unity3d";
    public static readonly string ASSET_BUNDLE_KEY           = "UIComponents/ParentHomepageUI";

    /// <summary>
    /// The {0} placeholder is filled with "with_assessement" or with the market enum's name.
    /// </summary>
    public static readonly string ADDITIONAL_JSON_FILENAME   = "parenthomepage_additional_{0}_json";
    public static readonly string BUILD_PARENT_HOMEPAGE_ENDPOINT = "homepage_build_parent";
    private const string ASSETS_KEY                          = "parent_homepage";

    private MarketLocation m_currentMarket;
    private Language m_currentLanguage;
    private ParentHomePagePayload m_payload;
    private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();
    private string m_additionalPrefabName;

    private void Start()
    {
      MarketAndLanguage.Initialize(out m_currentMarket, out m_currentLanguage);
      Debug.Log("currentLanguage = " + m_currentLanguage);
      Debug.Log("currentMarket = " + m_currentMarket);

      WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<ParentHomePagePayload>>(BUILD_PARENT_HOMEPAGE_ENDPOINT,
        null, 
        OnEndpointCallback,
        null,
        null,
        2);
    }

    private void OnEndpointCallback (CYDAVIKWebServicesResponse<ParentHomePagePayload> p_response)
    {
      m_payload = p_response.m_payload;

      Debug.Log(GetType() + " class \npayload = " + m_payload);

      // For example, a US market with show_button "TRUE" gives
      // "parenthomepage_additional_with_assessement_json", and INTERNATIONAL gives
      // "parenthomepage_additional_INTERNATIONAL_json".
      if (m_currentMarket != MarketLocation.INTERNATIONAL && m_payload.assessment_center_info.show_button == "TRUE")
      {
        m_additionalPrefabName = string.Format(ADDITIONAL_JSON_FILENAME, "with_assessement");
      }
      else
      {
        m_additionalPrefabName = string.Format(ADDITIONAL_JSON_FILENAME, m_currentMarket.ToString());
      }

      // The international path skips the audio request, so m_audioAssets stays the empty
      // dictionary created at its declaration.
      if (m_currentMarket == MarketLocation.INTERNATIONAL)
      {
        // loads the correct UI
        StartGetMainUIPrefab(ASSET_BUNDLE_KEY, "NoVariant", null, BUNDLE_PACKAGE_NAME, m_additionalPrefabName, AssetSourceType.RESOURCES_ALWAYS_IN_BUILD);
      }
      else
      {
        WebservicesAssets.Get<CYDAVIKWebServicesResponse<GetAssetsPayload>>(ASSETS_KEY, OnAudioAssetsDownloaded, OnGetAssetsFailed, OnGetAssetsFailed);
      }
    }

    /// <summary>
    /// Registered as both failure callbacks; the UI still loads, and the audio map stays empty.
    /// </summary>
    private void OnGetAssetsFailed()
    {
      Debug.LogError("Failed to get assets for ParentHomepageLoader");

      // loads the correct UI
      StartGetMainUIPrefab(ASSET_BUNDLE_KEY, "NoVariant", null, BUNDLE_PACKAGE_NAME, m_additionalPrefabName, AssetSourceType.RESOURCES_ALWAYS_IN_BUILD);
    }

    private void OnAudioAssetsDownloaded(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
    {
        // A missing payload or key is only logged, and the existing map is kept before the UI load
        // continues.
        if ((data.m_payload != null) && (data.m_payload.m_assets.ContainsKey(ASSETS_KEY)))
        {
            GetAssetsPayload payload = data.m_payload;
            m_audioAssets = payload.m_assets[ASSETS_KEY];
        }
        else
        {
            Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
        }

      // loads the correct UI
      StartGetMainUIPrefab(ASSET_BUNDLE_KEY, "NoVariant", null, BUNDLE_PACKAGE_NAME, m_additionalPrefabName, AssetSourceType.RESOURCES_ALWAYS_IN_BUILD);
    }

    /// <summary>
    /// The shell panel request is sent first. The setters then supply the state that ParentHomepage
    /// reads later in OnAllPendingContentInstantiated, SetupPointerEventHandler and HandleSC.
    /// </summary>
    public override BasePage InitController(GameObject obj)
    {
      Transmitter.instance.Send( new ChangeShellPanelSC( true ) );
      ParentHomepage controller = InitControllerOfType<ParentHomepage>(obj);
      controller.SetParentHomePagePayload(m_payload);
      controller.SetCurrentMarketLocation(m_currentMarket);
      controller.SetAudioMap(m_audioAssets);

      return controller;
    }
  }
}

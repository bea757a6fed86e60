/*
 * Shows an optional picture for an assessment screen. Awake injects the fields and hides the
 * image. Start then builds the URL from the CDN root, "/AssessmentScreens/", the screen id and the
 * primary image name, and asks the resolver to fetch it.
 */
using System;
using CYDAVIK.IOC.V1.Assets;
using CYDAVIK.IOC.V1.WebServices;
using CYDAVIK.KrakenIoc.Core.V1;

using CYDAVIK.AE.V1.Models;

using UnityEngine;
using UnityEngine.UI;

using CYDAVIK.DalneTia.Activities.V1;

namespace CYDAVIK.AE.V1
{
  public class AssessmentInstructionScreen : CustomQuestionLogic
  {
    [SerializeField]
    Image _screenImage;

		[Inject]
		IRemoteAssetResolver _remoteAssetResolver;

		[Inject]
		IWebServicesProvider _webServicesProvider;

    [Inject]
    AssessmentPayloadData _assessmentPayload;

    void Awake()
    {
      Context.GetContext<AEContext>().Container.Injector.Inject(this);

      _screenImage.gameObject.SetActive(false);
    }

    void Start()
    {
      string screenPath = $"/AssessmentScreens/{_assessmentPayload.ScreenId}";

      if(!String.IsNullOrEmpty(_assessmentPayload.ScreenImagePrimary))
      {
        _remoteAssetResolver.ResolveImage($"{_webServicesProvider.GetDomainWithKey("cdn_content_root_url")}{screenPath}/{_assessmentPayload.ScreenImagePrimary}", OnLoadImage);
      }
    }

    void OnLoadImage(Texture2D texture)
    {
      // A null texture leaves the image hidden as Awake left it, so a failed fetch shows nothing.
      if(texture != null)
      {
        _screenImage.gameObject.SetActive(true);
        _screenImage.SetTexture(texture);
      }
    }
  }
}

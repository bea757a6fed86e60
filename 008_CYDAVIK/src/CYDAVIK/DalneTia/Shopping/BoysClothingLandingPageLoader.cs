using CYDAVIK.Assets.V2;
using CYDAVIK.Avatar.V1.Interface;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using DG.Tweening;
using Store.Payloads;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using CYDAVIK.DalneTia.Shopping;


/// <summary>
/// The PageLoader class to load the assets
/// The instatiate process of the GameObject Prefab should be under a class extending from Page.
/// The page is Awake only after a controller is added to the game object it seems
/// An AssetBundleRequest can be instantiated to set up the loading from Assetbundles. (Look at WebServicesWrapper.instance.getAsset before
/// attempting to create this PageController from the prefab.
/// </summary>
public class BoysClothingLandingPageLoader : BasePageLoader
{
    public static readonly string PREFAB_NAME = "Pages/BoysClothingUI";
    public static readonly string ASSET_ADDITIONAL_CONTENT = "BoysClothingAdditionalContent";
    public static readonly string ASSET_ADDITIONAL_CONTENT_INTERNATIONAL = "BoysClothingAdditionalContent_International";

    private void Start() {
    
        BundleStorage.instance.GetInstantiatedGameObject(
            PREFAB_NAME, OnGetInstantiatedGameObject);
    }

    /// <summary>
    /// If the Bundle instantiates 
    /// </summary>
    /// <param name="isSuccess"></param>
    /// <param name="obj"></param>
    /// <param name="info"></param>
    public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info) {

        if(isSuccess == false || obj == null) {

            Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType().Name);
        } else {

            // The USA market uses the standard additional content; every other market uses the
            // international set.
            if (MarketAndLanguage.GetMarketLocation() == CYDAVIK.Core.V1.Utils.MarketLocation.US)
            {
                m_additionalContentJson = ASSET_ADDITIONAL_CONTENT;
            } else {
                m_additionalContentJson = ASSET_ADDITIONAL_CONTENT_INTERNATIONAL;				
			}
            InitControllerOfType<BoysClothingLandingPage>( obj );
        }
    }
}

namespace CYDAVIK.DalneTia.Shopping
{
    /// <summary>
    /// Builds the web service requests for the avatar and store pages and loads avatar textures
    /// from the CDN.
    /// </summary>
    public class ClothingWebService : IAvatarWebService
    {
        private const string ENDPOINT_AVATAR_KEY = "shopping_get_avatar_items";
        private const string ENDPOINT_STORE_GET_KEY = "store_get";
        protected const string ARGUMENTS = "arguments";

        public void GetAvatarData(Action<CYDAVIKWebServicesResponse<AvatarInfoPayload>> callback)
        {
            string platform = GetPlatform();
            // The arguments go as a JSON array string, e.g. [ "android" ].
            string argStr = "[ \"" + platform + "\" ]";
            Dictionary<string, string> postParams = new Dictionary<string, string>();
            postParams.Add(ARGUMENTS, argStr);
            
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<AvatarInfoPayload>>(ENDPOINT_AVATAR_KEY, postParams, callback);
        }

        public void GetPlatformStoreData<T>(string storeGetKey, Action<CYDAVIKWebServicesResponse<T>> callback)
        {
            // The format gives a nested array, e.g. ["<platform>",["STORE_BOYS_CLOTHING"]].
            string argStr = string.Format("[\"{0}\",[\"{1}\"]]", AppData.Platform, storeGetKey);
            Dictionary<string, string> postParams = new Dictionary<string, string>();
            postParams.Add(ARGUMENTS, argStr);
            
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<T>>(ENDPOINT_STORE_GET_KEY, postParams, callback);
        }

        public void GetTexture(string url, Action<bool, Texture2D, string> callback)
        {
            LoadWebAssetRequest<Texture2DReadable> request = new LoadWebAssetRequest<Texture2DReadable>();
            // The url passed in is relative and is appended to the CDN content root.
            string fullurl = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + url;
            request.m_url = fullurl;
            request.m_callback = OnTextureReceived;
            request.AddCallbackParams("textureCallback", new object[] { callback });
            WebServicesWrapper.instance.GetAsset(request);
        }

        private void OnTextureReceived(bool success, Texture2DReadable receivedTexture, LoadWebAssetRequest<Texture2DReadable> request)
        {
            // On failure an error is logged and the caller's callback is invoked with no texture.
            if (success == true)
            {
                Action<bool, Texture2D, string> callback = (Action<bool, Texture2D, string>) request.GetParams("textureCallback")[0];
                callback.Invoke(success, receivedTexture.texture, request.m_url);
            }
            else
            {
                Debug.LogErrorFormat("There was an error downloading the Avatar Texture: {0}.", request.m_url);
                Action<bool, Texture2D, string> failCallback = (Action<bool, Texture2D, string>) request.GetParams("textureCallback")[0];
                failCallback.Invoke(false, null, request.m_url);
            }
        }

        protected string GetPlatform(){
            var platform = "ios";
#if !UNITY_IOS
            platform = "android";
#endif
            return platform;
        }
    }
}

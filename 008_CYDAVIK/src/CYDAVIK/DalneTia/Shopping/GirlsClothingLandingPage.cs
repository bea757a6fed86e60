/*
 * Runs the girls' clothing landing page, which sets up its toggle and then builds an avatar
 * through chained web-service callbacks. Awake shows the toggle button and glow only when the
 * current user's boy-features flag is true, then requests the store config keyed
 * STORE_GIRLS_CLOTHING. A successful config writes default pants and shirt into the static
 * AvatarDefaults and keeps the default avatar payload. The user's avatar items are fetched next
 * and, when present, take its place before AvatarMaker renders the result. The rendered texture is
 * shown as a scaled, offset sprite that fades in, and it is destroyed in OnDestroy.
 */
using CYDAVIK.Pages.V1;
using CYDAVIK.Shopping.V1.Payloads;
using Store.Payloads;
using Store.Payloads.Interface;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.Shopping;
using CYDAVIK.Avatar.V1;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Avatar.V1.Interface;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace CYDAVIK.DalneTia.Shopping
{
    public class GirlsClothingLandingPage : BasePageWithParameters
    {
        #region Private Members

    	/// <summary>
    	/// Assigned in SetToggleButton during Awake; HandleBaseParameters reads it, so a call
    	/// before Awake would hit a null reference.
    	/// </summary>
    	private GameObject toggleGlow;
    	
    	private const string BOY_STORE_SCENE = "BoysClothing";

    	private const string TOGGLE_BUTTON_PATH = "Content/ClothingStore/FromPSD/Buttons/ToggleButton";
    	private const string TOGGLE_GLOW_PATH = "Content/ClothingStore/FromPSD/Buttons/GlowButtonWithParameters/toggleglow";
    	/// <summary>
    	/// Shared by the config fetch, the avatar data fetch and the AvatarMaker built in
    	/// AvatarLoad.
    	/// </summary>
    	private	ClothingWebService _webService;
    	private const string AVATAR_BASE_PATH = "Content/ClothingStore/Avatar_Platform";
    	private Image avatarImage;
    	private Sprite avSprite;
    	private AvatarData avatarData;
    	/// <summary>
    	/// Starts as the store's default avatar and is overwritten by the user's avatar only when
    	/// that response carries items.
    	/// </summary>
    	private AvatarInfoPayload avatarInfoPayload;

    	/// <summary>
    	/// Selects this store's config in GetPlatformStoreData's nested argument array.
    	/// </summary>
    	private string store_get_key = "STORE_GIRLS_CLOTHING";

    	#endregion

        #region Lifecycle Functions

        /// <summary>
        /// Awaking the Instance of this Page
        /// </summary>
        protected override void Awake ()
        {		
    	    base.Awake ();
    	    SetToggleButton();
    	    _webService = new ClothingWebService();
    	    Avatar();
    	}

    	protected override void OnDestroy()
    	{
    		base.OnDestroy();
    		Cleanup();
    	}

    	/// <summary>
    	/// Setting the toggle button to be visible or not visible depending on the current user's gender
    	/// </summary>
    	private void SetToggleButton()
    	{
    		// Both objects must exist at these paths in the prefab; a missing one makes Find
    		// return null and this line throw.
    		GameObject toggleButton = transform.Find(TOGGLE_BUTTON_PATH).gameObject;
    		toggleGlow = transform.Find(TOGGLE_GLOW_PATH).gameObject;

    		// A false or missing flag hides both the button and its glow.
    		if(UserDataManager.instance.GetCurrentUser().m_boyFeatures == true){
    			toggleButton.SetActive(true);
    			toggleGlow.SetActive(true);
    		} else {
    			toggleButton.SetActive(false);
    			toggleGlow.SetActive(false);			
    		}
    	}

    	/// <summary>
    	/// Allows setting parameterized data based on the source
    	/// </summary>
    	/// <param name="parameters"></param>
    	protected override void HandleBaseParameters(BasePageParameters parameters)
    	{
    		base.HandleBaseParameters(parameters);

    		RectTransform toggleGlowRect = toggleGlow.GetComponent<RectTransform>();
    	
    		// Moves the glow to x = -199.4 while keeping its y, overriding whatever x the prefab
    		// had.
    		toggleGlowRect.anchoredPosition = new Vector2(-199.4f, toggleGlowRect.anchoredPosition.y);		
    	}
        
        #endregion
        #region Avatar
        private void Avatar()
        {
        	// The avatar data request waits until the config fetch succeeds, so the defaults are
        	// always in place first.
        	AvatarDefaultFetch();
        }

        private void AvatarDataFetch()
        {
        	_webService.GetAvatarData(AvatarDataFetchComplete);
        }

        private void AvatarDataFetchDone()
        {
        	AvatarLoad(avatarInfoPayload);
        }

        /// <summary>
        /// Testing for a nonempty Avatar Item State
        /// If there is content to show update the payload reference
        /// Pass the Avatar Info Payload on to show the account information
        /// </summary>
        /// <param name="payload"></param>
        private void AvatarDataFetchComplete(CYDAVIKWebServicesResponse<AvatarInfoPayload> payload)
        {
        	// On a failed call, a null payload or null items, the defaults stay in
        	// avatarInfoPayload and AvatarLoad still runs.
        	if(payload.m_success && payload.m_payload != null && payload.m_payload.m_avatarItems != null){
               	
            	avatarInfoPayload = payload.m_payload;
            }
            AvatarDataFetchDone();
        }

        /// <summary>
        /// Calling the Avatar Maker utility to load in the acquired account information
        /// </summary>
        /// <param name="avatarInfo"></param>
        private void AvatarLoad(IAvatarInfoPayload avatarInfo)
        {
        	// The chain only gets here after the config step stored a non-null payload.
        	AvatarItemsPayload avatarItemspayload = avatarInfo.GetAvatarPayload();
        	AvatarMaker avatarMaker = new AvatarMaker(_webService);
    		avatarMaker.GetAvatar(avatarItemspayload, OnAvatarMakerComplete);
        }

        /// <summary>
        /// Setting up the Sprite on the Avatar area
        /// </summary>
        /// <param name="data"></param>
        private void OnAvatarMakerComplete(AvatarData data)
        {
        	avatarData = data;
        	// With scale 0.44, an avatar 400 wide and 800 tall with offset (50, 20) gets sizeDelta
        	// (176, 352) and shifts by (22, -8.8), since y of the offset is negated.
        	float scale = 0.44f;
    		avSprite = Sprite.Create(avatarData.texture,new Rect(0,0, avatarData.texture.width, avatarData.texture.height), Vector2.zero);
    		avatarImage = transform.Find(AVATAR_BASE_PATH).GetComponent<Image>();
    		avatarImage.rectTransform.sizeDelta = new Vector2(avatarData.width, avatarData.height) * scale;
    		Vector2 myPosition = avatarImage.rectTransform.anchoredPosition;
    		avatarImage.rectTransform.anchoredPosition = myPosition + new Vector2(avatarData.offset.x, -avatarData.offset.y) * scale;
    		avatarImage.sprite = avSprite;
    		// Tweens the image alpha to 1 over one second.
    		avatarImage.DOFade (1f, 1f);
        }

        /// <summary>
        /// Runs the full chain again, starting from the config fetch.
        /// </summary>
        private void AvatarDefault()
        {
        	AvatarDefaultFetch();
        }

        /// <summary>
        /// Tap into the Web Service prepping for the return. 
        /// </summary>
        private void AvatarDefaultFetch()
        {	
        	_webService.GetPlatformStoreData<GirlsClothingStoreConfigPayload>(store_get_key, AvatarDefaultFetchReturn);
        }

    	private void AvatarDefaultFetchDone()
        {
    		AvatarDataFetch();
        }

        /// <summary>
        /// Handles the return from the call to the Web Service level
        /// </summary>
        /// <param name="result"></param>
    	private void AvatarDefaultFetchReturn(CYDAVIKWebServicesResponse<GirlsClothingStoreConfigPayload> result)
        {
            if (result.m_success)
            {
                AvatarDefaultFetchSuccess(result.m_payload);
            }
            else
            {
                // Failure is only logged; nothing further is requested and the avatar stays unset.
                AvatarDefaultFetchFail();
            }
        }

        /// <summary>
        /// The final destination on the Clothing Store client for the payload. 
        /// This method registers the default package, if the payload was successful
        /// </summary>
        /// <param name="payload"></param>
    	private void AvatarDefaultFetchSuccess(GirlsClothingStoreConfigPayload payload)
        {
            // A missing payload, store payload or default info logs an error and returns, so the
            // avatar data fetch never starts.
            if(payload == null)
            {
                Debug.LogError("AvatarDefaultFetchSuccess payload is null!");
                return;
            }
            if(payload.m_platformStorePayload == null)
            {
                Debug.LogError("AvatarDefaultFetchSuccess payload.m_platformStorePayload is null!");
                return;
            }
            if(payload.m_platformStorePayload.m_avatarDefaultInfo == null)
            {
                Debug.LogError("AvatarDefaultFetchSuccess payload.m_platformStorePayload.m_avatarDefaultInfo is null!");
                return;
            }
    		
    		avatarInfoPayload = payload.m_platformStorePayload.m_avatarDefaultInfo;

    		// Runs before AvatarDefaultFetchDone so AvatarDefaults hold this store's values before
    		// any avatar is built.
    		SetupAvatarDefaults();

        	AvatarDefaultFetchDone();
        }

        private void AvatarDefaultFetchFail()
        {
        	Debug.Log("AvatarDefaultFetchFail "+Time.time);
        }

        private void SetupAvatarDefaults()
        {
        	if (avatarInfoPayload == null)
        	{
        		return;
        	}
        	AvatarItemsPayload avatarItemspayload = avatarInfoPayload.GetAvatarPayload();
        	if(avatarItemspayload == null)
        	{
        		return;
        	}

            if (avatarItemspayload.m_pants != null)
            {
                // These static fields keep their values after this page is gone; a null item
                // leaves the previous value untouched.
                AvatarDefaults.PANTS_IMAGE_PATH = avatarItemspayload.m_pants.GetPath();
                AvatarDefaults.PANTS_OFFSET = avatarItemspayload.m_pants.GetOffset();
                AvatarDefaults.PANTS_PIVOT = avatarItemspayload.m_pants.GetPivot();
            }
            if (avatarItemspayload.m_shirt != null)
            {
                AvatarDefaults.SHIRT_IMAGE_PATH = avatarItemspayload.m_shirt.GetPath();
                AvatarDefaults.SHIRT_OFFSET = avatarItemspayload.m_shirt.GetOffset();
                AvatarDefaults.SHIRT_PIVOT = avatarItemspayload.m_shirt.GetPivot();
            }

        }

        private void Cleanup()
        {
        	if(avatarImage != null)
        	{
    			avatarImage.enabled = false;
        	}
        	avSprite = null;
        	if(avatarData != null)
        	{
    			// Frees the texture at once; the sprite is only dereferenced and the image
    			// disabled rather than destroyed.
    			GameObject.DestroyImmediate(avatarData.texture);
    			avatarData= null;
        	}
        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.MyRoom.Data;
using CYDAVIK.DalneTia.MyRoom.Payloads.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using Newtonsoft.Json;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Core.V1.Settings;

namespace CYDAVIK.DalneTia.MyRoom
{
	/// <summary>
	/// Manager class for the MY room scene.
	/// </summary>
	public class MyRoomManager : MonoBehaviour
	{
		/// <summary>Path to the drawer object.</summary>
		private const string DRAWER_OBJ = "Content/UIPanel/Drawer";

		/// <summary>Path to the current object.</summary>
		private const string CURRENT_LOCATION_OBJ = "Content/UIPanel/Current_Location";

		/// <summary>Path to the location_selector object.</summary>
		private const string LOCATION_SELECTOR_OBJ = "Content/UIPanel/Location_Selector";

		/// <summary>Path to the item manager.</summary>
		private const string ITEM_MANAGER_OBJ = "Content/UIPanel/Item_Manager";

		/// <summary>The back button.</summary>
		private const string BACK_BUTTON = "BackButton";

		/// <summary>The base object path.</summary>
		private const string BASE_TRANSFORM = "Content";

		/// <summary>Object path for the animations</summary>
		private const string ANIMATION_BASE = "Content/UIPanel";
          
        /// <summary>Breakpoint for which memory check is performed</summary>
        private const int LOW_MEMORY_ITEM_COUNT_THRESHOLD = 50;

		/// <summary>The vo welcome.</summary>
		private const string SOUND_WELCOME = "my_rooom_vo_welcome";

		/// <summary>The path to the category audio config json.</summary>
		private const string CATEGORY_AUDIO = "!PrefabsForBuildOnly/MyRoom/MyRoomCategoryAudioConfig";

		/// <summary>The path to the subcategory strings config json.</summary>
		private const string SUBCATEGORY_STRINGS = "!PrefabsForBuildOnly/MyRoom/MyRoomSubcategoryStringsConfig";

		/// <summary>Generic handler</summary>
		public System.Action updateCallback = null;

		/// <summary>An avatar</summary>
		public Avatar avatar = null;

		/// <summary>The drawer that holds item categories.</summary>
		private Drawer drawer = null;

		/// <summary>Static reference</summary>
		public static MyRoomManager Instance = null;

		/// <summary>An instance of the Model class.</summary>
		public MModel model;

		/// <summary>Reference to the location selector.</summary>
		private LocationSelector locationSelector = null;

		/// <summary>An item manager.</summary>
		private ItemManager itemManager = null;

		/// <summary>The back button handler</summary>
		PointerEventHandler backButton = null;

		/// <summary>The onSetupComplete callback.</summary>
		private System.Action<bool> SetupCallback;

		/// <summary>List of items to drop room items on - meaning items don't go back to drawer.</summary>
		public List<RectTransform> roomItemDropRestrictor = null;

		/// <summary>The GetInfo payload data.</summary>
		private GetInfoPayload payloadGetinfo;

		/// <summary>An instance of the SpriteManager class.</summary>
		public SpriteManager spriteManger = null;

		/// <summary>The canvas that this manager shows</summary>
		/// <value>The canvas.</value>
		public UnityEngine.Canvas canvas { get; protected set; }

		/// <summary>An instance of the MaterialManager class.</summary>
		public MaterialManager materialManager = null;

		/// <summary>An instance of the AudioManager Class</summary>
		public AudioManager audioManager = null;

		/// <summary>Image Manager instance</summary>
		public ImageManager imageManager = null;
        
		/// <summary>Asset Manager instance</summary>
		public AssetManager assetManager = null;
        
        // Loop to call "intialization" to take place fractionally after most start logic
		public void Update()
		{
			// Anything added to this delegate runs on the main thread on the next frame; the
			// GetInfo response uses it to defer model creation.
			if (updateCallback != null)
			{
				updateCallback();
			}
		}

		/// <summary>Handles the logic for when the back button has been pressed.</summary>
		private void OnButtonBackPressed()
		{
			if (InputManager.Instance == null)
			{
				return;
			}

			// The back press is dropped while the input manager is refusing clicks, so no native
			// back message is sent.
			if (!InputManager.Instance.CanButtonBeClicked())
			{
				return;
			}
            
			Transmitter.instance.Send(new NativeBackButtonPressedSC());
		}

		/// <summary>
		/// Any clean up necessary when this object is destroyed.
		/// </summary>
		private void Cleanup()
		{
			// Each reference is checked before use because Cleanup runs from OnDestroy even when
			// Setup never got far enough to create it.
			if (model != null)
			{
				model.CleanUp();
			}

			if (backButton != null)
			{
				backButton.OnTapAction -= OnButtonBackPressed;
			}

			if (drawer != null)
			{
				drawer.CleanUp();
			}

			if (locationSelector != null)
			{
				locationSelector.CleanUp();
			}

			if (itemManager != null)
			{
				itemManager.CleanUp();
				itemManager = null;
			}

			if (assetManager != null)
			{
				this.assetManager.CleanUp();
				this.assetManager = null;
			}
            

			if (imageManager != null)
			{
				imageManager.CleanUp();
				imageManager = null;
			}

			if (materialManager != null)
			{
				materialManager.CleanUp();
			}
			materialManager = null;

			// The static reference is cleared only when it points at this object, so destroying a
			// duplicate leaves the live manager in place.
			if (Instance == this)
			{
				Instance = null;
			}
		}

		/// <summary>Enters the sequence begin.</summary>
		public void EnterSeqBegin()
		{
			EnterSeqEnd();
		}

		/// <summary>Enters the sequence end.</summary>
		private void EnterSeqEnd()
		{
		}

		/// <summary>
		/// Exits the sequence begin.
		/// </summary>
		private void ExitSeqBegin()
		{
		}

		/// <summary>
		/// Exits the sequence end.
		/// </summary>
		private void ExitSeqEnd()
		{
		}

		/// <summary>Any clean up necessary when this object is destroyed.</summary>
		private void OnDestroy()
		{
			Cleanup();
		}

		/// <summary>Sets the pointer(delegate) handlers for children of this object.</summary>
		/// <param name="child">The children of this EventHandler.</param>
		/// <param name="pointerEventHandler">The pointer event handler.</param>
		public void SetPointerHandler(GameObject child, PointerEventHandler pointerEventHandler)
		{
			switch (child.name)
			{
				case BACK_BUTTON:
					backButton = pointerEventHandler;
					// The back button's rect is added so items dropped on it are not returned to
					// the drawer; the list must already exist, which Setup guarantees only after
					// SetupModel has run.
					backButton.OnTapAction += OnButtonBackPressed;

					RectTransform backRectTransform = backButton.GetComponent<RectTransform>();

					if (backRectTransform != null)
					{
						roomItemDropRestrictor.Add(backRectTransform);
					}
					break;
			}
		}

		/// <summary>
		/// Setup the game screen with the specified callback.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void Setup(System.Action<bool> callback)
		{
			// The managers are created before SetupModel because the GetInfo response writes the
			// ticket audio path into audioManager.
			materialManager = new MaterialManager();

			audioManager = new AudioManager();

			imageManager = new ImageManager();

			spriteManger = new SpriteManager();

			assetManager = new AssetManager();

			SetupCallback = callback;

			SetupInstance();
			SetupModel();

			// The drop list is created after the GetInfo request starts; this works because the
			// response is handled later, not during this call.
			roomItemDropRestrictor = new List<RectTransform>();
		}

		/// <summary>
		/// (1) Sets up a reference to this script instance class (static pointer to this
		/// script context, which that then any other script can access to use these 
		/// script variables/functions.)
		/// </summary>
		private void SetupInstance()
		{
			// Only the first manager becomes Instance; a second one removes this component but
			// keeps its game object.
			if (Instance == null)
			{
				Instance = this;
			}
			else
			{
				Destroy(this);
			}
		}

		/// <summary>
		/// (2) Fired when setup has completed.
		/// </summary>
		private void SetupComplete()
		{
			AudioVoWelcome();

			bool result = true;

			// The callback receives true here and false only from the admittance failure; a failed
			// or timed-out GetInfo call never invokes it.
			SetupCallback(result);
		}

		/// <summary>
		/// (3) Preloads the assets.
		/// </summary>
		private void SetupAssetsPreload()
		{

            // On low-memory devices nothing is preloaded and the flow goes straight to the avatar
            // step.
            if (IsLowMemDevice())
            {
                SetupAssetsPreloadDone();
                return;
            }

			SetupAssetsPreloadAdd();
			assetManager.Preload(SetupAssetsPreloadDone);
		}

		private void SetupAssetsPreloadAdd()
		{
			int count = model.LocationCount();

			for (int i = 0; i < count; ++i)
			{
				MLocation mLocation = model.LocationGetFromIndex(i);

                // This skip of rooms the player has not acquired applies only on low-memory
                // devices, which the caller already bypasses, so in practice every location is
                // queued.
                if (IsLowMemDevice() && !mLocation.acquired)
                {
                    continue;
                }

				long roomSku = mLocation.roomSku;
				// Bundle info is looked up by the room's SKU, and its room manifest is what gets
				// preloaded.
				MBundleInfo bundleInfo = Instance.model.BundleInfoGet(roomSku);
				assetManager.PreloadAdd(roomSku, bundleInfo.room.manifest);
			}
		}

		/// <summary>
		/// (4) Fired when assets preload complete.
		/// </summary>
		void SetupAssetsPreloadDone()
		{
			SetupAvatar();
		}

		/// <summary>
		/// (6) Sets up the avatar.
		/// </summary>
		private void SetupAvatar()
		{
			// It's possible this person has not yet been given their MY Room Avatar
			if (payloadGetinfo != null)
			{
				avatar = new Avatar();
				// The avatar is loaded only to fill model.avatarData; both the success and the
				// failure callback continue setup the same way.
				avatar.Load(payloadGetinfo.m_avatar, SetupAvatarRequestComplete, SetupAvatarRequestFail);
			}
			else
			{
				SetupAvatarDone();
			}
		}

		/// <summary>
		/// (7) Fired when the avatar request completes successfully.
		/// </summary>
		/// <param name="avatarData">Avatar data.</param>
		private void SetupAvatarRequestComplete(AvatarData avatarData)
		{
			model.avatarData = avatarData;
			SetupAvatarDone();
		}

		/// <summary>
		/// (7) Fired when the avatar request fails.
		/// </summary>
		private void SetupAvatarRequestFail()
		{
			SetupAvatarDone();
		}

		/// <summary>
		/// (9) Fired when the avatar setup is complete.
		/// </summary>
		private void SetupAvatarDone()
		{
			// The temporary avatar is released once its data has been copied into the model.
			if (avatar != null)
			{
				avatar.CleanUp();
				avatar = null;
			}

			SetupComponents();
		}

		/// <summary>
		/// (Optional--at initialisation) Sets up the category audio.
		/// </summary>
		/// <returns>The category audio.</returns>
		private AudioPathData SetupCategoryAudio()
		{
			
			TextAsset assetResource = Resources.Load(CATEGORY_AUDIO) as TextAsset;
			// The JSON resource must exist; a missing file makes the cast yield null and the text
			// access throws.
			AudioPathData audioPath = JsonConvert.DeserializeObject<AudioPathData>(assetResource.text);
			return audioPath;
		}

		/// <summary>
		/// (Optional--at initialisation) Sets up the subcategory strings.
		/// </summary>
		/// <returns>The subcategory strings.</returns>
		private Dictionary<string, string> SetupSubcategoryStrings()
		{
			TextAsset assetResource = Resources.Load(SUBCATEGORY_STRINGS) as TextAsset;
			Dictionary<string, string> mapping = JsonConvert.DeserializeObject<Dictionary<string, string>>(assetResource.text);
			return mapping;
		}

		/// <summary>
		/// (5) Sets up the model.
		/// </summary>
		private void SetupModel()
		{
			SetupPayloadGetInfo();
		}

		/// <summary>
		/// (8) Fired when the Model setup is complete.
		/// </summary>
		private void SetupModelComplete()
		{
			SetupAdmittanceCheck();
		}

		private void SetupAdmittanceCheck()
		{
            if (IsLowMemDevice())
            {
                SetupAdmittanceLowMemDevice();
            }
            else
            {
                SetupAdmittanceHighMemDevice();
            }
		}
        
		private void SetupAdmittanceFail()
		{
			UnityEngine.Debug.Log("SetupAdmittanceFail");
			bool result = false;
			SetupCallback(result);
		}

		private void SetupAdmittanceSuccess()
		{
			UnityEngine.Debug.Log("SetupAdmittanceSuccess");
			SetupAssetsPreload();
		}

        private void SetupAdmittanceLowMemDevice()
        {
            // Low-memory devices are refused the room when the item count across locations is
            // above the threshold.
            if (IsLowMemoryItemExceeded())
            {
                SetupAdmittanceFail();
            }else
            {
                SetupAdmittanceSuccess();
            }

        }

        private void SetupAdmittanceHighMemDevice()
        {
            SetupAdmittanceSuccess();
		}
		/// <summary>
		/// (5.0) Sets up the get info payload.
		/// </summary>
		private void SetupPayloadGetInfo()
		{
			// A threshold of -1 is passed to the service unchanged.
			int retainMadeItemThreshold = -1;
			APICalls.GetInfoPayload(
				retainMadeItemThreshold,
				SetupPayloadGetInfoReturn,
				SetupPayloadGetInfoFail,
				SetupPayloadGetInfoTimeOut);
		}

		/// <summary>
		/// (5.0) Fired when SetupPayloadInitialize has completed.
		/// </summary>
		private void SetupPayloadGetInfoComplete()
		{
			SetupModelComplete();
		}

		/// <summary>
		/// (5.0) Handles the returned payload from the GetInfo API call.
		/// </summary>
		/// <param name="payload">Payload.</param>
		private void SetupPayloadGetInfoReturn(CYDAVIKWebServicesResponseWithLayout<GetInfoPayload> payload)
		{
			if (payload.m_success)
			{
				payloadGetinfo = payload.m_payload;
				// Model creation is deferred to the next Update instead of running inside the web
				// service callback.
				updateCallback += SetupPayloadGetInfoSuccess;

				// Only the English ticket audio path is used; a layout without an "en" key throws
				// here.
				string path = payload.m_layout.m_localizedTicketAudio["en"];
				this.audioManager.SetTicketVOPath(path);
			}
			else
			{
				Debug.LogError("The API Could not retrieve the GetInfo payload.");
			}
		}

		public void SetupPayloadGetInfoSuccess()
		{
			// The handler removes itself first, so the model is built once even though Update
			// keeps running.
			updateCallback -= SetupPayloadGetInfoSuccess;
			SetupPayloadGetInfoSuccess(payloadGetinfo);
		}

		/// <summary>
		/// (5.0) Fired when the call to GetInfo has failed.
		/// </summary>
		private void SetupPayloadGetInfoFail()
		{
		}

		/// <summary>
		/// (5.0) Potentially fired when there is a timeout on the call to GetInfo.
		/// </summary>
		private void SetupPayloadGetInfoTimeOut()
		{
		}

		/// <summary>
		/// (5.0.0) Fired when SetupPayloadGetInfoRequestComplete has completed.
		/// </summary>
		/// <param name="payload">Snapshot payload</param>
		private void SetupPayloadGetInfoSuccess(GetInfoPayload payload)
		{
			// A second response after the model exists is ignored, which prevents setting it up
			// twice.
			if (model == null)
			{
				AudioPathData audioPath = SetupCategoryAudio();

				model = new MModel(payload);
				model.SetupAudioPaths(audioPath);
				model.SetupSubcategoryStrings(SetupSubcategoryStrings());

				SetupPayloadGetInfoComplete();
			}
		}

		#region Setup Components

		/// <summary>
		/// (12) Sets up the components of the game screen ex. Character creation.
		/// </summary>
		private void SetupComponents()
		{
			gameObject.AddComponent<InputManager>();
			canvas = gameObject.GetComponent<Canvas>();

			// Unknown and 3:2 screens use the universal scaler and are then treated as 4:3, so
			// they also get the drawer animation.
			bool isAspectRatio4x3 = IsAspectRatio4x3();

			//Attach the Scaler here
			if (IsUnknownOr3x2())
			{
				//Pre Process
				this.transform.FindObjectAddComponent<MyRoomUniversalScaler>(BASE_TRANSFORM);
				isAspectRatio4x3 = true;
			}
			else if (!isAspectRatio4x3)
			{
				gameObject.AddComponent<MyRoomScaler>();
			}

			drawer = transform.Find(DRAWER_OBJ).gameObject.AddComponent<Drawer>();
			// The drawer opens on the new-items category.
			drawer.PopulateCategory(MModel.MCategoryTypes.NEW_ITEMS, true);

			if (isAspectRatio4x3)
			{
				drawer.SetAnimation(transform.FindObjectAddComponent<MyRoomUIDrawerAnimation>(ANIMATION_BASE));
				// On 4:3-treated screens the drawer handle also counts as a drop target that keeps
				// items in the room.
				roomItemDropRestrictor.Add(drawer.GetHandleRect());
			}

			itemManager = transform.Find(ITEM_MANAGER_OBJ).gameObject.AddComponent<ItemManager>();
			locationSelector = transform.Find(LOCATION_SELECTOR_OBJ).gameObject.AddComponent<LocationSelector>();
			locationSelector.Setup();

			SetupComponentsComplete();
		}

		/// <summary>
		/// (13) Fired when all components are set up.
		/// </summary>
		private void SetupComponentsComplete()
		{
			SetupComplete();
		}

		#endregion

		/// <summary>
		/// Determines whether [is aspect ratio4x3].
		/// </summary>
		/// <returns><c>true</c> if [is aspect ratio4x3]; otherwise, <c>false</c>.</returns>
		public bool IsAspectRatio4x3()
		{
			return QualityManager.GetAspect() == AspectRatio.STANDARD_4_3;
		}

		/// <summary>
		/// Determines whether [is aspect ratio wide].
		/// </summary>
		/// <returns><c>true</c> if [is aspect ratio wide]; otherwise, <c>false</c>.</returns>
		public bool IsAspectRatioWide()
		{
			return (QualityManager.GetAspect() == AspectRatio.WIDE_16_9 ||
			        QualityManager.GetAspect() == AspectRatio.WIDE_16_10 ||
			        QualityManager.GetAspect() == AspectRatio.WIDE_19_9);
		}

		/// <summary>
		/// Determines whether [is aspect ratio unknown or3x2].
		/// </summary>
		/// <returns><c>true</c> if [is aspect ratio unknown or3x2]; otherwise, <c>false</c>.</returns>
		public bool IsUnknownOr3x2()
		{
			return (QualityManager.GetAspect() == AspectRatio.STANDARD_3_2 ||
			        QualityManager.GetAspect() == AspectRatio.UNKNOWN);
		}

		#region Misc Helpers

		/// <summary>
		/// Plays the welcome VO
		/// </summary>
		private void AudioVoWelcome()
		{
			bool queueSound = true;
			UnityAudioPlayerController.instance.PlaySoundById(SOUND_WELCOME);
		}
        
        /// <summary>
        /// Calculates the memory footprint for the player
        /// </summary>
        /// <returns>The item count.</returns>
        public int MemoryItemCount()
        {
            int countLocations = model.LocationsItemCount();
            return countLocations;
        }
        
        /// <summary>
        /// Checks if the player has exceeded their memory footprint
        /// </summary>
        /// <returns>true|false</returns>
        public bool IsLowMemoryItemExceeded(int additionalItems = 0)
        {
            int memoryItemCount = MemoryItemCount() + additionalItems;
            bool result = false;

            // Exceeding the threshold counts only on low-memory devices; elsewhere this always
            // returns false, whatever the count.
            if (memoryItemCount > LOW_MEMORY_ITEM_COUNT_THRESHOLD && IsLowMemDevice())
            {
                result = true;
            }

            Debug.Log("IsLowMemoryItemExceeded IsLowMemDevice = " + IsLowMemDevice() + " " + Time.time);
            Debug.Log("IsLowMemoryItemExceeded total = " + memoryItemCount + " " + Time.time);
            Debug.Log("IsLowMemoryItemExceeded LOW_MEMORY_ITEM_COUNT_THRESHOLD = " + LOW_MEMORY_ITEM_COUNT_THRESHOLD + " " + Time.time);
            Debug.Log("IsLowMemoryItemExceeded exceeded = " + result + " " + Time.time);
            
            return result;
        }

        public bool IsLowMemDevice()
        {
            Debug.Log("IsLowMemDevice = " + SystemInfo.systemMemorySize);
            // SystemInfo.systemMemorySize is in megabytes, so devices with 512 MB or less count as
            // low memory.
            return SystemInfo.systemMemorySize <= 512;
        }

		#endregion

	}
}

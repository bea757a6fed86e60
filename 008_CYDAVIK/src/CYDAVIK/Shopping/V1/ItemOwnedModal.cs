/*
 * Builds and runs a store popup that tells the player an item is already owned. Create
 * instantiates the prefab, adds this component and calls Setup. Setup finds child widgets by fixed
 * paths, attaches PointerEventHandler components for tap and hold input, sizes the two buttons,
 * and copies text and callbacks from the parameters. The modal then stays hidden until Show plays
 * the voice-over and loads the item image. Taps on accept, cancel, close or the backdrop send
 * analytics before acting, and Close stops and releases audio before Cleanup detaches handlers and
 * drops the services. paramData, set in Setup, is read by most later methods, so Setup must come
 * first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Shopping.V1
{
	public class ItemOwnedModal : CYDAVIK.Core.V1.UI.Modal
    {
		//
		// Inspector variables
		//

		public GameObject			m_blocker;	
		public Button				m_closeButton;
		public CYDAVIK.Core.V1.UI.TextMeshProButton			m_cancelButton;
		public Image				m_itemImage;
		public TMPro.TextMeshProUGUI			m_itemName;		
		public TMPro.TextMeshProUGUI			m_messageBottom;

		//
		// Class Variables
		//
		private CYDAVIK.Store.Interface.IStoreAnalyticsService _analyticsService;
		private CYDAVIK.Shopping.V1.Interface.IStoreImageService _imageService;	
		/// <summary>
		/// AUDIO_TAG and AUDIO_ITEM are the tag and unique id given to the item sound, so
		/// StopAudioItem can stop it by id and ReleaseSound can release it by tag.
		/// </summary>
		private const string AUDIO_TAG				= "OWNED ITEM AUDIO TAG";
		private const string AUDIO_ITEM 			= "OWNED ITEM AUDIO ID";
        private PointerEventHandler cancelButtonHandler;
        private PointerEventHandler acceptButtonHandler;
        private PointerEventHandler closeButtonHandler;
	    private PointerEventHandler blockerHandler;
        private PointerEventHandler itemNameHandler;
        private PointerEventHandler itemImageHandler;
        /// <summary>
        /// Set only in Setup; the hold callbacks, audio helpers, image loading and Cleanup all
        /// dereference it.
        /// </summary>
        private ItemOwnedParameters paramData;

		/// <summary>
		/// Resources path loaded by Create; the PATH_ constants below are looked up under this
		/// prefab's root transform.
		/// </summary>
		private static readonly string  PREFAB_NAME 										= "!PrefabsForBuildOnly/AlreadyOwnedModal";
		private static readonly string 	PATH_BLOCKER 										= "BG_Overlay";
		private static readonly string 	PATH_BUTTON_ACCEPT 									= "ScaleAnchor/Modal UI/Buttons/Right Button";
		private static readonly string 	PATH_BUTTON_CLOSE 									= "ScaleAnchor/Modal UI/Header/CloseTab";
        private static readonly string 	PATH_BUTTON_CANCEL									= "ScaleAnchor/Modal UI/Buttons/Left Button";
        private static readonly string 	PATH_CANVAS_GROUP 									= "ScaleAnchor/Modal UI";
		private static readonly string 	PATH_ITEM_IMAGE 									= "ScaleAnchor/Modal UI/Top/ItemGroup/ItemImage";
		private static readonly string 	PATH_ITEM_NAME 										= "ScaleAnchor/Modal UI/Top/ItemGroup/ItemName";		
		private static readonly string 	PATH_MESSAGE_TOP 									= "ScaleAnchor/Modal UI/Top/ModalMessage";		
		private static readonly string 	PATH_MESSAGE_BOTTOM 								= "ScaleAnchor/Modal UI/ModalQuestion";		
		private static readonly string  PATH_TITLE                                          = "ScaleAnchor/Modal UI/Header/ModalTitle";

		//
		// Data Object
		//
		public class ItemOwnedParameters : CYDAVIK.Core.V1.UI.Modal.Parameters
		{
			
			/// <summary>
			/// Relative path passed through the image service's GetFullPath both when loading and
			/// when unloading the texture.
			/// </summary>
			public string itemImagePath;
			/// <summary>
			/// voAudioId plays when the modal is shown, while acceptAudioId and cancelAudioId play
			/// when those buttons are held rather than tapped; a null or empty id skips playback.
			/// </summary>
			public string voAudioId;
			public string acceptAudioId;
			public string cancelAudioId;
			public string itemName;			
			public string messageBottom;
			/// <summary>
			/// Clip path for the sound played when the item name or image is tapped.
			/// </summary>
			public string itemAudioPath;
			public string m_acceptText;
			public string m_cancelText;
		}

        //
        // MONOBEHAVIOUR
        //
		protected override void Awake()
		{
			// If the prefab is active, Awake runs during AddComponent in Create, so these two
			// references are found before Setup looks up the rest.
			m_canvasGroup = base.transform.FindObjectGetComponent<CanvasGroup>(PATH_CANVAS_GROUP);
		    m_acceptButton = base.transform.FindObjectGetComponent<CYDAVIK.Core.V1.UI.TextMeshProButton>(PATH_BUTTON_ACCEPT);

            base.Awake();
		}

        //
        // CALLBACKS
        //
        protected void OnAcceptHold()
        {
            if (!string.IsNullOrEmpty(paramData.acceptAudioId))
            {
                CYDAVIK.UnityAudio.V1.UnityAudioPlayerController.instance.PlaySoundById(paramData.acceptAudioId);
            }
        }

        protected void OnCancelHold()
        {
            if (!string.IsNullOrEmpty(paramData.cancelAudioId))
            {
                CYDAVIK.UnityAudio.V1.UnityAudioPlayerController.instance.PlaySoundById(paramData.cancelAudioId);
            }
        }

		/// <summary>
		/// The accept analytics event is sent before base.OnAcceptButton runs.
		/// </summary>
		protected override void OnAcceptButton()
		{
			_analyticsService.SendClickModalItemOwnedAccept();
			base.OnAcceptButton ();
		}

		protected override void OnCancelButton()
		{
			_analyticsService.SendClickModalItemOwnedCancel();
			// Cancel and close both also report the same modal-cancel page view.
			_analyticsService.SendPageViewModalCancel();
			base.OnCancelButton ();
		}

		/// <summary>
		/// Shared by the close tab and the backdrop blocker, so tapping outside the dialog counts
		/// as a close.
		/// </summary>
		protected void OnCloseButton()
		{
			_analyticsService.SendClickModalItemOwnedClose();
			_analyticsService.SendPageViewModalCancel();
			Close ();
		}

		protected void OnItemClicked(){
			PlayAudioItem ();
		}        

        //
        // INITIALIZATION
        //
        /// <summary>
        /// Sets the item image that will be shown in the owned modal.
        /// </summary>
        /// <param name="texture"></param>
		public void SetItemImage(Texture2D texture)
		{			
			// Pivot (0,1) puts the sprite's origin at its top-left corner, and the rect spans the
			// whole texture; a 256x128 texture gives Rect(0,0,256,128).
			var pivot 	= new Vector2 (0.0f, 1.0f);
			var rect 	= new Rect(0.0f, 0.0f, texture.width, texture.height);						
			m_itemImage.sprite = Sprite.Create(texture, rect, pivot);
		}

        public void Setup(ItemOwnedParameters param, 
                          CYDAVIK.Store.Interface.IStoreAnalyticsService analyticsService,
                          CYDAVIK.Shopping.V1.Interface.IStoreImageService imageService)
        {			
			// Services and paramData are stored first because SetupButtons and SetupParameters
			// read paramData, and both rely on the components SetupComponents finds.
			_analyticsService = analyticsService;
			_imageService = imageService;
            paramData = param;
            SetupComponents ();
            SetupButtons ();
            SetupParameters();
        }

        protected void SetupComponents()
        {
			
			m_blocker 				= base.transform.FindGameObject(PATH_BLOCKER);
			m_closeButton 			= base.transform.FindObjectGetComponent<Button>(PATH_BUTTON_CLOSE);
			m_cancelButton 			= base.transform.FindObjectGetComponent<CYDAVIK.Core.V1.UI.TextMeshProButton>(PATH_BUTTON_CANCEL);
			m_itemImage 			= base.transform.FindObjectGetComponent<Image>(PATH_ITEM_IMAGE);
			m_itemName 				= base.transform.FindObjectGetComponent<TMPro.TextMeshProUGUI>(PATH_ITEM_NAME);
			m_messagePro 			= base.transform.FindObjectGetComponent<TMPro.TextMeshProUGUI>(PATH_MESSAGE_TOP);
			m_messageBottom 		= base.transform.FindObjectGetComponent<TMPro.TextMeshProUGUI>(PATH_MESSAGE_BOTTOM);
			m_titlePro              = base.transform.FindObjectGetComponent<TMPro.TextMeshProUGUI>(PATH_TITLE);
		}

        protected void SetupButtons()
        {
            // Accept taps are routed through acceptButtonHandler below, and removing
            // OnAcceptButton from onClick keeps one tap from calling it twice if it was registered
            // there.
            m_acceptButton.onClick.RemoveListener(OnAcceptButton);

            // HANDLERS
            cancelButtonHandler = m_cancelButton.gameObject.AddComponent<PointerEventHandler>();
            acceptButtonHandler = m_acceptButton.gameObject.AddComponent<PointerEventHandler>();
            closeButtonHandler = m_closeButton.gameObject.AddComponent<PointerEventHandler>();
		    blockerHandler = m_blocker.gameObject.AddComponent<PointerEventHandler>();
            itemNameHandler = m_itemName.gameObject.AddComponent<PointerEventHandler>();
            itemImageHandler = m_itemImage.gameObject.AddComponent<PointerEventHandler>();

			// CALLBACKS
            cancelButtonHandler.OnHoldAction += OnCancelHold;
            acceptButtonHandler.OnHoldAction += OnAcceptHold;

            acceptButtonHandler.OnTapAction += OnAcceptButton;
            cancelButtonHandler.OnTapAction += OnCancelButton;
            closeButtonHandler.OnTapAction += OnCloseButton;
			blockerHandler.OnTapAction += OnCloseButton;
            itemNameHandler.OnTapAction += OnItemClicked;
            itemImageHandler.OnTapAction += OnItemClicked;
					
			// When we initialize the buttons, we will want to set the text and then resize.
			// The reason for this is that the text widths will happily grow larger and goes offscreen.
			// Whatever size the text appears to be currently, the width will also depend on it.
			m_acceptButton.SetText(paramData.m_acceptText);
			m_cancelButton.SetText(paramData.m_cancelText);	
            
            // Update Canvas
			Canvas.ForceUpdateCanvases();

			// Grab the components that are within the parent objects. Manage their sizing
			// in canvas UI to not go off-screen.
			RectTransform accept = m_acceptButton.GetComponent<RectTransform>();
			RectTransform cancel = m_cancelButton.GetComponent<RectTransform>();

			// If either button reaches 200 units wide, both get 30-unit side padding and the
			// layout is rebuilt before the widths are compared.
			var maxWidth = 200f;
			
			if(accept.sizeDelta.x >= maxWidth || cancel.sizeDelta.x >= maxWidth)
			{
				m_acceptButton.GetComponent<HorizontalLayoutGroup>().padding = new RectOffset(30, 30, 0, 0);
				m_cancelButton.GetComponent<HorizontalLayoutGroup>().padding = new RectOffset(30, 30, 0, 0);
				Canvas.ForceUpdateCanvases();
			}

			if(accept != null && cancel != null)
			{
				// Matches widths by raising the narrower button's preferred width to the wider
				// one's: with accept at 180 and cancel at 120, cancel's LayoutElement gets 180. On
				// a tie the else branch sets accept to cancel's equal width, and a button without
				// a LayoutElement is left alone.
				if(accept.sizeDelta.x > cancel.sizeDelta.x)
				{
					LayoutElement le = cancel.gameObject.GetComponent<LayoutElement>();
					if(le != null)
					{
						le.preferredWidth = accept.sizeDelta.x;
					}				
				}
				else 
				{
					LayoutElement le = accept.gameObject.GetComponent<LayoutElement>();
					if(le != null)
					{
						le.preferredWidth = cancel.sizeDelta.x;
					}					
				}	
			}
        }

        protected void SetupParameters()
        {
            // Set the Parameters
			m_itemName.text 	= paramData.itemName;
			m_titlePro.text 	= paramData.m_title;
			m_messagePro.text 	= paramData.m_message;
			m_messageBottom.text= paramData.messageBottom;

            // An empty bottom message hides its text object instead of leaving a blank line.
            if (m_messageBottom.text == string.Empty)
            {
				m_messageBottom.gameObject.SetActive(false);
			}

            // Accept and Cancel are taken from the base parameters' callbacks.
            Accept = paramData.m_acceptCallback;
            Cancel = paramData.m_cancelCallback;
        }
        
        //
        // CLEANUP
        //

        private void Cleanup()
	    {
            // Cleanup Texture
	        string fullTexturePath = _imageService.GetFullPath(paramData.itemImagePath);
	        // Unloads the image using the same full path and callbacks that LoadImage used.
	        _imageService.UnloadTexture(fullTexturePath, m_itemImage, LoadImageSuccess, LoadImageFail);

            // Cleanup Buttons
            cancelButtonHandler.OnHoldAction -= OnCancelHold;
	        acceptButtonHandler.OnHoldAction -= OnAcceptHold;

	        acceptButtonHandler.OnTapAction -= OnAcceptButton;
	        cancelButtonHandler.OnTapAction -= OnCancelButton;
	        closeButtonHandler.OnTapAction -= OnCloseButton;
	        blockerHandler.OnTapAction -= OnCloseButton;
	        itemNameHandler.OnTapAction -= OnItemClicked;
	        itemImageHandler.OnTapAction -= OnItemClicked;

	        // Nulled only after the unsubscribes, so the services are not used again after Close.
	        _analyticsService = null;
	        _imageService = null;
        }
        
		public override void Close()
		{
			// Audio is stopped and the tag released before base.Close. Cleanup runs last because
			// it still needs _imageService and the handler fields.
			StopAudioVO ();
			StopAudioItem ();
			
			ReleaseSound ();

			base.Close ();
            Cleanup();
		}

		public override void Show()
		{
			// The image load starts only once the modal is shown, after base.Show and the
			// voice-over.
			base.Show ();
			PlayAudioVO ();
			LoadImage ();
		}

        //
        // HELPERS
        //

		public static ItemOwnedModal Create(Transform parent, 
		                           ItemOwnedParameters param,
                                   CYDAVIK.Store.Interface.IStoreAnalyticsService analyticsService,
                                   CYDAVIK.Shopping.V1.Interface.IStoreImageService imageService)
		{
			// The as cast yields null if the loaded asset is not a GameObject.
			GameObject obj 			= UnityEngine.Object.Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
			ItemOwnedModal modal 	= obj.AddComponent<ItemOwnedModal>();
			// Passing false keeps the prefab's local position, rotation and scale rather than
			// preserving its world placement.
			obj.transform.SetParent(parent, false);

			modal.Setup (param, analyticsService, imageService);
			// Returned hidden; the caller must call Show to play the voice-over and load the
			// image.
			modal.Hide();

			return modal;
		}		

        //
        // HELPERS - AUDIO
        //

        private void PlayAudioVO()
		{
			if (!string.IsNullOrEmpty(paramData.voAudioId)) 
			{
                CYDAVIK.UnityAudio.V1.UnityAudioPlayerController.instance.PlaySoundById(paramData.voAudioId);
			}
		}

		private void StopAudioVO()
		{
			if (!string.IsNullOrEmpty(paramData.voAudioId)) 
			{
				CYDAVIK.UnityAudio.V1.UnityAudioPlayerController.instance.StopSound(paramData.voAudioId);
			}
		}
		
		private void PlayAudioItem()
		{
			if (!string.IsNullOrEmpty(paramData.itemAudioPath))
			{
                // The sound is neither auto-played nor destroyed after playing and is registered
                // under a fixed id and tag, so each tap replays it under the same AUDIO_ITEM id.
                CYDAVIK.UnityAudio.V1.SoundConfigParamObject soundConfigParam = new CYDAVIK.UnityAudio.V1.SoundConfigParamObject();

                soundConfigParam.m_isPlayOnLoad 		= false;
                soundConfigParam.m_isPlayOnAwake 		= false;
                soundConfigParam.m_destroyAfterPlaying 	= false;
                soundConfigParam.m_groupType 			= CYDAVIK.UnityAudio.V1.AudioGroupType.ROLLOVER_AUDIO;
                soundConfigParam.m_pathToClip 			= paramData.itemAudioPath;
                soundConfigParam.m_uniqueId 			= AUDIO_ITEM;
                soundConfigParam.m_tag 					= AUDIO_TAG;

                CYDAVIK.UnityAudio.V1.UnityAudioPlayerController.instance.PlaySound(soundConfigParam);
			}
		}

		private void StopAudioItem()
		{
			if (!string.IsNullOrEmpty(paramData.voAudioId))
			{
				CYDAVIK.UnityAudio.V1.UnityAudioPlayerController.instance.StopSound(AUDIO_ITEM);
			}
		}
		
		private void ReleaseSound()
		{
			// Releases every sound registered under AUDIO_TAG, which includes the item sound from
			// PlayAudioItem.
			CYDAVIK.UnityAudio.V1.UnityAudioPlayerController.instance.ReleaseByTag(AUDIO_TAG);
		}
		
		//
		// HELPERS - IMAGE
		//

        private void LoadImage()
		{
			string fullTexturePath 	    = _imageService.GetFullPath(paramData.itemImagePath);
			// LoadImageSuccess turns the returned texture into the sprite, and LoadImageFail
			// unloads the same path.
			_imageService.LoadTexture(fullTexturePath, m_itemImage, LoadImageSuccess, LoadImageFail);
		}
		
		private void LoadImageSuccess(Texture2D texture)
		{
			SetItemImage (texture);
		}

		/// <summary>
		/// On failure the same path and callbacks are handed to UnloadTexture, as in Cleanup.
		/// </summary>
		private void LoadImageFail(string value)
		{
            string fullTexturePath 	    = _imageService.GetFullPath(paramData.itemImagePath);
            _imageService.UnloadTexture(fullTexturePath, m_itemImage, LoadImageSuccess, LoadImageFail);
		}
	}
}

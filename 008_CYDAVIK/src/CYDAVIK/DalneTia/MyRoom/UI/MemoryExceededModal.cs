/*
 * Shows an out-of-memory modal for the room screen and wires its buttons, audio and analytics.
 * Create loads the prefab, parents it and passes parameters to Setup, which sets texts, picks the
 * image, hides the close button if asked, attaches tap and hold handlers, plays the message sound
 * and logs a page view. The isCloseHidden flag is shared by several steps. It decides whether
 * close, overlay and the native back button can dismiss the modal, and which page type analytics
 * reports. Close runs Cleanup before the base close so the handlers added in SetupButtons are
 * detached.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.DalneTia.MyRoom.UI
{
	public class MemoryExceededModal : Core.V1.UI.Modal
	{
		/// <summary>
		/// Per-modal options on top of the base parameters; hideCloseButton defaults to true, so
		/// the modal has no close button unless a caller sets it false.
		/// </summary>
		public class MemoryExceededParameters : Parameters
		{
			public Sprite              image;
			public string              acceptButtonText;
			public string              acceptAudioId;
			public string              messageAudioId;
			public bool                isTopMessage = false;
			public bool                hideCloseButton = true;
		}
		
		public static readonly string PREFAB_NAME = "!PrefabsForBuildOnly/Modal/MemoryExceededModal";
		
		private const string PLATFORM             = "android";
		
		private const string DEFAULT_IMAGE        = "Window/panel/Content/ItemGroup/NoMemoryImage";
		private const string REMOVE_ITEM_IMAGE    = "Window/panel/Content/ItemGroup/ReturnItemImage";
		
		private const string PAGE_VIEW            = "native/popups/my_room/{0}";
		private const string PAGE_DETAIL          = "memory_exception_pop {0}";
		
		private const string ROOM_LOAD			  = "room_load";
		private const string ITEM_ADD			  = "item_add";
		
		private GameObject defaultImage;
		private GameObject removeItemImage;

        private PointerEventHandler acceptButtonHandler;
        private PointerEventHandler closeButtonHandler;
		private PointerEventHandler blockerHandler;

		[SerializeField] protected Button	closeButton;
		[SerializeField] protected GameObject overlay;

		private string acceptAudioId;
		private string messageAudioId;
		
		/// <summary>
		/// Set once in Setup and read afterwards by SetupButtons, AnalyticsReportView, Cleanup and
		/// HandleNativeBackButtonPressed.
		/// </summary>
		private bool isCloseHidden = false;

        private string acceptButtonText = string.Empty;
		
		public void Setup(MemoryExceededParameters parameters)
		{
			// transform.Find returns null when a path is missing from the prefab, so both child
			// paths must exist or .gameObject throws.
			defaultImage = transform.Find(DEFAULT_IMAGE).gameObject;
			removeItemImage = transform.Find(REMOVE_ITEM_IMAGE).gameObject;
			
			m_messagePro.SetText(parameters.m_message);
			m_titlePro.SetText(parameters.m_title);
			
			// A top message moves the message text to the first sibling slot in its parent and
			// swaps the default image for the return-item image.
			if(parameters.isTopMessage)
			{
				m_messagePro.transform.SetAsFirstSibling();
				m_messagePro.fontSize = 21;
				m_messagePro.fontStyle = TMPro.FontStyles.Bold;
				defaultImage.SetActive(false);
				removeItemImage.SetActive(true);
			}

			// This has to run before SetupButtons, which reads isCloseHidden to decide whether the
			// close button and overlay get tap handlers.
			if(parameters.hideCloseButton)
			{
				isCloseHidden = true;
				closeButton.gameObject.SetActive(false);
			}

            SetupButtons(parameters.m_acceptCallback, parameters.m_cancelCallback, parameters.acceptButtonText);

			SetupAudio(parameters.acceptAudioId);
			
			if(!string.IsNullOrEmpty(parameters.messageAudioId))
			{
				UnityAudioPlayerController.instance.PlaySoundById(parameters.messageAudioId);
			}
			
			AnalyticsReportView();            
		}

        private void SetupAudio(string acceptAudioId)
        {
            if(!string.IsNullOrEmpty(acceptAudioId))
            {
                this.acceptAudioId = acceptAudioId;
            }
        }
		
		/// <summary>
		/// A null callback leaves the base Accept or Cancel as it was. A PointerEventHandler
		/// component is added on every call, so calling Setup twice on the same instance would
		/// stack handlers.
		/// </summary>
		private void SetupButtons(Action acceptCallback, Action cancelCallback, string acceptButtonText)
		{
            if (acceptCallback != null)
            {
                Accept = acceptCallback;
            }

            if (cancelCallback != null)
            {
                Cancel = cancelCallback;
            }

            acceptButtonHandler = m_acceptButton.gameObject.AddComponent<PointerEventHandler>();

            // With the close button hidden, neither it nor the overlay gets a handler, so tapping
            // outside the window does not dismiss the modal.
            if(!isCloseHidden)
            {
                closeButtonHandler = closeButton.gameObject.AddComponent<PointerEventHandler>();
				blockerHandler 	   = overlay.AddComponent<PointerEventHandler>();
				closeButtonHandler.OnTapAction += OnCancelButton;
				blockerHandler.OnTapAction 	   += OnCancelButton;
            }

            acceptButtonHandler.OnHoldAction += OnAcceptHold;
            acceptButtonHandler.OnTapAction  += OnAcceptButton;

			// Detaching OnAcceptButton from onClick leaves the tap handler as the route for
			// accept, so one tap reports one click.
			m_acceptButton.onClick.RemoveListener(OnAcceptButton);

            // When no text is given, the field keeps string.Empty, and OnAcceptButton then reports
            // an empty click value.
            if (!string.IsNullOrEmpty(acceptButtonText))
            {
                m_acceptButton.SetText(acceptButtonText);
                this.acceptButtonText = acceptButtonText;
            }
		}
		
		/// <summary>
		/// Example: with the close button hidden, pageType is "room_load", so pageDetailContent is
		/// "memory_exception_pop room_load" and pageView is
		/// "native/popups/my_room/memory_exception_pop room_load".
		/// </summary>
		public void AnalyticsReportView()
		{
			string pageType           = isCloseHidden ? ROOM_LOAD : ITEM_ADD;
			string pageDetailContent  = string.Format(PAGE_DETAIL, pageType);
			string pageView           = string.Format(PAGE_VIEW, pageDetailContent);
			
			string pageArea           = AnalyticsTranslator.instance.GetRecentPageArea();
			string pageDetail         = AnalyticsTranslator.instance.GetPageDetail();

			// The recent page detail must have at least four "::"-separated fields, or indexing
			// [3] throws IndexOutOfRangeException.
			string contentType        = pageDetail.Split(new string[]{"::"}, StringSplitOptions.None)[3];
			// string.Replace swaps every occurrence of that field's text, not only the fourth
			// field.
			string replacedPageDetail = pageDetail.Replace(contentType, pageDetailContent);

			ViewAnalyticsEvent viewEvent = new ViewAnalyticsEvent(pageView, 
																  pageArea, 
																  replacedPageDetail, 
                                                                  true,
																  null,
																  null,
																  false);	
		
			AnalyticsReceiver.instance.LogEvent(viewEvent);
		}
		
		public void AnalyticsReportClick(string clickValue)
		{
			AnalyticsReceiver.instance.LogClickEvent("my room:memory exception pop:"+clickValue,
                                                     string.Empty,
                                                     null,
                                                     true);	
		}

        /// <summary>
        /// Example: with accept text "OK", the click is logged as "my room:memory exception pop:ok"
        /// before the base accept runs.
        /// </summary>
        protected override void OnAcceptButton()
        {
			AnalyticsReportClick(acceptButtonText.ToLower());
        	base.OnAcceptButton();
        }
		
		protected override void OnCancelButton()
        {
			AnalyticsReportClick("close");
        	base.OnCancelButton();
        }

        void OnAcceptHold()
        {
            if(!string.IsNullOrEmpty(acceptAudioId))
            {
                UnityAudioPlayerController.instance.PlaySoundById(acceptAudioId);
            }
        }
		
		/// <summary>
		/// Only handlers that SetupButtons attached are removed; the close and overlay handlers
		/// exist only when the close button was shown.
		/// </summary>
		void Cleanup()
        {
            if(acceptButtonHandler != null)
            {
                acceptButtonHandler.OnHoldAction  -= OnAcceptHold;
            }

            if(!isCloseHidden && closeButtonHandler != null)
            {
                closeButtonHandler.OnTapAction -= OnCancelButton;
				blockerHandler.OnTapAction     -= OnCancelButton;
            }
        }

        /// <summary>
        /// When the close button is hidden, back presses are ignored, so only accept can leave the
        /// modal.
        /// </summary>
        public override void HandleNativeBackButtonPressed()
        {
            if(!isCloseHidden)
            {
                OnCancelButton();
            }
        }
		
		public override void Close()
		{
			Cleanup();
			base.Close();
		}
		
		/// <summary>
		/// The prefab is loaded from Resources, and SetParent with worldPositionStays false keeps
		/// its local layout under parent. With null parameters, Setup is skipped, so no buttons are
		/// wired and no view is logged.
		/// </summary>
		public static MemoryExceededModal Create(RectTransform parent, MemoryExceededParameters parameters)
		{
			GameObject modal  = GameObject.Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
			var modalBehavior = modal.GetComponent<MemoryExceededModal>();
			
			modal.transform.SetParent(parent, false);
			
			if(parameters != null)
			{
				modalBehavior.Setup( parameters );
			}
			
			return modalBehavior;
		}
	}
}

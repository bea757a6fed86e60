/*
 * Presents a popup that explains a hotspot: a title, one fact text, an image, up to three star
 * toggles for picking a fact, and a play toggle whose radial fill shows audio progress. It holds
 * no fact data itself. A controller pushes text, images and star states in through properties and
 * methods, and user input goes back out through the Action callbacks. Show places the popup beside
 * a target rect and plays the up animation. Hide plays the down animation, and only once the
 * animator reports it finished does the view fire the hide callback, clear its contents and
 * deactivate itself.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using CYDAVIK.IOC.V1.UI;
using TMPro;

namespace CYDAVIK.LearningPath.V2
{
	public class HotspotFactsPopupView : View, IHotspotFactsPopupView
	{
		#region Internal Classes

		/// <summary>
		/// Binds a fixed fact index to a parameterless UnityAction, so the three star buttons can
		/// share one handler that still learns which star was pressed.
		/// </summary>
		class FactClickedCommand_Internal
		{
			//-------------------------------------------------------------------------------------------
			public FactClickedCommand_Internal(int factIndex, Action<FactClickedCommand_Internal> buttonClickedCallback)
			{
				FactIndex = factIndex;
				_buttonClickedCallback = buttonClickedCallback;
			}

			private readonly Action<FactClickedCommand_Internal> _buttonClickedCallback;

			public UnityAction ButtonClickHandler { get { return ButtonClickedListener; } }

			public int FactIndex { get; private set; }

			private void ButtonClickedListener()
			{
				_buttonClickedCallback?.Invoke(this);
			}
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Write-only. It maps playback progress to the fill of the play button, inverted so the
		/// ring empties as audio plays: 0.25 gives a fill of 0.75. Values below 0 show a full ring
		/// and values above 1 an empty one.
		/// </summary>
		public float AudioPlaybackProgress
		{
			set
			{
				float clamdedProgress = 1f - value;	//invert progress
				if (value < 0f)
				{
					_playButtonProgress.fillAmount = 1f;
				}
				else if(value > 1f)
				{
					_playButtonProgress.fillAmount = 0f;
				}
				else
				{
					_playButtonProgress.fillAmount = clamdedProgress;
				}
			}
		}

		public string Title { get { return _popupTitle.text; } set { _popupTitle.text = value; } }

		public string FactTitle { get { return _factTitle.text; } set { _factTitle.text = value; } }
		public string FactText { get { return _factText.text; } set { _factText.text = value; } }
		public void ShowFact(int factIndex, string factText)
		{
			FactText = factText;
		}
		public int SelectedFactIndex { get; set; }
		public Action<int> StarClickedCallback { get; set; }
		public Action PlayButtonClickedCallback { get; set; }
		public Action PauseButtonClickedCallback { get; set; }
		public Action OnHidePopupCallback { get; set;}
		#endregion

		#region Override Methods

		/// <summary>
		/// Creates the star click handlers and subscribes to the play toggle; the overlay button is
		/// hooked separately in Awake.
		/// </summary>
		public override void Init()
		{
			base.Init();
			InitializeFactStarButtonClickHandlers();
			_playButtonToggle.onValueChanged.AddListener(OnPlayToggleValueChanged);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Reactivates the object, which a completed hide leaves inactive, so the animator can run;
		/// it then moves the popup beside the origin and triggers the up animation.
		/// </summary>
		public void Show(RectTransform origin)
		{
			if (!gameObject.activeSelf)
			{
				gameObject.SetActive(true);
			}
			UpdateOrigin(origin);
			_animator.AnimateUp();
		}

		public void Hide()
		{
			// Clearing and deactivation wait for OnAnimateDownCompleteCallback, which the
			// animation controller calls once its state returns to idle.
			_animator.AnimateDown(OnAnimateDownCompleteCallback);
		}

		public void SetImage(Sprite image)
		{
			_image.SetSprite(image);
		}

		/// <summary>
		/// Only indices 0 to 2 map to stars; any other index is logged as an error and changes
		/// nothing. isVisible shows or hides the star, and hasPlayed sets whether its toggle is on.
		/// </summary>
		public void InitializeFactStarState(int index, bool isVisible, bool hasPlayed)
		{
			switch (index)
			{
				case 0:
					_star1.gameObject.SetActive(isVisible);
					_star1.isOn = hasPlayed;
					break;
				case 1:
					_star2.gameObject.SetActive(isVisible);
					_star2.isOn = hasPlayed;
					break;
				case 2:
					_star3.gameObject.SetActive(isVisible);
					_star3.isOn = hasPlayed;
					break;
				default:
					Debug.LogError("HotspotFactsPopupView.SetStarState - argument index is out of range: " + index);
					break;
			}
		}

		#endregion

		#region Private Methods

		private void Awake()
		{

			// The animation controller is added at runtime rather than referenced, so it reads the
			// Animator on this same GameObject.
			_animator = gameObject.AddComponent<PopupAnimationController>();

			// Falls back to the first Button found among the children, inactive ones included,
			// when the child reference did not resolve.
			if (_overlayButton == null)
			{
				_overlayButton = this.gameObject.GetComponentInChildren<Button>(true);
			}

			// Removing listeners first leaves the overlay with exactly one Hide listener added
			// here, so any click on it starts the down animation.
			_overlayButton.onClick.RemoveAllListeners();
			_overlayButton.onClick.AddListener(Hide);
		}

		private void OnAnimateDownCompleteCallback()
		{
			// Order matters here: the hide callback fires first, then the texts and image are
			// cleared, and last the object is deactivated, ready for the next Show.
			OnHidePopupCallback?.Invoke();
			Cleanup();
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Converts the origin into the parent's space and puts the popup flush beside it, on the
		/// side toward x = 0. An origin at x 300 with width 100 and a popup of width 400 gives 300
		/// - (50 + 200) = 50; an origin at x -300 gives -50. The popup's y is half the origin's y.
		/// </summary>
		private void UpdateOrigin(RectTransform origin)
		{
			Vector3 originInMyParentSpace = transform.parent.InverseTransformPoint(origin.position);

			float originXDirToMe = originInMyParentSpace.x > 0 ? 1f : -1f;
			float posX = originInMyParentSpace.x - ((origin.rect.width / 2f) + (_rect.rect.width / 2f)) * originXDirToMe;
			float posY = originInMyParentSpace.y / 2;

			_rect.localPosition = new Vector2(posX, posY);	//set local position

			//calc rotation to point at origin
			Vector3 dir1 = (originInMyParentSpace - _rect.localPosition).normalized;
			float angle = Mathf.Atan2(dir1.y, dir1.x) * Mathf.Rad2Deg;	//calc angle
			_pointer.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 180f + angle));			//point at origin (looking down)
		}

		private void Cleanup()
		{
			_image.SetSprite(null);
			_factTitle.text = string.Empty;
			_factText.text = string.Empty;
			_popupTitle.text = string.Empty;
		}

		private void InitializeFactStarButtonClickHandlers()
		{
			// Each handler carries its index 0, 1 or 2 and routes to FactClickedHandler, which
			// forwards that index through StarClickedCallback.
			_factStarButtonHandlers = new[]
			{
				new FactClickedCommand_Internal(0, FactClickedHandler),
				new FactClickedCommand_Internal(1, FactClickedHandler),
				new FactClickedCommand_Internal(2, FactClickedHandler)
			};
			_star1Button.onClick.RemoveAllListeners();
			_star2Button.onClick.RemoveAllListeners();
			_star3Button.onClick.RemoveAllListeners();
			_star1Button.onClick.AddListener(_factStarButtonHandlers[0].ButtonClickHandler);
			_star2Button.onClick.AddListener(_factStarButtonHandlers[1].ButtonClickHandler);
			_star3Button.onClick.AddListener(_factStarButtonHandlers[2].ButtonClickHandler);
		}

		private void FactClickedHandler(FactClickedCommand_Internal cmd)
		{
			int index = cmd.FactIndex;
			StarClickedCallback?.Invoke(index);
		}

		//-------------------------------------------------------------------------------------------
		// ToggleClicked
		//-------------------------------------------------------------------------------------------
		void OnPlayToggleValueChanged(bool isPaused)
		{
			// A toggle value of true is taken as a pause request and false as a play request; each
			// simply forwards to the matching callback.
			if (isPaused)
			{
				PauseButtonClickedCallback?.Invoke();
			}
			else
			{
				PlayButtonClickedCallback?.Invoke();
			}
		}
		#endregion


		[ChildReference()]
		private RectTransform _rect;

		[ChildReference("Overlay")]
		private Button _overlayButton;

		[ChildReference("DynamicContainer")]
		private RectTransform _dynamicContainer;

		[ChildReference("DynamicContainer/Pointer")]
		private GameObject _pointer;

		[ChildReference("DynamicContainer/Pointer/MeshImage")]
		private RectTransform _pointerImage;


		[ChildReference("DynamicContainer/PopupContainer")]
		private RectTransform _popupContainer;

		[ChildReference("DynamicContainer/PopupContainer/Thumbnail")]
		private MeshImage _image;


		[ChildReference("DynamicContainer/PopupContainer/PlayButton")]
		private Toggle _playButtonToggle;

		[ChildReference("DynamicContainer/PopupContainer/PlayButton/ButtonContent/PlayCounter")]
		private Image _playButtonProgress;

		[ChildReference("DynamicContainer/PopupContainer/FactPanel/Text")]
		private TMP_Text _popupTitle;

		[ChildReference("DynamicContainer/PopupContainer/FactPanel/FactCounter/StarContainer1")]
		private Toggle _star1;

		[ChildReference("DynamicContainer/PopupContainer/FactPanel/FactCounter/StarContainer1/Star")]
		private Button _star1Button;

		[ChildReference("DynamicContainer/PopupContainer/FactPanel/FactCounter/StarContainer2")]
		private Toggle _star2;

		[ChildReference("DynamicContainer/PopupContainer/FactPanel/FactCounter/StarContainer2/Star")]
		private Button _star2Button;

		[ChildReference("DynamicContainer/PopupContainer/FactPanel/FactCounter/StarContainer3")]
		private Toggle _star3;

		[ChildReference("DynamicContainer/PopupContainer/FactPanel/FactCounter/StarContainer3/Star")]
		private Button _star3Button;


		[ChildReference("DynamicContainer/PopupContainer/FactPanel/FactText/Title")]
		private TMP_Text _factTitle;

		[ChildReference("DynamicContainer/PopupContainer/FactPanel/FactText/Label")]
		private TMP_Text _factText;

		private FactClickedCommand_Internal[] _factStarButtonHandlers;

		private PopupAnimationController _animator;
	}

}

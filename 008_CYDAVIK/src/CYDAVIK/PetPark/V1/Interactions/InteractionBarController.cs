/*
 * Runs the bar of five interaction buttons. OnViewSetup hides the bar and maps each
 * interaction-type constant to its button object. Populate creates one button controller per map
 * entry on its first call, loads each icon, applies the active pet's moods, and calls its callback
 * once every button has reported. Taps and holds on the buttons are raised again as
 * InteractionButtonClicked and InteractionButtonHeld. UpdateMoodInfo, SetButtonEnabled and
 * UpdateNextActivityInfo read the button list, so Populate must run before any of them.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.PetPark.V1.Interfaces.Interactions;
using CYDAVIK.UIServices.V1.Interfaces;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using CYDAVIK.UIServices.V1.Core;

namespace CYDAVIK.PetPark.V1.Interactions
{
	public class InteractionBarController : ViewController<IInteractionBarView>, IInteractionBarController
	{
		public event InteractionBarControllerEventHandler InteractionButtonClicked;
		public event InteractionBarControllerEventHandler InteractionButtonHeld;

#pragma warning disable 649
		[Inject, UsedImplicitly] private IPetParkConstants _constants;
		[Inject, UsedImplicitly] private IViewFactory _viewFactory;
		[Inject, UsedImplicitly ] private IWebServicesProviderWithCancel _webServicesProvider;
		[Inject, UsedImplicitly ] private IPetParkModel _model;

		private List<IInteractionBarButtonController> _barButtons;
		/// <summary>
		/// Counts the buttons that have reported in the current Populate; it is compared with the
		/// map's entry count.
		/// </summary>
		private int _buttonSetupCompleteCounter;
		private Dictionary<string, GameObject> _interactionButtonMap;
		private Action _setupCompleteCallback;

		public override void OnViewSetup(IView view)
		{
			base.OnViewSetup(view);
			// The bar starts fully transparent, and Show fades it in.
			View.CanvasGroup.alpha = 0;
			_interactionButtonMap = new Dictionary<string, GameObject>()
            {
                {_constants.API_INTERACTION_TYPE_FEED, View.FeedButton},
                {_constants.API_INTERACTION_TYPE_WATER, View.WaterButton},
                {_constants.API_INTERACTION_TYPE_WASH, View.WashButton},
                {_constants.API_INTERACTION_TYPE_PLAY, View.PlayButton},
                {_constants.API_INTERACTION_TYPE_LEARN, View.LearnButton},
			};
		}

		public void Populate(Action setupCompleteCallback)
		{
			_setupCompleteCallback = setupCompleteCallback;

			// The button controllers are created only once; later Populate calls reuse them and
			// reload their images.
			if (_barButtons == null)
			{
				SetupBarButtons();
			}

			var moodDictionary = _model.ActivePet.MoodInfo;
			// Reset before the loop so reports from an earlier Populate do not count toward this
			// one.
			_buttonSetupCompleteCounter = 0;

			for (int i = 0; i < _barButtons.Count; i++)
			{
				var barButton = _barButtons[i];

				if (!barButton.InteractionType.Equals(_constants.API_INTERACTION_TYPE_LEARN))
				{
					var imagePath = string.Empty;
					var interactionData = _model.InteractionInfo.Interactions[barButton.InteractionType];
					imagePath = interactionData.Icon;

					var contentRoot = _webServicesProvider.GetCdnContentRootUrl;
					// Interaction icons join the content root and the icon path with no separator
					// added, unlike the Learn icon below, which inserts "/".
					imagePath = contentRoot + imagePath;
					barButton.SetImage(imagePath, OnInteractionButtonSetupComplete);
				}
				else
				{
					// handle "LEARN" interaction button specially

					var nextActivityInfoImagePath = string.Empty;
					// The Learn icon uses the CDN root rather than the content root.
					var rootPath = _webServicesProvider.GetCdnRootUrl;

					var info = _model.NextActivityInfo;
					if (info != null)
					{
						nextActivityInfoImagePath = info.Icon;
						nextActivityInfoImagePath = rootPath + "/" + nextActivityInfoImagePath;
						barButton.SetImage(nextActivityInfoImagePath, OnInteractionButtonSetupComplete);
					}
					else
					{
						// When there is no next activity, the Learn button reports completion
						// without loading an image.
						Debug.LogError(
							 "Next Activity Information for Pet is null. Check pet data for this user's account.");
						// Reporting here still lets the counter reach the total, so the caller's
						// callback is not held back by a missing next activity.
						OnInteractionButtonSetupComplete();
					}
				
				}
				
				// The mood is applied at once and does not wait for the image load; types missing
				// from MoodInfo keep their current mood object.
				if (moodDictionary.ContainsKey(barButton.InteractionType))
				{
					barButton.UpdateMood(moodDictionary[barButton.InteractionType]);
				}
				
			}
		}

		private void SetupBarButtons()
		{
			_barButtons = new List<IInteractionBarButtonController>();

			// The list order follows the map's enumeration. Events are subscribed before
			// InteractionType is set, and no event can fire during this loop.
			foreach (KeyValuePair<string, GameObject> pair in _interactionButtonMap)
			{
				string interactionType = pair.Key;
				IInteractionBarButtonController barButton = _viewFactory.Create<IInteractionBarButtonController>(pair.Value, null, null);
				barButton.Clicked += OnInteractionBarButtonClicked;
				barButton.Held += OnInteractionBarButtonHeld;
				barButton.InteractionType = interactionType;
				_barButtons.Add(barButton);
			}
		}

		public GameObject GetButton(string interactionType)
		{
			if (_interactionButtonMap.ContainsKey(interactionType))
			{
				return _interactionButtonMap[interactionType];
			}

			// An unknown interaction type returns null rather than throwing.
			return null;
		}

		public void SetButtonEnabled(string interactionType, bool value)
		{
			IInteractionBarButtonController barButton =
				_barButtons.Find(x => x.InteractionType.Equals(interactionType));

			if (barButton != null)
			{
				barButton.SetEnabled(value);
			}
		}

		public void Show(Action completeCallback = null)
		{
			// DOKill(true) completes any running fade first. A Hide in progress therefore runs its
			// OnComplete and deactivates the object before it is activated again just below.
			View.CanvasGroup.DOKill(true);

			View.GameObject.SetActive(true);
			// The optional callback runs only after the fade-in finishes.
			View.CanvasGroup.DOFade(1, _constants.UI_FADE_TIME).OnComplete(() =>
			{
				if (completeCallback != null) completeCallback();
			});
		}

		public void Hide()
		{
			// The fade-out lasts half of UI_FADE_TIME, and the object is deactivated only after it
			// ends.
			View.CanvasGroup.DOFade(0, _constants.UI_FADE_TIME / 2).OnComplete(() =>
			{
				View.GameObject.SetActive(false);
			});
		}

		public void SetPointerEventsEnabled(bool enabled)
		{
			// With the raycaster off, no button on the bar receives pointer input.
			View.Raycaster.enabled = enabled;
		}

		private void OnInteractionButtonSetupComplete()
		{
			_buttonSetupCompleteCounter++;

			// The callback fires only when every button in the map has reported, for example 5 of
			// 5; a failed image load reports too.
			if (_buttonSetupCompleteCounter == _interactionButtonMap.Count && _setupCompleteCallback != null)
			{
				_setupCompleteCallback();
			}
		}

		public void UpdateMoodInfo()
		{
			// Populate Interactions Mood Information
			Dictionary<string, string> moodDictionary = _model.ActivePet.MoodInfo;

			// Only buttons whose interaction type appears in the pet's MoodInfo are updated.
			for (int i = 0, n = _barButtons.Count; i < n; i++)
			{
				IInteractionBarButtonController barButton = _barButtons[i];
				string interactionType = barButton.InteractionType;

				if (moodDictionary.ContainsKey(interactionType))
				{
					barButton.UpdateMood(moodDictionary[interactionType]);
				}
			}
		}

		public void UpdateNextActivityInfo()
		{
			var nextActivityInfoImagePath = string.Empty;
			
		    var rootPath = _webServicesProvider.GetCdnRootUrl;

			var info = _model.NextActivityInfo;
			if (info != null)
			{
				nextActivityInfoImagePath = info.Icon;
				nextActivityInfoImagePath = rootPath + "/" + nextActivityInfoImagePath;

				for (int i = 0; i < _barButtons.Count; i++)
				{
					if (_barButtons[i].InteractionType == _constants.API_INTERACTION_TYPE_LEARN)
					{
						// A null callback leaves the Populate completion counter untouched.
						_barButtons[i].SetImage(nextActivityInfoImagePath, null);
					}
				}
			}
			else
			{
				// With no next activity, the Learn button keeps its current icon.
				Debug.LogError(
					"NextActivityInfo for CompleteInteraction is null.");
			}
		}


		private void OnInteractionBarButtonClicked(string interactionType)
		{
			if (InteractionButtonClicked != null)
			{
				InteractionButtonClicked
				    (interactionType);
			}
		}

		private void OnInteractionBarButtonHeld(string interactionType)
		{
			if (InteractionButtonHeld != null)
			{
				InteractionButtonHeld(interactionType);
			}
		}

		public override void OnViewDestroy()
		{
			base.OnViewDestroy();
			CleanUp();
		}

		private void CleanUp()
		{
			// _barButtons is null if Populate never ran.
			if (_barButtons != null)
			{
				for (int i = 0, n = _barButtons.Count; i < n; i++)
				{
					_barButtons[i].Clicked -= OnInteractionBarButtonClicked;
					_barButtons[i].Held -= OnInteractionBarButtonHeld;
				}
			}
		}

	}
}

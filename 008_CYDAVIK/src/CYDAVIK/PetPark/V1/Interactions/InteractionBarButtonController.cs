/*
 * Runs one button of the interaction bar. It maps the three API mood values to the view's mood
 * objects, loads the icon texture through the image service, and turns taps and holds from a
 * PointerEventHandler on the view into Clicked and Held events that carry InteractionType.
 * OnViewSetup must run before UpdateMood or any pointer input, because it builds the mood map and
 * attaches the handler. SetImage stores a one-shot callback, and either load outcome fires it and
 * then clears it. OnViewDestroy detaches the pointer handlers.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.PetPark.V1.Interfaces.Interactions;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UIServices.V1.Interfaces;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace CYDAVIK.PetPark.V1.Interactions
{
	public class InteractionBarButtonController : ViewController<IInteractionBarButtonView>, IInteractionBarButtonController
	{
		public event InteractionBarButtonEventHandler Clicked;
		public event InteractionBarButtonEventHandler Held;

		/// <summary>
		/// Assigned by the owning bar after the button is created; it is the payload of both events
		/// and the key for looking up rollover audio on hold.
		/// </summary>
		public string InteractionType { get; set; }

#pragma warning disable 649
		[Inject, UsedImplicitly ] private IPetParkConstants _constants;
		[Inject, UsedImplicitly] private IPetParkImageService _imageService;
		[Inject, UsedImplicitly] private IPetParkAudioService _audioService;
		[Inject, UsedImplicitly] private IPetParkModel _model;

		private PointerEventHandler _pointerEventHandler;
		private Dictionary<string, GameObject> _moodImageMap;
		private GameObject _currentMoodGO;
		private Action _setupCompleteCallback;

		public void UpdateMood(string moodValue)
		{
			// A mood value with no entry in the map is ignored, so the mood object already shown
			// stays visible.
			if (_moodImageMap.ContainsKey(moodValue))
			{
				// Only one mood object is shown at a time: the previous one is hidden before the
				// new one is shown. On the first call there is none to hide.
				if (_currentMoodGO != null) _currentMoodGO.SetActive(false);
				
				_currentMoodGO = _moodImageMap[moodValue];
				_currentMoodGO.SetActive(true);
			}
		}

		public void SetImage(string fullPath, Action completeCallback)
		{
			// A zero-duration fade hides the icon at once, so the old sprite is not seen while the
			// new texture loads.
			View.Icon.CrossFadeAlpha(0.0f, 0.0f, true);

			_setupCompleteCallback = completeCallback;
			_imageService.LoadTexture(fullPath, View.GameObject, OnImageDownloadSuccess, OnImageDownloadFailure, false);
		}

		private void OnImageDownloadSuccess(Texture2D texture)
		{
			// Creating a Sprite from this Texture2D.
			var petSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
			View.Icon.sprite = petSprite;
			// The icon is restored to full alpha only once the new sprite is in place.
			View.Icon.CrossFadeAlpha(1.0f, 0.0f, true);

			if (_setupCompleteCallback != null)
			{
				_setupCompleteCallback();
				// Cleared after the call, so each SetImage fires its callback at most once.
				_setupCompleteCallback = null;
			}
		}

		/// <summary>
		/// On failure the setup callback is still called once, so the bar's completion count
		/// reaches its total.
		/// </summary>
		private void OnImageDownloadFailure(string path)
		{
			Debug.LogErrorFormat("Image download from {0} failed.", path);

			if (_setupCompleteCallback != null)
			{
				_setupCompleteCallback();
				_setupCompleteCallback = null;
			}
		}

		public void SetEnabled(bool isEnabled)
		{
			// A disabled button dims to 30% opacity, and the fade runs for half of UI_FADE_TIME.
			float alpha = isEnabled ? 1.0f : 0.3f;
			View.CanvasGroup.DOFade(alpha, _constants.UI_FADE_TIME / 2);
		}


		public override void OnViewSetup(IView view)
		{
			base.OnViewSetup(view);

			// Each API mood string selects a view object: happy shows Good, neutral shows Neutral
			// and sad shows Bad.
			_moodImageMap = new Dictionary<string, GameObject>()
			{
				{ _constants.API_MOOD_HAPPY, View.Good },
				{ _constants.API_MOOD_NEUTRAL, View.Neutral },
				{ _constants.API_MOOD_SAD, View.Bad },
			};

			SetupComponents();
		}

		private void SetupComponents()
		{
			// The tap and hold sources are a PointerEventHandler component added to the button's
			// own GameObject.
			_pointerEventHandler = View.GameObject.AddComponent<PointerEventHandler>();
			_pointerEventHandler.OnTapAction += OnClickAction;
			_pointerEventHandler.OnHoldAction += OnHoldAction;
		}

		private void CleanupComponents()
		{
			// The handler is null if OnViewSetup never ran, and then there is nothing to detach.
			if (_pointerEventHandler != null)
			{
				_pointerEventHandler.OnTapAction -= OnClickAction;
				_pointerEventHandler.OnHoldAction -= OnHoldAction;
			}
		}
		
		public override void OnViewDestroy()
		{
			base.OnViewDestroy();
			CleanupComponents();
		}

		private void OnClickAction()
		{
			if (Clicked != null)
				Clicked(InteractionType);
		}
		
		private void OnHoldAction()
		{
			// Held is raised for subscribers here; the hold also plays the
			// interaction's rollover audio itself.
			if (Held != null)
			{
				Held(InteractionType);
				// The sound plays inside the subscriber check, so a hold with no Held listeners is
				// silent. The Interactions lookup needs an entry for this InteractionType.
				string audioPath = _model.InteractionInfo.Interactions[InteractionType].Rollover;
				_audioService.PlayContentSoundByPath(audioPath, null, null);
			}
		}
		
	}
}

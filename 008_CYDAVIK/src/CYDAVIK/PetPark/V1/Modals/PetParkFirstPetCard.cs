/*
 * Runs one selectable pet card in the first-pet choice. Populate stores the pet info and the click
 * callback, then loads the image from the CDN content root plus the pet's ImagePath. Only a
 * successful load shows the image and attaches the pointer handlers. If the card's Toggle is
 * already on, it also selects the card and reports it as clicked. A failed load only logs, so the
 * card never gets pointer handlers. OnViewDestroy detaches the handlers and drops the callback.
 */
using System.IO;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.PetPark.V1.Interactions;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.PetPark.V1.Interfaces.Modals;
using CYDAVIK.UIServices.V1.Core;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CYDAVIK.PetPark.V1.Modals
{
	public class PetParkFirstPetCard : ViewController<IPetParkFirstPetCardView>, IPetParkFirstPetCard
	{
		[Inject] private IPetParkImageService _imageService;
		[Inject] private IPetParkAudioService _audioService;
		[Inject] private IWebServicesProviderWithCancel _webServicesProvider;

		private IPetParkFirstPetInfo _petInfo;
		private PointerEventHandler _pointerEventHandler;
		private PetParkFirstPetCardHandler _clickCallback;
		private Toggle _toggle;

		public void Populate(IPetParkFirstPetInfo petInfo, PetParkFirstPetCardHandler clickCallback)
		{
			_petInfo = petInfo;
			_clickCallback = clickCallback;

			// The Toggle on the card's GameObject is looked up on the first Populate and reused
			// after that.
			if (_toggle == null)
			{
				_toggle = View.GameObject.GetComponent<Toggle>();
			}

			var path = _webServicesProvider.GetCdnContentRootUrl + _petInfo.ImagePath;

			_imageService.LoadTexture(path, View.GameObject, OnPetImageDownloadSuccess, OnPetImageDownloadFailure, false);
		}

		private void Select()
		{
			// Makes the card the EventSystem's selected object, then runs the click path so the
			// caller learns which pet is preselected.
			EventSystem.current.SetSelectedGameObject(View.GameObject);
			OnCardClicked();
        }

		private void OnPetImageDownloadSuccess(Texture2D texture)
		{
			var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);

			// assign image
			View.PetImage.sprite = sprite;
			// Pointer input is wired only once the image has arrived, so taps before that do
			// nothing.
			SetupPointerEvents();

			View.PetImage.gameObject.SetActive(true);
			if (_toggle.isOn)
			{
				Select();
			}
		}

		private void OnPetImageDownloadFailure(string message)
		{
			Debug.LogErrorFormat("Failed downloading PetCard image: {0}", message);
		}

		private void SetupPointerEvents()
		{
			_pointerEventHandler = View.GameObject.AddComponent<PointerEventHandler>();
			_pointerEventHandler.OnTapAction += OnCardClicked;
			_pointerEventHandler.OnHoldAction += OnCardHold;
		}

		private void OnCardClicked()
		{
			if (_clickCallback != null)
			{
				_clickCallback(_petInfo);
			}
		}

		private void OnCardHold()
		{
		}

		public override void OnViewDestroy()
		{
			base.OnViewDestroy();

			if (_pointerEventHandler != null)
			{
				_pointerEventHandler.OnTapAction -= OnCardClicked;
				_pointerEventHandler.OnHoldAction -= OnCardHold;
			}

			// Dropping the callback stops any later tap from reaching the caller after the view is
			// destroyed.
			_clickCallback = null;
		}
	}
}

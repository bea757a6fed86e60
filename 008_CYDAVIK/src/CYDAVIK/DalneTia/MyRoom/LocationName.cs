/*
 * Shows one location's name in a text box inside a canvas group. The text is loaded from the room
 * model by location id, and it can be shown or hidden either at once or with a quarter-second
 * DOTween fade.
 */
using CYDAVIK.DalneTia.MyRoom.Data;
using CYDAVIK.DalneTia.MyRoom.Input;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace CYDAVIK.DalneTia.MyRoom
{
	public class LocationName : GestureBroadcaster
	{
		private const float FADE_DURATION = 0.25f;

		private CanvasGroup canvasGroup;
		private TextMeshProUGUI textBox;

		public void Load(long locationId)
		{
			MLocation data = MyRoomManager.Instance.model.LocationGet(locationId);
			string text = data.name;

			TextSet(text);
		}

		public void Unload()
		{
		}

		/// <summary>
		/// Setup must run before any other call, because TextSet and the alpha methods use the
		/// components it caches. The text box is the first TextMeshProUGUI found on this object or
		/// its children.
		/// </summary>
		public void Setup()
		{
			canvasGroup = gameObject.GetComponent<CanvasGroup>();
			textBox = gameObject.GetComponentInChildren<TextMeshProUGUI>();
		}

		public void TextSet(string text)
		{
			textBox.text = text;
		}

		public void Show()
		{
			AlphaSet(1.0f);
		}

		public void Hide()
		{
			AlphaSet(0.0f);
		}

		public void AlphaSet(float alpha)
		{
			canvasGroup.alpha = alpha;
		}

		public void FadeIn(float delay = 0.0f)
		{
			canvasGroup.DOFade(1.0f, FADE_DURATION).SetDelay(delay);
		}

		public void FadeOut(float delay = 0.0f)
		{
			canvasGroup.DOFade(0.0f, FADE_DURATION).SetDelay(delay);
		}
	}
}

/*
 * Wraps a button: Awake caches the RectTransform and Button, and callers attach or detach click
 * listeners through it, so Awake must run before SetListener. UnsetListener removes only a
 * delegate equal to one that was added.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using CYDAVIK.DalneTia.MyRoom.Input;

namespace CYDAVIK.DalneTia.MyRoom
{
	public class Handle : GestureBroadcaster, IPointerDownHandler, IPointerUpHandler, IDragHandler
	{
		private Button HandleButton;
		public RectTransform rectTransform;

		public void Awake()
		{
			rectTransform = GetComponent<RectTransform>();
			HandleButton = GetComponent<Button>();
		}

		public void SetListener(UnityAction callback)
		{
			HandleButton.onClick.AddListener(callback);
		}

		public void UnsetListener(UnityAction callback)
		{
			HandleButton.onClick.RemoveListener(callback);
		}

	}
}

/*
 * A scene-level UI container. Awake renames its game object to CONTAINER_NAME so the static Find
 * can locate it by name. It keeps a modal canvas active while at least one modal is open, creates
 * a rotation gizmo on first access, and wires an optional back button that switches between build
 * indexes 0 and 1. ShowModal activates the canvas, raises an open-modal counter and subscribes to
 * the modal's LoseFocus event. OnModalDisable lowers the counter and hides the canvas once it
 * reaches zero.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.UI
{
	public class UILayer : MonoBehaviour 
	{
		public static readonly string CONTAINER_NAME = "UILayer";
		[SerializeField]
		private GameObject m_modalCanvas;
		[SerializeField]
		private Button m_backButton;

		protected RotationGizmo m_rotationGizmo;
		public RotationGizmo rotationGizmo
		{
			get
			{
				if (m_rotationGizmo == null)
				{
					// Created on the first read of rotationGizmo and reused after that.
					m_rotationGizmo = RotationGizmo.Create();
				}
				return m_rotationGizmo;
			}
		}
        public GameObject modalCanvas
		{
			get
			{
				return m_modalCanvas;
			}
		}
        public static UILayer Find()
        {
            // Finds the layer only after its Awake has renamed the object. Before that, or when no
            // such object exists, it returns null.
            GameObject go = GameObject.Find(CONTAINER_NAME);
            UILayer uiLayer = null;
            if (go != null)
            {
                uiLayer = go.GetComponent<UILayer>();
            }
            return uiLayer;
        }
		
		//We need to count the number of modal window open so we don't disable the modal canvas by mistake
		int m_modalWindowsCounter = 0;

		public void ShowModal(Modal modal)
		{
			m_modalCanvas.SetActive(true);
			m_modalWindowsCounter++;
			// Each call adds another LoseFocus handler, so every ShowModal must be balanced by one
			// LoseFocus to keep the counter correct.
			modal.LoseFocus += OnModalDisable;
		}

		public void ShowModal(Modal modal, float delay)
		{
			StartCoroutine(ModalDelay(delay, modal, ShowModal));
		}

		public IEnumerator ModalDelay(float t, Modal modal, Action<Modal> action)
		{
			yield return new WaitForSeconds(t);
			// When the action is null, modal.Show is skipped as well, so nothing happens after the
			// wait.
			if(action != null)
			{
				modal.Show();
				action(modal);
			}
		}
		public void SetBackButtonTexture(Texture2D tex)
		{
			if(m_backButton == null)
			{
				return;
			}
			// Destroys the previous sprite and its texture before replacing it. A texture passed
			// to an earlier call is therefore destroyed by the next call.
			if(m_backButton != null && m_backButton.image != null && m_backButton.image.sprite != null)
			{
				Destroy(m_backButton.image.sprite.texture);
				Destroy(m_backButton.image.sprite);
			}
			// The sprite covers the whole texture, with its pivot at the bottom-left corner.
			m_backButton.image.sprite = Sprite.Create(tex, new Rect(0,0,tex.width, tex.height), Vector2.zero);
			m_backButton.image.sprite.name = "backbuttonsprite";
		}

		void Awake()
		{
			if(m_backButton != null)
			{
				m_backButton.onClick.AddListener(OnClick);
			}
			gameObject.name = CONTAINER_NAME;
			// The modal canvas starts hidden. m_modalCanvas must be assigned, because it is used
			// without a null check here and in ShowModal.
			m_modalCanvas.SetActive(false);
		}

		void OnClick()
		{
			if(SceneManager.GetActiveScene().buildIndex == 0)
			{
				SceneManager.LoadScene(1);
			}
			// LoadScene takes effect on a later frame, so this check still sees the current scene
			// and does not undo the branch above.
			if(SceneManager.GetActiveScene().buildIndex == 1)
			{
				SceneManager.LoadScene(0);
			}
		}

		void OnModalDisable()
		{
			// Example: with two modals open the counter is 2. The first LoseFocus leaves 1 and the
			// canvas stays on; the second leaves 0 and hides it.
			m_modalCanvas.SetActive((--m_modalWindowsCounter) > 0);
		}
	}
}

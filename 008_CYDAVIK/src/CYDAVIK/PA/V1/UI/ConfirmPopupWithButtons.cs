/*
 * Builds a modal with accept, cancel and close buttons from a Resources prefab under the UI
 * layer's modal canvas. Create applies an optional parameters object: it sets the title and
 * message, and it wires each callback together with its button text. Awake routes both the cancel
 * and close buttons to the same cancel handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.V1.UI;

namespace CYDAVIK.PA.V1.UI
{
		public class ConfirmPopupWithButtons : Modal
		{
			new public static readonly string PREFAB_NAME = "ConfirmPopupWithButtons";

			[SerializeField]
			protected TextButton m_cancelButton;

			[SerializeField]
			protected UnityEngine.UI.Button _closeButton;

			/// <summary>
			/// Both buttons call OnCancelButton, so closing the modal and cancelling it trigger the
			/// same handler.
			/// </summary>
			protected override void Awake()
			{
				base.Awake();

				m_cancelButton.onClick.AddListener(OnCancelButton);
				_closeButton.onClick.AddListener(OnCancelButton);
			}

			#region Parameters

			/// <summary>
			/// Each button text is used only when the callback that goes with it is non-null.
			/// </summary>
			public class ConfirmPoppupWithButtonsParameters
			{
				public string m_title;
				public string m_message;
				public Action m_acceptCallback;
				public Action m_cancelCallback;
				public string m_acceptButtonText;
				public string m_cancelButtonText;
			}

			#endregion

			public static ConfirmPopupWithButtons Create( UILayer uiLayer, object parameters = null)
			{
				GameObject obj = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;

				ConfirmPopupWithButtons modal = obj.GetComponent<ConfirmPopupWithButtons>();
				obj.transform.SetParent(uiLayer.modalCanvas.transform, false);

				if(parameters != null)
				{
					// The 'as' cast gives null unless the parameters object is exactly this nested
					// type.
					ConfirmPoppupWithButtonsParameters _parms = parameters as ConfirmPoppupWithButtonsParameters;

					if(!string.IsNullOrEmpty(_parms.m_title))
					{
						modal.m_title.text = _parms.m_title;
					}

					if(!string.IsNullOrEmpty(_parms.m_message))
					{
						modal.m_message.text = _parms.m_message;
					}
					
					// Without an accept callback, the accept button keeps its prefab text.
					if(_parms.m_acceptCallback != null)
					{
						modal.Accept = _parms.m_acceptCallback;
						modal.m_acceptButton.SetText(_parms.m_acceptButtonText);
					}

					// The cancel button shows only when a cancel callback is given. When
					// parameters is null, it keeps its prefab active state.
					if(_parms.m_cancelCallback != null)
					{
						modal.m_cancelButton.gameObject.SetActive(true);
						modal.Cancel = _parms.m_cancelCallback;
						modal.m_cancelButton.SetText(_parms.m_cancelButtonText);
					}
					else
					{
						modal.m_cancelButton.gameObject.SetActive(false);
					}
				}

				// The modal is returned hidden and is shown by the caller.
				modal.Hide();

				return modal;
			}
			
		}
}

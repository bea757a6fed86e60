/*
 * Creates the membership popup hidden under the UI layer's modal canvas, copying the accept and
 * cancel callbacks from the parameters. The caller must show it, and its cancel button runs the
 * base modal's cancel handling.
 */
using UnityEngine;
using UnityEngine.Events;
using CYDAVIK.Core.V1.UI;

namespace CYDAVIK.PA.V1.UI
{
	internal class MembershipModal : Modal
	{
		public static readonly string PREFAB_NAME = "MembershipPopup";

		[SerializeField] protected TextButton m_cancelButton;

		protected override void Awake()
		{
			base.Awake();

			m_cancelButton.onClick.AddListener(OnCancelButton);
		}

		public static MembershipModal Create(UILayer uiLayer, object parameters)
		{
			GameObject popup = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
			MembershipModal modal = popup.GetComponent<MembershipModal>();
			popup.transform.SetParent(uiLayer.modalCanvas.transform, false);

			// Callbacks left null in the parameters keep whatever Accept and Cancel the modal
			// already has.
			if (parameters != null)
			{
				Modal.Parameters actual = parameters as Modal.Parameters;

				if (actual.m_acceptCallback != null)
					modal.Accept = actual.m_acceptCallback;

				if (actual.m_cancelCallback != null)
					modal.Cancel = actual.m_cancelCallback;
			}

			modal.Hide();

			return modal;
		}
	}
}

/*
 * Creates a hidden confirmation modal under the modal canvas for the caller to show. Every close
 * button runs the cancel handler, and the accept callback is installed only when non-null.
 */
using CYDAVIK.Core.V1.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V3
{
	public class AssignLessonConfirmedModal : Modal
	{
		private const string PrefabNameTablet = "Tablet/AssignLessonConfirmedModalTablet";

		[SerializeField] private Button[] _closeButtons;

		public static AssignLessonConfirmedModal Create(UILayer uiLayer, Action acceptCallback, object parameters = null)
		{
			var assignLessonsConfirmedModal = Instantiate(Resources.Load(PrefabNameTablet)) as GameObject;
			assignLessonsConfirmedModal.transform.SetParent(uiLayer.modalCanvas.transform, false);
			var modal = assignLessonsConfirmedModal.GetComponent<AssignLessonConfirmedModal>();

			// Listeners go on the new instance's buttons each time Create runs, not in Awake.
			foreach (var button in modal._closeButtons)
				button.onClick.AddListener(modal.OnCancelButton);

			if (acceptCallback != null)
				modal.Accept = acceptCallback;

			modal.Hide();

			return modal;
		}
	}
}

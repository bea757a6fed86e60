/*
 * Builds a confirmation popup from its own Resources prefab and parents it under the UI layer's
 * modal canvas. It copies a non-empty title and message and a non-null cancel callback from the
 * parameters, then returns the popup hidden.
 */
using UnityEngine;

namespace CYDAVIK.PA.V1.UI
{

	public class ConfirmLessonAssignPopup : CYDAVIK.Assessments.V1.UI.ConfirmPopup
	{
		/// <summary>
		/// Hides the base class's prefab name, so Create loads this popup's own prefab.
		/// </summary>
		new public static readonly string PREFAB_NAME = "ConfirmLessonsAssignPopup";


		new public static ConfirmLessonAssignPopup Create( CYDAVIK.Core.V1.UI.UILayer uiLayer, object parameters = null)
		{
			GameObject obj = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
			ConfirmLessonAssignPopup modal = obj.GetComponent<ConfirmLessonAssignPopup>();
			obj.transform.SetParent(uiLayer.modalCanvas.transform, false);

			if(parameters != null)
			{
				// The parameters must be a ConfirmPopUpParameters, because the 'as' cast gives
				// null for any other type.
				ConfirmPopUpParameters _parms = parameters as ConfirmPopUpParameters;
				if(!string.IsNullOrEmpty(_parms.m_title))
				{
					modal.m_title.text = _parms.m_title;
				}

				if(!string.IsNullOrEmpty(_parms.m_message))
				{
					modal.m_message.text = _parms.m_message;
				}

				if(_parms.m_cancelCallback != null)
				{
					modal.Cancel = _parms.m_cancelCallback;
				}
			}

			// The popup is returned hidden, so the caller decides when to show it.
			modal.Hide();
			
			return modal;
		}
	}
}

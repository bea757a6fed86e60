/*
 * Turns clicks on a TextMeshProUGUI on the same GameObject into link events. It finds the link
 * under the mouse and raises both its hash code and its string id.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

namespace CYDAVIK.PA.V1
{
	public class TMProLinkProcessor : MonoBehaviour, IPointerClickHandler {

		private TextMeshProUGUI m_TMProText;
		[SerializeField]private Camera m_Camera;
		public event System.Action<int> OnTMProLinkClick;
		public event System.Action<string> OnTMProLinkClickString;

		void Awake(){
			m_TMProText = GetComponent<TextMeshProUGUI>();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (m_Camera == null)
			{
				// With no serialized camera, the text's canvas world camera is used, cached for
				// later clicks.
				m_Camera = m_TMProText.canvas.worldCamera;
			}

			// Returns -1 when no link lies under the pointer, and then no event fires.
			int linkIndex = TMP_TextUtilities.FindIntersectingLink(m_TMProText, Input.mousePosition, m_Camera);
			if (linkIndex != -1)
			{
				TMP_LinkInfo linkInfo = m_TMProText.textInfo.linkInfo[linkIndex];

				if(OnTMProLinkClick != null) OnTMProLinkClick.Invoke(linkInfo.hashCode);
				if(OnTMProLinkClickString != null) OnTMProLinkClickString.Invoke(linkInfo.GetLinkID());
			}
		}
	}
}

/*
 * A single highlight rectangle, created from the shared UI prefab under a page container, placed
 * from a JSON box and filled through its foreground image's fillAmount.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.BookPlayer.V1.JSON;
using CYDAVIK.BookPlayerUI.V1.UI;

namespace CYDAVIK.BookPlayer.V1.Highlight
{
	public class Highlight : MonoBehaviour
	{

		public const string PREFAB_NAME = "highlight_prefab_bookplayer";
		private const string INSTANCE_NAME = "Highlight";
		private const string UI_BUNDLE_NAME = "book_engine_ui.unity3d";
		
		public Image m_highlightForeground;
		private int m_index;

		public int Index {
			get {return m_index;}
		}
		
		public static Highlight Create (GameObject pageObj)
		{
			GameObject instance = (GameObject)GameObject.Instantiate (UIMainManager.m_uiPrefabs.m_uiHighlight);
			instance.transform.SetParent (pageObj.transform, false);
			instance.name = INSTANCE_NAME;
			
			return instance.GetComponent<Highlight>();
		}

		/// <summary>
		/// Width runs from initialPos to the box's right edge: box X 100, Width 50 and initialPos
		/// 90 give 100 - 90 + 50 = 60. Y is negated when positioned, and the fill starts full.
		/// </summary>
		public void Initialize (JsonBox box, int initialPos, float time, Color p_color, int p_index = -1)
		{
			m_index = p_index;
			GetComponent<RectTransform> ().anchoredPosition = new Vector2 (initialPos, -box.Y);
			GetComponent<RectTransform> ().sizeDelta = new Vector2 (box.X - initialPos + box.Width, box.Height);
			m_highlightForeground.color = p_color;
            SetHighlightProgress(1);
		}
		
		public void SetHighlightProgress (float value)
		{
			m_highlightForeground.fillAmount = value;
		}
	}
}

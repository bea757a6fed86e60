/*
 * Exposes the most recently awakened instance as the parent for popups.
 */
namespace Constellation.Popups.V1
{
	using UnityEngine;
	
	public class PopupUIContainer : MonoBehaviour
	{
		private static PopupUIContainer m_instance = null;
        
		public static PopupUIContainer Instance
		{ 
			get { return m_instance; }
		}

		private void Awake()
		{
			if (m_instance != null)
			{
				Debug.LogWarning("PopupUIContainer: Deleting previous PopupUIContainer script-component.");
				// Only the previous component is destroyed; its GameObject stays.
				Destroy(m_instance);
			}
			m_instance = this;
		}
	}
}

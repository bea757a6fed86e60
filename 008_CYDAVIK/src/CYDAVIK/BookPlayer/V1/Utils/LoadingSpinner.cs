using UnityEngine;
using CYDAVIK.BookPlayerUI.V1.UI;

namespace CYDAVIK.BookPlayer.V1.Utils
{
	/// <summary>
	/// The book player's loading spinner: one instance of the spinner prefab over the canvas. It
	/// hides itself once the book's main UI exists.
	/// </summary>
	public class LoadingSpinner : MonoBehaviour
	{
		public const string PREFAB_NAME = "loadingspinner_prefab_bookplayer";
		private const string INSTANCE_NAME = "LoadingSpinner";

		private static LoadingSpinner m_instance;

		/// <summary>
		/// Does nothing while the spinner prefab is not loaded or a spinner is already shown.
		/// </summary>
		public static void Show ()
		{
			if (m_instance != null || UIMainManager.m_uiLoadingSpinner == null)
			{
				return;
			}
			GameObject go = Instantiate (UIMainManager.m_uiLoadingSpinner) as GameObject;
			if (go == null)
			{
				return;
			}
			go.name = INSTANCE_NAME;
			GameObject canvas = GameObject.Find ("Canvas");
			if (canvas != null)
			{
				go.transform.SetParent (canvas.transform, false);
				go.transform.SetAsLastSibling ();
			}
			m_instance = go.GetComponent<LoadingSpinner> ();
			if (m_instance == null)
			{
				m_instance = go.AddComponent<LoadingSpinner> ();
			}
		}

		public static void Hide ()
		{
			if (m_instance != null)
			{
				Destroy (m_instance.gameObject);
				m_instance = null;
			}
		}

		private void Update ()
		{
			if (FindObjectOfType<UIMainManager> () != null)
			{
				Hide ();
			}
		}
	}
}

/*
 * Keeps a webview sized to this object's RectTransform. Init stores the controller and starts one
 * polling coroutine, which calls SetWebviewToRect once when the screen ratio changes and then
 * ends; OnDestroy stops it.
 */
using System.Collections;
using UnityEngine;

namespace CYDAVIK.DalneTia.Webview
{
	public class WebviewContainerRect : MonoBehaviour
	{
		private ELAUnityWebviewController m_controller;
		private RectTransform m_rect;

		private Coroutine m_OrientationChangeCheck;
		private float m_previousAspectRatio;

		public void Init(ELAUnityWebviewController p_controller)
		{
			m_controller = p_controller;
			m_rect = GetComponent<RectTransform>();

			if (m_rect != null)
			{
				m_previousAspectRatio = Screen.width / Screen.height;

				// Stopping the earlier coroutine keeps repeated Init calls from running two checks
				// at once.
				if (m_OrientationChangeCheck != null)
				{
					StopCoroutine(m_OrientationChangeCheck);
				}
				m_OrientationChangeCheck = StartCoroutine(CheckForOrientationChange());
			}
		}

		private IEnumerator CheckForOrientationChange()
		{
			WaitForSeconds delay = new WaitForSeconds(0);

			while (true)
			{
				float aspectRatio = Screen.width / Screen.height;
				if (m_previousAspectRatio != aspectRatio)
				{
					m_previousAspectRatio = aspectRatio;

					m_controller.SetWebviewToRect(m_rect);
					break;
				}
				yield return delay;
			}
		}

		private void OnDestroy()
		{
			if (m_OrientationChangeCheck != null)
			{
				StopCoroutine(m_OrientationChangeCheck);
			}
			m_controller = null;
		}
	}
}

/*
 * Drives a loading indicator that spins an image every frame and shows progress text that callers
 * pass in.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Puzzles.V1.UI
{
	/// <summary>
	/// Handle Puzzle loading indicator
	/// </summary>
	public class LoadingIndicator : MonoBehaviour
	{
		[SerializeField]
		private Text m_progressLabel;

		[SerializeField]
		private GameObject m_loadingImage;

		[SerializeField]
		private float m_rotationSpeed = 40;

		public void Initialize()
		{
			
		}

		private void Update()
		{
			// Scaling by Time.deltaTime makes the speed degrees per second around the negative Z
			// axis: at 40 and 60 fps, each frame turns about 0.67 degrees.
			m_loadingImage.transform.Rotate (Vector3.back * m_rotationSpeed * Time.deltaTime);
		}

		public void SetProgressLabelText(string text)
		{
			m_progressLabel.text = text;
		}
	}
}

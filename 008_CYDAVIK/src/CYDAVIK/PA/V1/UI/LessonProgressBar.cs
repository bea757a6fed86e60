/*
 * Displays a lesson's progress on a slider, with a state label whose weight and colour mark
 * completion.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
	[Serializable]
	public class LessonProgressBar : MonoBehaviour
	{
		[SerializeField]
		private Text m_lessonProgressLabel;

		[SerializeField]
		private Slider m_slider;

		[SerializeField]
		private float m_minFillInPercent = 5f;

		[SerializeField]
		private Color m_colorComplete = new Color(0.2f, 0.2f, 0.2f, 1f);

		[SerializeField]
		private Color m_colorInProgress = new Color(0f, 1f, 0f, 1f);

		public string lessonProgressLabel {
			get { return m_lessonProgressLabel.text; }
			set { m_lessonProgressLabel.text = value; }
		}

		/// <summary>
		/// Takes a percentage but stores a 0 to 1 fraction, which the getter returns. For example,
		/// 40 gives 0.4, and 3 is raised to the 5 percent minimum fill and gives 0.05. A negative
		/// value leaves the slider unchanged, and only exactly 100 makes the label bold in the
		/// complete colour.
		/// </summary>
		public float progress
		{
			get { return m_slider.value; }
			set
			{
				if (((float)value / 100f) == 1f)
				{
					m_lessonProgressLabel.fontStyle = FontStyle.Bold;
					m_lessonProgressLabel.color = m_colorComplete;
				}
				else
				{
					m_lessonProgressLabel.fontStyle = FontStyle.Normal;
					m_lessonProgressLabel.color = m_colorInProgress;
				}
				

				if (0 <= value && value < m_minFillInPercent)
				{
					m_slider.value = m_minFillInPercent / 100f;
				}
				else if (value >= m_minFillInPercent)
				{
					m_slider.value = value / 100f;
				}
			}
		}
	}
}

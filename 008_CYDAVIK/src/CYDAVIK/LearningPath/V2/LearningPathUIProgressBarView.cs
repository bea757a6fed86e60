/*
 * Displays a progress bar with a title, an animated slider with a percentage label, a level shown
 * through ProgressBarLevelColors, and an avatar texture. Its child components are found through
 * ChildReference paths.
 */
using CYDAVIK.IOC.V1.UI;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.LearningPath.V2
{
	public class LearningPathUIProgressBarView : View, ILearningPathUIProgressBarView
	{
		#region Serialized Fields
		[ChildReference]
		private ProgressBarLevelColors m_levelColors;

		[ChildReference("Slider")]
		private Slider m_slider;

		[ChildReference("ProgressLabel/Text")]
		private TMP_Text m_title;

		[ChildReference("ProgressLabel/Shadow")]
		private TMP_Text m_titleShadow;

		[ChildReference("Slider/Handle Slide Area/Handle/PercentageLabel")]
		private TMP_Text m_percentageLabel;

		[ChildReference("Avatar/Mask/Icon")]
		private RawImage _icon;
		#endregion

		#region Non serialized fields
		private int m_level;
		#endregion

		#region IView

		public override void Init()
		{
			base.Init();
		}
		#endregion

		#region ILearningPathUIProgressBarView

		public string Title
		{
			get
			{
				return m_title.text;
			}
			set
			{
				// The shadow label receives the same text, so the two labels stay in step.
				m_title.text = value;
				m_titleShadow.text = value;
			}
		}

		public int LevelProgress
		{
			get
			{
				// Reads the slider's current value, which can be mid-tween, truncated to an int.
				return (int)m_slider.value;
			}
			
			set
			{
				// The slider tweens to the new value over 2 seconds, but the label updates at
				// once; for example, 40 shows "40%" immediately.
				m_slider.DOValue(value, 2.0f);
				m_percentageLabel.text = value + "%";
			}
		}

		public int Level
		{
			get 
			{ 
				return m_level;
			}
			set
			{
				m_level = value;
				// Stores the level and passes it on to the colour component.
				m_levelColors.SetLevel(value);
			}
		}

		public Texture Image
		{
			get
			{
				return _icon.texture;
			}
			set
			{
				_icon.texture = value;
			}
		}

		#endregion
	}
}

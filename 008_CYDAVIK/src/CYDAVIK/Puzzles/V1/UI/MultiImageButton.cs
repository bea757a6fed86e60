/*
 * Extends a Unity button so one state change tints the target graphic, a second image and a
 * background image together, with the background taking its own color for each state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Puzzles.V1.UI
{
	/// <summary>
	/// Multi image button.
	/// </summary>
	public class MultiImageButton : Button
	{
		public Image m_secondImage;
		public Image m_bgImage;
		public Color32 m_bgDefaultColor;
		public Color32 m_bgPressedColor;
		public Color32 m_bgDisabledColor;

		/// <summary>
		/// Performs the state transition.
		/// </summary>
		/// <param name="state">State.</param>
		/// <param name="instant">If set to <c>true</c> instant.</param>
		protected override void DoStateTransition (SelectionState state, bool instant)
		{

			Color targetColor;
			Color bgTargetColor;

			// Highlighted keeps the default background color, so only pressing or disabling
			// changes the background; any other state falls back to a black tint and a white
			// background.
			switch (state) {
			case SelectionState.Normal:
				targetColor = colors.normalColor;
				bgTargetColor = m_bgDefaultColor;
				break;
			case SelectionState.Highlighted:
				targetColor = colors.highlightedColor;
				bgTargetColor = m_bgDefaultColor;
				break;
			case SelectionState.Pressed:
				targetColor = colors.pressedColor;
				bgTargetColor = m_bgPressedColor;
				break;
			case SelectionState.Disabled:
				targetColor = colors.disabledColor;
				bgTargetColor = m_bgDisabledColor;
				break;
			default:
				targetColor = Color.black;
				bgTargetColor = Color.white;
				break;
			}

			// Only the ColorTint transition is handled and the base transition is not called, so
			// with any other transition mode nothing changes here.
			if (gameObject.activeInHierarchy)
			{
				switch (transition)
				{
				case Transition.ColorTint:
					ColorTween (targetGraphic, targetColor * colors.colorMultiplier, instant);
					ColorTween (m_secondImage, targetColor * colors.colorMultiplier, instant);
					ColorTween (m_bgImage, bgTargetColor * colors.colorMultiplier, instant);
					break;
				} 
			} 
		}

		private void ColorTween(Graphic g, Color targetColor, bool instant)
		{
			// Unassigned images are skipped; instant transitions use a zero duration and others
			// use the button's fade duration, ignoring time scale and fading alpha too.
			if (g != null)
				g.CrossFadeColor(targetColor, instant ? 0f : colors.fadeDuration, true, true);
		}
	}
}

using UnityEngine;

namespace CYDAVIK.DalneTia.MyRoom
{
	/// <summary>
	/// Class which handles animation for MMR drawers on an Unknown aspect ratio device
	/// </summary>
	public class MyRoomUIDrawerAnimation: MonoBehaviour
	{
		/// <summary>Closed to open animation</summary>
		private const string ANIM_4_3_CLOSE_TO_OPEN = "Drawer_Close_To_Open_Legacy";

		/// <summary>Open to close animation</summary>
		private const string ANIM_4_3_OPEN_TO_CLOSE = "Drawer_Open_To_Close_Legacy";

		/// <summary>The drawer object</summary>
		private const string DRAWER = "Drawer";

		/// <summary>The aspect ratio for which UI was built</summary>
		private const float PLAY_AREA_ASPECT_RATIO = 1.3846154f;

		/// <summary>Animation component</summary>
		private Animation anim = null;

		/// <summary>Callback on animation end</summary>
		public AnimationEndCallBack callback;

		/// <summary>Caches the animation component</summary>
		private void Start()
		{
			anim = gameObject.GetComponent<Animation>();

			SetUp();
		}

		/// <summary>
		/// Sets up this instance.
		/// </summary>
		private void SetUp()
		{
			if (MyRoomManager.Instance.IsUnknownOr3x2())
			{
				// The play area width is the screen height times the design aspect; any width left
				// over is the side bars.
				float mmrWidth = Screen.height * PLAY_AREA_ASPECT_RATIO;
				float bars = Screen.width - mmrWidth;

				float rootWidth = transform.root.GetComponent<RectTransform>().sizeDelta.x;
				// Removing the bars from the root width gives the play area width in canvas units,
				// which is then measured against 1024.
				float originalBars = rootWidth - bars;

				float originalHalfBarPercent = originalBars / 1024f;

				AnimationClip closeToOpenClip = anim.GetClip(ANIM_4_3_CLOSE_TO_OPEN);
				// Both curves keep the 0.5 second length and swap start and end positions, so
				// opening and closing mirror each other.
				AnimationCurve curveCloseToOpen = AnimationCurve.EaseInOut(0, originalHalfBarPercent * 100.0f, 0.5f, -originalHalfBarPercent * 100.0f);
				closeToOpenClip.SetCurve(DRAWER, typeof(RectTransform), "m_AnchoredPosition.x", curveCloseToOpen);
				anim.AddClip(closeToOpenClip, ANIM_4_3_CLOSE_TO_OPEN);

				AnimationClip openToCloseClip = anim.GetClip(ANIM_4_3_OPEN_TO_CLOSE);
				AnimationCurve curveOpenToClose = AnimationCurve.EaseInOut(0, -originalHalfBarPercent * 100.0f, 0.5f, originalHalfBarPercent * 100.0f);
				openToCloseClip.SetCurve(DRAWER, typeof(RectTransform), "m_AnchoredPosition.x", curveOpenToClose);
				anim.AddClip(openToCloseClip, ANIM_4_3_OPEN_TO_CLOSE);

				RectTransform rect = transform.FindObjectGetComponent<RectTransform>(DRAWER);
				// The drawer is placed at the closed position and narrowed by the same factor,
				// then the canvases are forced to update so the layout is right before the first
				// play.
				rect.anchoredPosition = new Vector2(originalHalfBarPercent * 100.0f, 0);
				rect.sizeDelta = new Vector2(rect.sizeDelta.x - (1.0f - originalHalfBarPercent) * 200.0f, rect.sizeDelta.y);
				Canvas.ForceUpdateCanvases();
			}
			else
			{
				AnimationClip closeToOpenClip = anim.GetClip(ANIM_4_3_CLOSE_TO_OPEN);
				// Other aspects use a fixed swing from 100 to -100 for the drawer.
				AnimationCurve curveCloseToOpen = AnimationCurve.EaseInOut(0, 100.0f, 0.5f, -100.0f);
				closeToOpenClip.SetCurve(DRAWER, typeof(RectTransform), "m_AnchoredPosition.x", curveCloseToOpen);
				anim.AddClip(closeToOpenClip, ANIM_4_3_CLOSE_TO_OPEN);

				AnimationClip openToCloseClip = anim.GetClip(ANIM_4_3_OPEN_TO_CLOSE);
				AnimationCurve curveOpenToClose = AnimationCurve.EaseInOut(0, -100.0f, 0.5f, 100.0f);
				openToCloseClip.SetCurve(DRAWER, typeof(RectTransform), "m_AnchoredPosition.x", curveOpenToClose);
				anim.AddClip(openToCloseClip, ANIM_4_3_OPEN_TO_CLOSE);
			}
		}

		/// <summary>
		/// Forces a playback in legacy, basically since the animation is just a curve, regardless of aspect.
		/// </summary>
		/// <param name="animationName">Animation name.</param>
		public void Play(string animationName)
		{
			anim.Play(animationName);
		}

		/// <summary>To be set as the animation complete event handler</summary>
		public void AnimationEnded()
		{
			if (callback != null)
			{
				callback();
			}
		}

		/// <summary>
		/// Cleans the up.
		/// </summary>
		public void CleanUp()
		{
			callback = null;
			anim = null;
		}

		/// <summary>
		/// Delegate for anim end
		/// </summary>
		public delegate void AnimationEndCallBack();
	}
}

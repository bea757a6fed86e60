/*
 * Plays read-along highlights against audio time. Initialize flattens each page's first highlight
 * list into one list. UpdateHighlights maps the time to a two-page spread through BreakPos and
 * rebuilds Highlight objects when the spread changes. It then finds the current highlight by
 * SndPos and reveals the earlier boxes plus a partial fill of the current one. Odd-numbered pages
 * use the left container and list, even ones the right. ShowHighlights reaches those objects by
 * position, so it and CreateHighlights must skip the same boxes. FadeHighlights and
 * RestoreHighlights share DOTween tweeners kept between calls.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;
using CYDAVIK.BookPlayerUI.V1.UI;
using CYDAVIK.BookPlayer.V1.JSON;
using CYDAVIK.BookPlayer.V1.Book;

namespace CYDAVIK.BookPlayer.V1.Highlight
{
	public class HighlightPlayer :MonoBehaviour
	{
		// prefab
		public const string PREFAB_NAME = "highlightPlayer_prefab_bookPlayer";
		private const string CONTAINER_NAME = "BookContainer";
		private const string INSTANCE_NAME = "HighlightPlayer";
		private const string UI_BUNDLE_NAME = "book_engine_ui.unity3d";

		/// <summary>
		/// Pale yellow at 40% alpha, used until Initialize replaces it.
		/// </summary>
		private Color m_highlightColor = new Color (245.0f/255.0f, 246.0f/255.0f, 103.0f/255.0f, 0.4f);

		/// <summary>
		/// Set by FadeHighlights; the next UpdateHighlights then calls RestoreHighlights first,
		/// which relies on the tween lists FadeHighlights builds.
		/// </summary>
		private bool m_fade = false;
		private List<Tweener> m_tweenerFadeLeft;
		private List<Tweener> m_tweenerFadeRight;

		/// <summary>
		/// Index of the spread's left page whose highlights are built now; -1 means none.
		/// </summary>
		private int m_currentPage;
		private JsonPage[] m_pageArray;
		/// <summary>
		/// All pages' first highlight lists in page order. GetHighlightLocation returns the first
		/// adjacent pair bracketing the time, which is the playing entry only while SndPos rises
		/// along the list.
		/// </summary>
		private List<JsonHilight> m_highlightList;
		/// <summary>
		/// One Highlight per box kept by CreateHighlights, in creation order: odd page numbers in
		/// the left list, even ones in the right.
		/// </summary>
		private List<Highlight> m_HighlightListLeft;
		private List<Highlight> m_HighlightListRight;
		
		private PageFlipAnimator m_pageFlipAnimator;
		
		public static HighlightPlayer Create ()
		{
			GameObject instance = (GameObject)GameObject.Instantiate (UIMainManager.m_uiPrefabs.m_uiHighlightPlayer);
			instance.transform.SetParent (GameObject.Find (CONTAINER_NAME).transform, false);
			instance.name = INSTANCE_NAME;
			
			return instance.GetComponent<HighlightPlayer>();
		}

		public void Initialize (JsonPage[] pageArray, string highlightColor, PageFlipAnimator pageFlipAnimator)
		{
			m_fade = false;

			m_currentPage = -1;
			// An empty value or exactly "off" (case-sensitive) yields a clear color, so highlights
			// are still built but cannot be seen.
			if (string.IsNullOrEmpty (highlightColor) || string.Compare(highlightColor, "off") == 0) {
				m_highlightColor = Color.clear;
			} else
			{
				m_highlightColor = Book.BookUtils.HexToColor(highlightColor);
			}
			m_pageArray = pageArray;
			m_pageFlipAnimator = pageFlipAnimator;
			m_HighlightListLeft = new List<Highlight> ();
			m_HighlightListRight = new List<Highlight> ();
			
			m_highlightList = new List<JsonHilight> ();
			foreach (JsonPage page in m_pageArray)
			{
				m_highlightList.AddRange(page.Hilight[0]);
			}
		}

		/// <summary>
		/// Called with the playback time. A time before the first highlight, or past the end,
		/// leaves the built highlights as they were.
		/// </summary>
		public void UpdateHighlights (float time)
		{
			if(m_fade)
			{
				RestoreHighlights ();
			}

			// create initial highlights
			int pageIndex = GetPageIndexByBreakPos(time);
			// Spreads start at odd indexes, so an even index above 0 steps back. 4 becomes 3,
			// giving pages 3 and 4, while 0 stays and gives pages 0 and 1.
			if(pageIndex !=0 && pageIndex%2 == 0)
			{
				pageIndex = pageIndex-1;
			}
			if(pageIndex != m_currentPage)
			{
				m_currentPage = pageIndex;
				ClearHighlights();
				// With -1 (time before the first usable BreakPos), nothing is rebuilt after the
				// clear.
				if(pageIndex >= 0)
				{
					if(m_pageArray.Length > pageIndex)
					{
						CreateHighlights(m_pageArray[pageIndex]);
					}
					if(m_pageArray.Length > pageIndex+1)
					{
						CreateHighlights(m_pageArray[pageIndex+1]);
					}
				}
			}
				
			HighlightLocation loc = GetHighlightLocation (time);
			if (loc != null) {
				// not the right pages
				if (loc.m_pageIndex < pageIndex) {
					return;
				}

				// An even page above 0 is the right page, so every highlight of the left page is
				// shown whole. For its last one, GetBoxIndex sees a time past the end and returns
				// the last box at full fill.
				if (loc.m_pageIndex > 0 && loc.m_pageIndex % 2 == 0) {
					// first of next page
					JsonPage leftPage = m_pageArray [loc.m_pageIndex - 1];
					ShowHighlights (leftPage, leftPage.Hilight [0].Length - 1, time, true);
				} else {
					// Otherwise the right list is hidden first; for page 0, which uses the right
					// list, the next call shows it again up to the current highlight.
					HideRightHighlights();
				}
				// The parsed Page value is used directly as an index into m_pageArray, and its
				// parity picks the left or right list.
				ShowHighlights (m_pageArray [loc.m_pageIndex], loc.m_highlightIndex, time, (loc.m_pageIndex % 2 == 1));
			} 
		}

		/// <summary>
		/// Builds one hidden Highlight per kept box of the page's first highlight list. Each box on
		/// the same row as the previous kept box either starts where that box ended or is dropped.
		/// </summary>
		private void CreateHighlights (JsonPage page)
		{
			int? prev_x = null;
			int? prev_y = null;
			
			int p_currentIndex = 0;
			for (int i = 0; i < page.Hilight [0].Length; i++)
			{
				for (int j = 0; j < page.Hilight [0][i].Boxes.Length; j++)
				{
					JsonBox box = page.Hilight [0] [i].Boxes [j];
					Highlight currentHighlight;
					int initialPos = box.X;
					if (prev_x != null) 
					{
						if (prev_y == box.Y) 
						{
							// && binds before ||. Say the previous kept box ends at 150: a box at
							// X 153 with width 40 is kept with initialPos 150 and width 43. A box
							// at X 140 fails because 144 < 150, and it is skipped without moving
							// prev_x.
							if (box.X < prev_x && box.Width <= 2 || box.X + 4 < prev_x) 
							{
								continue;
							}
							initialPos = (int)prev_x;
						}
					} 
				
					// Odd page numbers go to the left container, even ones to the right.
					if (int.Parse (page.Hilight [0] [i].Page) % 2 == 1) {
						currentHighlight = Highlight.Create (m_pageFlipAnimator.m_pageHighlightContainerLeft);
					} else {
						currentHighlight = Highlight.Create (m_pageFlipAnimator.m_pageHighlightContainerRight);
					}

					if (i == page.Hilight [0].Length-1 && j == page.Hilight [0][i].Boxes.Length -1)
					{
						JsonBox newBox = new JsonBox();
						newBox.X = box.X;
						newBox.Y = box.Y;
						newBox.Width = box.Width;
						newBox.Height = box.Height;
						currentHighlight.Initialize (newBox, initialPos, page.Hilight [0] [i].SndLen, m_highlightColor, p_currentIndex);
					}
					else
					{
						currentHighlight.Initialize (box, initialPos, page.Hilight [0] [i].SndLen, m_highlightColor, p_currentIndex);
					}
				
					p_currentIndex++;
					// Hidden until ShowHighlights enables it.
					currentHighlight.m_highlightForeground.enabled = false;

					if (int.Parse (page.Hilight [0] [i].Page) % 2 == 1) {
						m_HighlightListLeft.Add (currentHighlight);
					} else {
						m_HighlightListRight.Add (currentHighlight);
					}
					
					prev_x = box.X + box.Width;
					prev_y = box.Y;
				}
			}
		}
		
		/**
		 * Shows all the highlights from the index it receives
		 */
		private void ShowHighlights (JsonPage page, int index, float time, bool leftPage)
		{
			int? prev_x = null;
			int? prev_y = null;
			
			int p_currentIndex = 0;
			int p_boxIndex = 0;
			int p_highlightCount = 0;
			int p_boxCount = 0;
			try
			{
				// Highlights before index are shown whole. At index, GetBoxIndex gives the last
				// box reached and its fill. p_currentIndex counts kept boxes and indexes the
				// chosen list, so that list must hold only this page's boxes in CreateHighlights
				// order.
				for (p_highlightCount = 0; p_highlightCount<= index; p_highlightCount++)
				{
					float boxPosition = 1;
					
					if (p_highlightCount == index)
					{
						p_boxIndex = GetBoxIndex (page.Hilight [0] [p_highlightCount], time, out boxPosition);
					}
					else
					{
						p_boxIndex = page.Hilight [0] [p_highlightCount].Boxes.Length - 1;
					}
					
					
					for (p_boxCount = 0; p_boxCount <= p_boxIndex; p_boxCount++)
					{
						JsonBox box = page.Hilight [0] [p_highlightCount].Boxes [p_boxCount];
					
						int initialPos = box.X;
						if (prev_x != null) {
							if (prev_y == box.Y) {
								if (box.X < prev_x && box.Width <= 2 || box.X + 4 < prev_x) {
									continue;
								}
								initialPos = (int)prev_x;
							}
						} 
						
						Highlight currentHighlight;
						if (leftPage) {
							currentHighlight = m_HighlightListLeft [p_currentIndex];
						} else {
							currentHighlight = m_HighlightListRight [p_currentIndex];
						}

						currentHighlight.m_highlightForeground.enabled = true;
						
						if (p_boxCount == p_boxIndex) {
							currentHighlight.SetHighlightProgress (boxPosition);
						} else {
							currentHighlight.SetHighlightProgress (1);
						}
						
						prev_x = box.X + box.Width;
						prev_y = box.Y;
						p_currentIndex++;
					}
				}
				
				// hide unseen highlights
				if (leftPage) {
					// Boxes past the last one reached are hidden, which also covers those left
					// visible by a later time after seeking back.
					for (int i = p_currentIndex; i < m_HighlightListLeft.Count; i++) {
						m_HighlightListLeft [i].m_highlightForeground.enabled = false;
					}
				} else {
					for (int i = p_currentIndex; i < m_HighlightListRight.Count; i++) {
						m_HighlightListRight [i].m_highlightForeground.enabled = false;
					}
				}
			}
			catch(Exception ex)
			{
				// Any exception, such as an out-of-range list index, ends this pass. The loop
				// counters at that point are written to the local log and to the crash reporting
				// log.
				Debug.LogException(ex);
				string message = "HighlightPlayer: count={0}, highlightCount={1}, boxIndex={2}, boxCount={3}";
				message = string.Format(message, p_currentIndex, p_highlightCount, p_boxIndex, p_boxCount);
				Debug.LogError(message);
				Fabric.Crashlytics.Crashlytics.Log(message);
			}
		}

		public void HideLeftHighlights () {
			foreach (Highlight c_highlight in m_HighlightListLeft) {
				c_highlight.m_highlightForeground.enabled = false;
			}
		}

		public void HideRightHighlights () {
			foreach (Highlight c_highlight in m_HighlightListRight) {
				c_highlight.m_highlightForeground.enabled = false;
			}
		}

		/// <summary>
		/// Destroys the objects and empties both lists, so UpdateHighlights can build the new
		/// spread.
		/// </summary>
		public void ClearHighlights () {
			foreach (Highlight c_highlight in m_HighlightListLeft) {
				Destroy (c_highlight.gameObject);
			}
			foreach (Highlight c_highlight in m_HighlightListRight) {
				Destroy (c_highlight.gameObject);
			}
			m_HighlightListLeft.Clear ();
			m_HighlightListRight.Clear ();
		}



		/// <summary>
		/// Returns the page before the first page whose non-null BreakPos exceeds time. With page 0
		/// unset, page 1 at 10 and page 2 at 20, time 15 gives 1. Pages without BreakPos are
		/// skipped, and past all of them the last index comes back.
		/// </summary>
		private int GetPageIndexByBreakPos (float time)
		{
			for(int i = 0; i<m_pageArray.Length; i++)
			{
				if(m_pageArray[i].BreakPos!=null && time < m_pageArray[i].BreakPos)
				{
					return i-1;
				}
			}
			return m_pageArray.Length - 1;
		}

		/// <summary>
		/// Each entry's range runs from its SndPos up to the next entry's. The last entry counts
		/// only while time is below the second-to-last page's BreakPos; after the loop i is Count -
		/// 1, its index. An empty list or a time before the first SndPos returns null.
		/// </summary>
		private HighlightLocation GetHighlightLocation (float time)
		{
			int i = 0;
			for (i = 0; i<m_highlightList.Count -1; i++)
			{
				JsonHilight current = m_highlightList[i];
				JsonHilight next = m_highlightList[i+1];

				if (time >= current.SndPos && time < next.SndPos) 
				{
				    return new HighlightLocation()
						{
							m_pageIndex = int.Parse(current.Page),
							m_highlightIndex = GetHighlightIndexInPage(i)
						};
				}
			}
			
			if (m_highlightList.Count > 0)
			{
				JsonHilight last = m_highlightList[m_highlightList.Count - 1];
				if (time >= last.SndPos)
				{
					if (m_pageArray[m_pageArray.Length - 2].BreakPos != null && time < m_pageArray[m_pageArray.Length - 2].BreakPos)
					{
						return new HighlightLocation()
						{
							m_pageIndex = int.Parse(last.Page),
							m_highlightIndex = GetHighlightIndexInPage(i)
						};
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Turns an index in m_highlightList into one within its page by walking back to the last
		/// page change. For pages [1,1,2,2,2] and index 4, the change is at i = 1, giving 4 - 1 - 1
		/// = 2. With no change before it, the index is returned as is.
		/// </summary>
		private int GetHighlightIndexInPage(int generalIndex)
		{
			if (generalIndex == 0)
			{
				return 0;
			}

			int i = 0;
			for (i = generalIndex - 1; i >= 0; i--)
			{
				int p_pageOld = int.Parse(m_highlightList[i].Page);
				int p_pageNew = int.Parse(m_highlightList[generalIndex].Page);

				if(p_pageOld != p_pageNew)
				{
					return generalIndex - i - 1;
				}
			}

			return generalIndex;
		}

		/// <summary>
		/// Also stored, so RestoreHighlights and highlights built later use the new color.
		/// </summary>
		public void ChangeHighlightColor( Color p_color)
		{
			m_highlightColor = p_color;

            foreach (Highlight c_highlight in m_HighlightListLeft)
            {
                c_highlight.m_highlightForeground.color = p_color;
            }

            foreach (Highlight c_highlight in m_HighlightListRight)
            {
                c_highlight.m_highlightForeground.color = p_color;
            }
        }

		/// <summary>
		/// Tweens each built highlight's alpha to 0 over duration, keeping the tweens so
		/// RestoreHighlights can stop them.
		/// </summary>
		public void FadeHighlights(float duration)
		{
			m_fade = true;

			m_tweenerFadeLeft = new List<Tweener>();
			m_tweenerFadeRight = new List<Tweener>();

			foreach (Highlight c_highlight in m_HighlightListLeft) 
			{
				m_tweenerFadeLeft.Add( c_highlight.m_highlightForeground.DOFade (0,duration));
			}
				
			foreach (Highlight c_highlight in m_HighlightListRight) 
			{
				m_tweenerFadeRight.Add( c_highlight.m_highlightForeground.DOFade (0,duration));
			}
		}

		/// <summary>
		/// Empties each fill but leaves the images enabled, unlike HideLeftHighlights and
		/// HideRightHighlights; the next ShowHighlights sets fills again.
		/// </summary>
		public void HideHighlights()
		{
			Highlight highlight = null;
			
			for(int i = 0; i < m_HighlightListLeft.Count; i++)
			{
				highlight = m_HighlightListLeft[i];
				highlight.m_highlightForeground.fillAmount = 0;
			}
			
			for(int i = 0; i < m_HighlightListRight.Count; i++)
			{
				highlight = m_HighlightListRight[i];
				highlight.m_highlightForeground.fillAmount = 0;
			}
		}

		/// <summary>
		/// Kill(false) stops the tweens where they are without jumping to their end. The stored
		/// color, alpha included, is then written back.
		/// </summary>
		public void RestoreHighlights()
		{
			
			m_fade = false;
			
			foreach(Tweener c_tweener in m_tweenerFadeLeft)
			{
				c_tweener.Kill(false);
			}

			foreach(Tweener c_tweener in m_tweenerFadeRight)
			{
				c_tweener.Kill(false);
			}
			
			foreach (Highlight c_highlight in m_HighlightListLeft) 
			{
				c_highlight.m_highlightForeground.color = m_highlightColor;
			}
			
			foreach (Highlight c_highlight in m_HighlightListRight) 
			{
				c_highlight.m_highlightForeground.color = m_highlightColor;
			}
		}




		/// <summary>
		/// Shares the highlight's SndLen among its boxes by width and returns the box reached, with
		/// position as its fill fraction. Widths 30 and 70, SndLen 2, time 1 after SndPos: 0.5
		/// passes box 0's 0.3 and lands in box 1, whose share is 0.7, so position = 1 - (1 - 0.5) /
		/// 0.7 ≈ 0.29. At or past the end it returns the last box at 1.
		/// </summary>
		private int GetBoxIndex (JsonHilight hilight, float time, out float position)
		{
			// get current location
			float currentTime = time - hilight.SndPos;

			// get total width
			int totalWidth = 0;
			for (int i=0; i<hilight.Boxes.Length; i++) 
			{
				totalWidth += hilight.Boxes [i].Width;
			}

			int elapsedWidth = 0;
			for (int i=0; i<hilight.Boxes.Length; i++) 
			{
				JsonBox box = hilight.Boxes [i];
				
				elapsedWidth += box.Width;
				if (currentTime/hilight.SndLen < elapsedWidth * 1.0f / totalWidth) 
				{
					float percent = box.Width * 1.0f / totalWidth;
					position =  1 - ((elapsedWidth * 1.0f / totalWidth - currentTime/hilight.SndLen)/ percent);													
					return i;
				}
			}
			
			position = 1;
			return hilight.Boxes.Length - 1;
		}

		/// <summary>
		/// Result of GetHighlightLocation: the page number parsed from Page and the highlight's
		/// index within that page.
		/// </summary>
		public class HighlightLocation
		{
			public int m_pageIndex;
			public int m_highlightIndex;
		}
	}
}

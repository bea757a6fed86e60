using System;
using UnityEngine;
using System.Globalization;
using CYDAVIK.BookPlayer.V1.JSON;

namespace CYDAVIK.BookPlayer.V1.Book
{
	/// <summary>
	/// Book utils.
	/// Utils for the BookSequence depending on time, page turnings stuff like that.
	/// </summary>
	public class BookUtils
	{
		/// <summary>
		/// Gets the current turn by time.
		///		flips = pages / 2    the flips are the turns in the spine from one page to another.
		/// </summary>
		/// <returns>The current flip.</returns>
		/// <param name="p_bookData">JSON book data.</param> 
		/// <param name="p_Time">Current time.</param>
		public static int GetCurrentFlipByTime(JsonBook p_bookData, float p_Time)
		{
				// Only pages with a BreakPos count as turns, so the result is the number of break
				// positions already reached. With breaks at 5 and 12, time 8 gives 1 and time 20
				// gives 2.
				int __count = 0;
				
				for (int i = 0; i < p_bookData.Pages.Length; i++) 
				{
						JsonPage _page = p_bookData.Pages [i];
						if (_page.BreakPos != null) 
						{
								// The comparison is strict, so a time exactly on a break already
								// belongs to the next turn.
								if (_page.BreakPos != null && p_Time < _page.BreakPos)
										return __count;
								__count++;
						}
				}
				return __count;
		}
		
		/// <summary>
		/// Gets the audio time by current flip.
		/// </summary>
		/// <returns>The audio time by current flip.</returns>
		/// <param name="p_bookData">JSON book data.</param>
		/// <param name="currentFlip">The current page turning.</param>
		/// <param name="p_totalTime">The total time of the book's audio.</param>
		public static float GetAudioTimeByCurrentFlip (JsonBook p_bookData, int currentFlip, float p_totalTime)
		{
				int __count = 0;
				for (int i = 0; i < p_bookData.Pages.Length; i++) {
						JsonPage _page = p_bookData.Pages [i];
						if (_page.BreakPos != null) {
								if (__count == currentFlip) {
										// A match on one of the first two pages maps to the
										// start of the audio.
										if (i < 2)
												return 0;
										else
												return p_bookData.Pages [i - 2].BreakPos.Value;
								}
						}else{
								if(currentFlip >= p_bookData.Pages.Length/2)
										return p_bookData.Pages[((p_bookData.Pages.Length)-2)].BreakPos.Value;
								__count++;
						}	
				}
				return p_totalTime - 0.001f;		// a little bit less than the end of the audio so it doesn't reach the very end
		}

		/// <summary>
		/// Pages that are hard covers return true.
		/// </summary>
		/// <remarks>
		/// The first and the last pages of the book's pages array are the hardcover pages.
		/// </remarks>
		/// <returns>True or false.</returns>
		/// <param name="p_bookData">JSON book data.</param>
		/// <param name="p_page">a JSON page.</param>
		public static bool PageIsCover (JsonBook p_bookData, JsonPage p_page)
		{
			// Pages are compared by reference, so an equal but separate page object is not treated
			// as a cover. An empty Pages array throws here.
			if (p_bookData.Pages [0] == p_page || p_bookData.Pages [(p_bookData.Pages.Length)-1] == p_page)
				return true;
			return false;
		}

		/// <summary>
		/// Converts a hex color into a Color.
		/// </summary>
		/// <returns>The to color.</returns>
		/// <param name="hex">Hexadecimal color.</param>
		public static Color HexToColor(string hex)	
		{ 
			// Expects bare RRGGBB digits with no leading '#', otherwise Parse throws a
			// FormatException. For example, "FF8000" gives 255, 128, 0.
			int __v = Int32.Parse (hex, NumberStyles.HexNumber);
			byte __r = (byte)((__v >> 16) & 0xFF);
			byte __g = (byte)((__v >>  8) & 0xFF);
			byte __b = (byte)(__v & 0xFF);
			// Alpha is always fully opaque, whatever the input.
			return new Color32(__r, __g, __b, 255); 

		} 

		/// <summary>
		/// Gets the platform for the API.
		/// </summary>
		/// <returns>The platform in string format.</returns>
		public static string GetPlatformForAPI (){
			return "android";
		}
	}
}

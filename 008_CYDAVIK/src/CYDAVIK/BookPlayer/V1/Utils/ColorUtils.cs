using System.Globalization;
using UnityEngine;

namespace CYDAVIK.BookPlayer.V1.Utils
{
	/// <summary>
	/// Colour helpers for book data.
	/// </summary>
	public static class ColorUtils
	{
		/// <summary>
		/// Reads "RRGGBB" (a leading '#' is skipped) as an opaque colour; "FF8000" gives 255, 128, 0.
		/// </summary>
		public static Color HexToColor (string p_hex)
		{
			int value = int.Parse (p_hex.TrimStart ('#'), NumberStyles.HexNumber);
			return new Color32 ((byte)((value >> 16) & 0xFF), (byte)((value >> 8) & 0xFF), (byte)(value & 0xFF), 255);
		}
	}
}

/*
 * Renders text by looking up each upper-cased character in a table of seven two-hex-digit rows and
 * painting every set bit as a square block, scale pixels wide. The pen moves right one cell per
 * drawn letter. FillBlock clips each block to the texture. Apply runs once at the end, so all the
 * SetPixel writes are uploaded together rather than per letter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Writes text into textures with a built-in 5x7 pixel font (letters are drawn as capitals),
	/// scaled to the font size.
	/// </summary>
	public static class TextureHelper
	{
		/// <summary>
		/// Each entry is 14 hex digits: seven rows from top to bottom, one byte per row. Only the
		/// low five bits are read as columns, with the 0x10 bit as the leftmost.
		/// </summary>
		private static readonly Dictionary<char, string> s_glyphs = new Dictionary<char, string>
		{
			{'A',"0E11111F111111"},{'B',"1E11111E11111E"},{'C',"0E11101010110E"},{'D',"1E11111111111E"},{'E',"1F10101E10101F"},
			{'F',"1F10101E101010"},{'G',"0E11101711110F"},{'H',"1111111F111111"},{'I',"0E04040404040E"},{'J',"0702020202120C"},
			{'K',"11121418141211"},{'L',"1010101010101F"},{'M',"111B1515111111"},{'N',"11111915131111"},{'O',"0E11111111110E"},
			{'P',"1E11111E101010"},{'Q',"0E11111115120D"},{'R',"1E11111E141211"},{'S',"0F10100E01011E"},{'T',"1F040404040404"},
			{'U',"1111111111110E"},{'V',"11111111110A04"},{'W',"1111111515150A"},{'X',"11110A040A1111"},{'Y',"1111110A040404"},
			{'Z',"1F01020408101F"},{'0',"0E11131519110E"},{'1',"040C040404040E"},{'2',"0E11010204081F"},{'3',"1F02040201110E"},
			{'4',"02060A121F0202"},{'5',"1F101E0101110E"},{'6',"0608101E11110E"},{'7',"1F010204080808"},{'8',"0E11110E11110E"},
			{'9',"0E11110F01020C"},{'.',"00000000000C0C"},{',',"000000000C0408"},{'!',"04040404040004"},{'?',"0E110102040004"},
			{'-',"0000001F000000"},{':',"000C0C000C0C00"},{'\'',"04040800000000"},{' ',"00000000000000"}
		};

		/// <summary>
		/// Draws the text with its first letter's bottom-left corner at (x, y); returns the texture.
		/// A letter the font lacks is left out and the callback runs.
		/// </summary>
		public static Texture2D DrawText(Texture2D texture, string text, int x, int y, Font font, Texture2D fontTexture, int fontSize, Color color, Action onLetterMissing = null)
		{
			// A null texture or empty text returns at once, without drawing or calling Apply.
			if (texture == null || string.IsNullOrEmpty(text))
			{
				return texture;
			}
			// Cells are 5x7 source pixels magnified by fontSize / 8 with integer division, never
			// below 1: fontSize 20 gives scale 2, and fontSize 7 gives 1.
			int scale = Mathf.Max(1, fontSize / 8);
			int penX = x;
			foreach (var letter in text)
			{
				string glyph;
				// The lookup ignores case by upper-casing. A character missing from the table
				// draws nothing and does not move the pen, so the next letter takes its place.
				if (!s_glyphs.TryGetValue(char.ToUpperInvariant(letter), out glyph))
				{
					if (onLetterMissing != null)
					{
						onLetterMissing();
					}
					continue;
				}
				for (int row = 0; row < 7; row++)
				{
					// Row 0 reads the first two hex digits, which form the top row of the glyph.
					int bits = Convert.ToInt32(glyph.Substring(row * 2, 2), 16);
					for (int column = 0; column < 5; column++)
					{
						// The mask 0x10 >> column tests bit 4 for column 0, down to bit 0 for
						// column 4.
						if ((bits & (0x10 >> column)) == 0)
						{
							continue;
						}
						// Texture y grows upward, so row 0 lands highest at y + 6*scale and row 6
						// at y itself. That makes (x, y) the glyph's bottom-left corner.
						FillBlock(texture, penX + column * scale, y + (6 - row) * scale, scale, color);
					}
				}
				// The advance is six cells, five columns plus one blank gap: with scale 2 the next
				// letter starts 12 pixels to the right.
				penX += 6 * scale;
			}
			texture.Apply();
			return texture;
		}

		private static void FillBlock(Texture2D texture, int x, int y, int size, Color color)
		{
			for (int dy = 0; dy < size; dy++)
			{
				for (int dx = 0; dx < size; dx++)
				{
					int px = x + dx, py = y + dy;
					// Pixels outside the texture are skipped, so text that runs past an edge is
					// cut off without an exception.
					if (px >= 0 && py >= 0 && px < texture.width && py < texture.height)
					{
						texture.SetPixel(px, py, color);
					}
				}
			}
		}
	}
}

using System;
using System.Globalization;
using UnityEngine;

namespace CYDAVIK.Core.Utils.V2
{
    /// <summary>
    /// This is a ColorExtensions class
    /// </summary>
    public static class ColorExtensions
    {
        /**
	     * @brief  Reads a hex colour, "RRGGBB" or "RRGGBBAA", with or without a leading '#'.
	     *
	     * @param   hex   The hex text, e.g. "F84900FF".
	     *
	     * @return  The colour; without an alpha part it keeps this colour's alpha. Throws
	     *          FormatException for other text.
	     */
        public static Color FromHex(this Color color, string hex)
        {
            string digits = hex == null ? string.Empty : hex.TrimStart('#');
            uint value;
            if ((digits.Length != 6 && digits.Length != 8)
                || !uint.TryParse(digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
            {
                throw new FormatException("Not a hex colour: " + hex);
            }
            if (digits.Length == 6)
            {
                return new Color(((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f, color.a);
            }
            return new Color(((value >> 24) & 0xFF) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
        } // FromHex

    } // ColorExtensions class

} // ns

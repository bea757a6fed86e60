using System;

namespace CYDAVIK.Core.Utils.V2
{
    /// <summary>
    /// This is a StringExtensions class
    /// </summary>
    public static class StringExtensions
    {
        /**
	     * @brief  Returns the substring after the last occurrence of a specified string in this instance.
	     *
	     * @param   a   The string to seek.
	     *
	     * @return  The substring after the last occurrence of a specified string in this instance.
	     */
        public static string After(this string value, string a)
        {
            var posA = value.LastIndexOf(a);
            if (posA == -1)
            {
                return string.Empty;
            }
            var adjustedPosA = posA + a.Length;
            // A marker at the very end would make Substring return an empty string anyway; this
            // returns early for the same result.
            if (adjustedPosA >= value.Length)
            {
                return string.Empty;
            }
            return value.Substring(adjustedPosA);
        } // After

        /**
	     * @brief  Returns the substring between a beginning string and an ending string
	     *
	     * @param   value   The value.
	     * @param   a       The string to seek "from".
	     * @param   b       The string to seek "to".
	     *
	     * @return  The substring between a beginning string and an ending string
	     */
        public static string Between(this string value, string a, string b)
        {
            var posA = value.IndexOf(a);
            var posB = value.LastIndexOf(b);
            if (posA == -1)
            {
                return string.Empty;
            }
            if (posB == -1)
            {
                return string.Empty;
            }
            var adjustedPosA = posA + a.Length;
            // This also covers a "b" found before the end of "a", which would otherwise give
            // Substring a negative length.
            if (adjustedPosA >= posB)
            {
                return string.Empty;
            }
            return value.Substring(adjustedPosA, posB - adjustedPosA);
        } // Between

        /**
	     * @brief  Returns the substring before the first occurrence of a specified string in this
	     *         instance.
	     *
	     * @param   a   The string to seek.
	     *
	     * @return  The substring before the first occurrence of a specified string in this
	     *          instance.
	     */
        public static string Before(this string value, string a)
        {
            var posA = value.IndexOf(a);
            if (posA == -1)
            {
                return string.Empty;
            }
            return value.Substring(0, posA);
        } // Before

        /**
	     * @brief  Truncates a specified value
	     *
	     * @param   value       The value.
	     * @param   maxLength   Maximum length.
	     *
	     * @return  Truncated value
	     */
        public static string Truncate(this string value, int maxLength)
        {
            if (value.Length > maxLength)
            {
                value = value.Substring(0, maxLength);
            }
            return value;
        } // Truncate

        /**
	     * @brief  Surround string with quote marks
	     *
	     * @param   value   The value.
	     *
	     * @return  Surrounded string
	     */
        public static string Quoted(this string value)
        {
            string quoteMark = "\"";
            return value.Insert(0, quoteMark) + quoteMark;
        } // Quoted

        /**
	     * @brief  Surround string with square bracket
	     *
	     * @param   value   The value.
	     *
	     * @return  Surrounded string
	     */
        public static string SquareBracketed(this string value)
        {
            string bracketOpen = "[";
            string bracketClose = "]";
            return value.Insert(0, bracketOpen) + bracketClose;
        } // SquareBracketed

        /**
	     * @brief  Surround string with curly bracket
	     *
	     * @param   value   The value.
	     *
	     * @return  Surrounded string
	     */
        public static string CurlyBracketed(this string value)
        {
            string bracketOpen = "{";
            string bracketClose = "}";
            return value.Insert(0, bracketOpen) + bracketClose;
        } // CurlyBracketed

    } // StringExtensions class

} // ns

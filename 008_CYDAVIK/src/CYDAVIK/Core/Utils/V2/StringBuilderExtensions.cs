using System.Text;

namespace CYDAVIK.Core.Utils.V2
{
    /// <summary>
    /// This is a StringBuilderExtensions class
    /// </summary>
    public static class StringBuilderExtensions
    {
        /**
	     * @brief  Surround StringBuilder with quote marks
	     *
	     * @param [in,out]  value   If non-null, the value.
	     *
	     * @return  The same StringBuilder.
	     */
        public static StringBuilder Quoted(this StringBuilder value)
        {
            string quoteMark = "\"";
            value.Insert(0, quoteMark);
            value.Append(quoteMark);
            return value;
        } // Quoted

        /**
	     * @brief  Surround StringBuilder with square bracket
	     *
	     * @param   value   If non-null, the value.
	     *
	     * @return  The same StringBuilder.
	     */
        public static StringBuilder SquareBracketed(this StringBuilder value)
        {
            string bracketOpen = "[";
            string bracketClose = "]";
            value.Insert(0, bracketOpen);
            value.Append(bracketClose);
            return value;
        } // SquareBracketed

        /**
	     * @brief  Surround StringBuilder with curly bracket
	     *
	     * @param   value   If non-null, the value.
	     *
	     * @return  The same StringBuilder.
	     */
        public static StringBuilder CurlyBracketed(this StringBuilder value)
        {
            string bracketOpen = "{";
            string bracketClose = "}";
            value.Insert(0, bracketOpen);
            value.Append(bracketClose);
            return value;
        } // CurlyBracketed

    } // StringBuilderExtensions class

} // ns

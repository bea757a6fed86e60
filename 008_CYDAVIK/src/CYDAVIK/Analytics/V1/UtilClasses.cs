using System.Collections.Generic;

namespace CYDAVIK.Analytics.V1
{
    /// <summary>
    /// Text helpers for analytics values.
    /// </summary>
    public static class UtilClasses
    {
        /// <summary>
        /// The form analytics values are sent in: trimmed and lower case, e.g. " Art Page " gives
        /// "art page". Null stays null.
        /// </summary>
        public static string Format(string value)
        {
            return value == null ? null : value.Trim().ToLowerInvariant();
        }

        /// <summary>
        /// Reads "key:value" or "key=value" pairs separated by ',', ';' or '&amp;', e.g.
        /// "total=512,free=40" gives {total: 512, free: 40}. A later pair wins over an earlier one
        /// with the same key; a part without a separator is skipped.
        /// </summary>
        public static Dictionary<string, string> KVPFromString(string text)
        {
            Dictionary<string, string> kvp = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(text))
            {
                return kvp;
            }

            foreach (string pair in text.Split(',', ';', '&'))
            {
                int separator = pair.IndexOfAny(new[] { ':', '=' });
                if (separator > 0)
                {
                    kvp[pair.Substring(0, separator).Trim()] = pair.Substring(separator + 1).Trim();
                }
            }
            return kvp;
        }
    }
}

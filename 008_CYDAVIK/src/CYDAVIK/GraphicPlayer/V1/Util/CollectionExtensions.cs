/*
 * Extension methods that compare arrays, and string-keyed maps of arrays, by their contents
 * instead of by reference.
 */
using System.Collections.Generic;

namespace CYDAVIK.GraphicPlayer.V1.Util
{
    /// <summary>
    /// Element-wise equality of the animation data's arrays and maps; two nulls are equal.
    /// </summary>
    public static class CollectionExtensions
    {
        public static bool ContentEquals<T>(this T[] a, T[] b)
        {
            if (a == null || b == null)
            {
                return a == null && b == null;
            }
            if (a.Length != b.Length)
            {
                return false;
            }
            for (int i = 0; i < a.Length; i++)
            {
                // object.Equals uses each element's own Equals, so elements without an override
                // compare by reference. Order matters: [1,2] against [2,1] is false.
                if (!Equals(a[i], b[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public static bool ContentEquals<TValue>(this Dictionary<string, TValue[]> a, Dictionary<string, TValue[]> b)
        {
            if (a == null || b == null)
            {
                return a == null && b == null;
            }
            // With equal counts and unique keys, finding every key of a in b with an equal array
            // proves both maps hold the same entries.
            if (a.Count != b.Count)
            {
                return false;
            }
            foreach (var pair in a)
            {
                TValue[] other;
                if (!b.TryGetValue(pair.Key, out other) || !pair.Value.ContentEquals(other))
                {
                    return false;
                }
            }
            return true;
        }
    }
}

/*
 * Character-for-character replacement on strings and StringBuilders; the string overload copies
 * into a builder and reuses the builder overload.
 */
using System.Text;
using UnityEngine;

namespace CYDAVIK.Core.V1 {

	public static class Extensions {
		public static string Swap( this string s, char[] old_chars, char[] new_chars ) {
			StringBuilder b = new StringBuilder( s );
			Swap( b, old_chars, new_chars );
			return b.ToString();
		}
		public static void Swap( this StringBuilder b, char[] old_chars, char[] new_chars ) {
			if( old_chars.Length != new_chars.Length ) {
				Debug.LogError( "Arrays must be of same size" );
			}
			// Pairs apply in order over the whole buffer, so {'a','b'} to {'b','a'} turns "ab"
			// into "bb", then "aa"; unequal arrays stop at the shorter.
			for( int i = 0; i < old_chars.Length && i < new_chars.Length; i++ ) {
				b.Replace( old_chars[i], new_chars[i] );
			}
		}
	}
}

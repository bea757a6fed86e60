/*
 * Converts each regex match from ParseMarkup into Unity rich-text output. A static override table,
 * filled per call, is checked first. Otherwise entities become characters, some HTML tags become
 * rich-text tags or line breaks, rich-text tags and "#" pass through, and everything else is
 * removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace CYDAVIK.Assessments.V1.Utils {
	/// <summary>
    /// Parse some HTML into a string more accepted by Unity UI's HTML
    /// </summary>
	public static class HtmlTextParser {

		#region Overrides

		/// <summary>
		/// Keyed by TextToReplace. Lookups use the lowercased tag name or entity, so a key needs to
		/// be lowercase to match. Because the table is static, every caller shares it.
		/// </summary>
		private static Dictionary<string, HtmlTextParserOverride> _replaceOverrides = new Dictionary<string, HtmlTextParserOverride>();

		public class HtmlTextParserOverride {
			public bool ReturnMatchForBeginTag;
			public bool ReturnMatchForEndTag;

			public string TextToReplace = string.Empty;
			public string ReturnStringForBeginTag = string.Empty;
			public string ReturnStringForEndTag = string.Empty;
			public string ReturnStringForChar = string.Empty;
		}

		public static void AddOverride(HtmlTextParserOverride parserOverride) {
			_replaceOverrides.Add(parserOverride.TextToReplace, parserOverride);
		}


		public static void ClearOverrides() {
			_replaceOverrides.Clear();
		}

		#endregion

		public static string PerformOverride(string val, Match match, bool isChar, bool isEndTag) {
			var _override = _replaceOverrides[val];

			if (isChar) {
				return _override.ReturnStringForChar;
			}

			if (isEndTag) {
				if (_override.ReturnMatchForEndTag) {
					return match.Value;
				}

				return _override.ReturnStringForEndTag;
			}
			
			if (_override.ReturnMatchForBeginTag) {
				return match.Value;
			}
			
			return _override.ReturnStringForBeginTag;

		}

		public static string MatchEvaluator(Match match) {
			var tagName = match.Groups["tagName"].Value;
			// tagIsStart is true when the tag has a leading slash, so it actually marks closing
			// tags. For example, "</em>" returns "</i>" below while "<em>" returns "<i>".
			var tagIsStart = match.Groups["tagStart"] != null && match.Groups["tagStart"].Value.Contains("/");

			var charValue = match.Groups["charValue"].Value;

			// A tag match leaves charValue empty and an entity match leaves tagName empty, so one
			// key covers both. For example, "<STRONG>" gives "strong" and "&AMP;" gives "&amp;".
			var _keyPass = string.IsNullOrEmpty(tagName) ? charValue : tagName;

			_keyPass = _keyPass.ToLower();

			if (_replaceOverrides.ContainsKey(_keyPass)) {
				// When the charValue group is empty the match is a tag, and the value passed as
				// isChar is false in that case.
				return PerformOverride(_keyPass, match, !string.IsNullOrEmpty(charValue), tagIsStart);
			}

			switch (_keyPass) {
				case "&amp;":
					return "&";
				case "&ldquo;":
					return "“";

				case "&rdquo;":
					return "”";
				case "&nbsp;":
					return " ";
				case "&gt;":
					return ">";
				case "&lt;":
					return "<";
				case "&#34;":
					return "\"";
				case "&cent;":
					return "¢";
				case "&#039;":
					return "'";

				case "strong":
					if (tagIsStart) {
						return "</b>";
					}

					return "<b>";

				case "em":
					if (tagIsStart) {
						return "</i>";
					}

					return "<i>";

				case "li":
					if (tagIsStart) {
						return "\n";
					}

					return "\t" + "•";

				case "h1":
					if (tagIsStart) {
						return "</size></b>\n";
					}

					return "<b><size=+8>";

				case "h2":
					if (tagIsStart) {
						return "</size></b>\n";
					}

					return "<b><size=+5>";

				case "ul":
					// A closing </ul> becomes a newline. An opening <ul> breaks out of the switch
					// and falls to the empty-string return, as an opening div or p does.
					if (!tagIsStart) {
						return "\n";
					}

					break;

				case "br":
					return "\n";

				case "div":
				case "p":
					if (tagIsStart) {
						return "\n";
					}

					break;

				case "sup":
				case "sub":
				case "u":
				case "b":
				case "i":
				case "color":
				case "pos":
				case "size":
				case "#":
					// These return the whole original match unchanged, attributes included; for
					// example, "<size=20>" stays "<size=20>".
					return match.Value;
			}

			// Unknown tags, unlisted entities, and the line breaks, tabs and spaces that the regex
			// matches are all dropped.
			return string.Empty;
		}

	}
}

/*
 * Rewrites markup in a string for Unity rich text. It registers any caller overrides, then runs
 * one regex over tags and over entity or whitespace tokens, handing each match to
 * HtmlTextParser.MatchEvaluator.
 */
using System;
using System.Text.RegularExpressions;

namespace CYDAVIK.Assessments.V1.Utils {
	public static class Extensions {

		public static string ParseMarkup(this string text, params HtmlTextParser.HtmlTextParserOverride[] overrides) {

			foreach (var parserOverride in overrides) {
				HtmlTextParser.AddOverride(parserOverride);
			}

			if (!string.IsNullOrEmpty(text)) {
				const string START_OR_END_PATTERN = @"<(?<tagStart>\/?)(?<tagName>#|\b[A-Z,a-z,0-9]+\b)(?<tagEnd>.*?|\s*\/?\s*)>";
				const string ESCAPED_CHAR_PATTERN = @"(?<charValue>&.*?;|\r\n|\B\s+\B|\t|\n)";

				var _markupRegex = new Regex(START_OR_END_PATTERN + "|" + ESCAPED_CHAR_PATTERN);

				text = _markupRegex.Replace(text, HtmlTextParser.MatchEvaluator);
			}

			// Clearing happens after every call, including for null or empty text, so overrides
			// apply to this call only.
			HtmlTextParser.ClearOverrides();
			return text;
		}
	}
}

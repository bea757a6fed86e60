/*
 * Shortens a UI Text's string with a trailing ellipsis so it fits the width of its RectTransform.
 * Candidate strings are measured with the Text's layout text generator.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;

public class TruncateText : MonoBehaviour
{

    public static String WithElipsis(Text p_text)
    {
        // Preferred widths are divided by the parent canvas's scale factor so they can be compared
        // with the rect width. Without a canvas the factor stays 1.
        Single scaleFactor = 1f;

        Canvas canvas = p_text.GetComponentInParent<Canvas>();
        if (canvas != null)
        {
            scaleFactor = canvas.scaleFactor;
        }

        Font font = p_text.font;
        String text = p_text.text;

        TextGenerator generator = p_text.cachedTextGeneratorForLayout;

        TextGenerationSettings settings = p_text.GetGenerationSettings(p_text.rectTransform.sizeDelta);

        Single width = p_text.rectTransform.rect.size.x;
        if (generator.GetPreferredWidth(text, settings) / scaleFactor < width) return text;

        String suffix = "...";
        // The reserved width is measured on a dot, a space and the ellipsis, so a little more room
        // is kept than the bare ellipsis needs.
        Single suffixWidth = generator.GetPreferredWidth(". " + suffix, settings) / scaleFactor;

        StringBuilder stringBuilder = new StringBuilder();
        for (Int32 i = 0; i < text.Length; ++i)
        {
            // Each step measures the prefix built so far. For example, with a width of 100 and a
            // reserved width of 20, characters are added until the prefix is wider than 80.
            Single charWidth = generator.GetPreferredWidth(stringBuilder.ToString(), settings) / scaleFactor;
            if (charWidth + suffixWidth > width)
            {
                // Drops the last appended character to make room for the suffix; if nothing was
                // appended yet only the suffix is returned.
                if (stringBuilder.Length > 0) stringBuilder.Remove(stringBuilder.Length - 1, 1);
                stringBuilder.Append(suffix);
                break;
            }
            stringBuilder.Append(text[i]);
        }
        return stringBuilder.ToString();
    }
}

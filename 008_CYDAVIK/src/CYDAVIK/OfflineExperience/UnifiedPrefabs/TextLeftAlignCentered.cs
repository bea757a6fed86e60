/*
 * Rewraps a TextMeshPro label by hand into at most three lines. It then shifts the label so that
 * its widest line sits centered in its rect while each line stays left-aligned. The one-argument
 * SetText switches the label to top-left alignment with wrapping off and uses the rect's width.
 * The two-argument form measures each space- or dash-separated segment, inserts line breaks
 * itself, splits segments that are wider than a line, and ends with "..." when a fourth line would
 * begin. SetPosition then places the label using the longest measured line.
 */
using System;
using UnityEngine;
using TMPro;

namespace CYDAVIK.OfflineExperience.UnifiedPrefabs
{
    public class TextLeftAlignCentered : MonoBehaviour
    {
        private const int MAX_LINES = 3;

        public static void SetText(TextMeshProUGUI text)
        {
            //configure text
            text.alignment = TextAlignmentOptions.TopLeft;
            text.enableWordWrapping = false;

            //grab text field rect
            float maxWidth = (text.gameObject.GetComponent<RectTransform>()).rect.width;
            SetText(text, maxWidth);
        }

        public static void SetText(TextMeshProUGUI text, float maxWidth)
        {
            //get bounds
            float spaceWidth = text.GetPreferredValues("-").x; //space width is available length

            //spam manual linebreaks across
            string raw = text.text.Replace('\n', ' ');

            //split at the spaces
            string[] words = raw.Split(' ');
            int lineCount = 1;
            float length = 0;
            float longestLine = 0;
            string manualLined = string.Empty;

            bool dashFlag = false;
            bool truncated = false;
            for (int i = 0; i < words.Length; i++)
            {
                string[] word = words[i].Split('-');
                // Keeps the dashes of a hyphenated word between its pieces: "a-b" becomes "a",
                // "-", "b", " ".
                dashFlag = (word.Length > 1);
                for (int j = 0; j < word.Length; j++)
                {
                    string segment = word[j];
                    float segmentWidth = text.GetPreferredValues(segment).x;
                    // Keeps starting new lines until the segment fits on the current one.
                    while (length + segmentWidth > maxWidth)
                    {
                        //newline!
                        //special case - if we haven't put any words on, its because word is long! Split word part at a time

                        if (length == 0)
                        {
                            // An empty line that still cannot fit the segment means the segment
                            // alone is too wide, so it is cut by the width ratio. Example:
                            // maxWidth 100 and a 10-character segment measuring 250 give a ratio
                            // of 0.4, a 4-character head on this line and a 6-character tail that
                            // goes back through the loop.
                            float percent = maxWidth / segmentWidth;
                            string head = segment.Substring(0, (int) (segment.Length * percent));
                            string tail = segment.Substring((int) (segment.Length * percent));

                            manualLined += head;
                            length = text.GetPreferredValues(head).x;
                            segment = tail;
                            segmentWidth = (text.GetPreferredValues(segment)).x;
                        }

                        // A trailing space is not counted toward the line's visible width.
                        if (manualLined.Length > 0 && manualLined[manualLined.Length - 1] == ' ')
                            length -= spaceWidth;

                        if (length > longestLine)
                            longestLine = length;
                        // lineCount is the number of the line about to start, so reaching 4 stops
                        // the text.
                        lineCount += 1;
                        length = 0;

                        //if lineCount exceeds, add ellipsis and break
                        if (lineCount > MAX_LINES)
                        {
                            // TrimEnd with an empty array removes trailing whitespace before the
                            // ellipsis is added.
                            manualLined = manualLined.TrimEnd(new char[] { });
                            manualLined += "...";
                            truncated = true;
                            break;
                        }
                        else
                        {
                            manualLined += '\n';
                        }
                        //I.E. - send word to next line
                    }

                    if (truncated)
                        break;

                    manualLined += segment;
                    length += segmentWidth;

                    if (dashFlag && j < word.Length - 1)
                        manualLined += "-";
                    else
                        manualLined += " ";
                    length += spaceWidth;
                }

                if (truncated)
                    break;
            }

            text.text = manualLined;

            // Covers the last line, which never passed through the line-break branch; its length
            // still includes the trailing gap.
            if (length > longestLine)
                longestLine = length;

            //set position
            SetPosition(text, longestLine);
        }

        private static void SetPosition(TextMeshProUGUI text, float longestLine)
        {
            Vector3 newTextPosition = text.transform.localPosition;
            RectTransform textTransform = (text.gameObject.GetComponent<RectTransform>());

            // x is half the rect width minus half the longest line. Example: a rect width of 300
            // and a longest line of 200 give x = 150 - 100 = 50.
            newTextPosition.x = textTransform.sizeDelta.x / 2;
            newTextPosition.x -= longestLine / 2;
            text.transform.localPosition = newTextPosition;
        }
    }
}

/*
 * Maps a music video's JSON, whose content_info holds timed lyrics as lines of words made of
 * colored characters, and turns those lyrics into display text. GetLyrics asks each line for the
 * latest end time among its words that have started and picks the line with the highest value. It
 * then builds that line's text, wrapping each character in a Unity rich-text color tag.
 */
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Video.V1
{
    public class MusicVideoPayload : Payload
    {
        [JsonProperty("game_result_id")]
        public long m_game;

        [JsonProperty("engine_info")]
        public MusicVideoEngineInfo m_engineInfo;
    }

    public class MusicVideoEngineInfo
    {
        [JsonProperty("activity_info")]
        public MusicVideoActivityInfo m_activityInfo;
        [JsonProperty("content_info")]
        public MusicVideoContentInfo m_contentInfo;
    }

    public class MusicVideoActivityInfo : VideoActivityInfo
    {
    }

    public class MusicVideoContentInfo
    {
        [JsonProperty("has_glossary")]
        public bool m_hasGlossary;
        [JsonProperty("movie_path")]
        public string m_moviePath;
        [JsonProperty("lyrics")]
        public MusicVideoLyrics m_lyrics;
    }

    public class MusicVideoLyrics
    {
        [JsonProperty("lines")]
        public MusicVideoLine[] m_lines;

        /// <summary>
        /// Returns the empty string when no word of any line has started by time, and a tie keeps
        /// the earlier line. Example: at time 5, a line whose words span 1–3 and 4–6 scores 6 and a
        /// line starting at 7 scores -1, so the first line is shown.
        /// </summary>
        public string GetLyrics(float time)
        {
            MusicVideoLine selectedLine = null;
            float selectedEndTime = -1;

            foreach(MusicVideoLine line in m_lines)
            {
                float newEndTime = line.ContainsTime(time);
                if (newEndTime > selectedEndTime)
                {
                    selectedEndTime = newEndTime;
                    selectedLine = line;
                }
            }
            //We want the videos to never play with blank lyrics at all.
            if (selectedLine != null)
            {
                return selectedLine.GetLine();
            }

            return string.Empty;
        }
    }

    public class MusicVideoLine
    {
        [JsonProperty("highlight")]
        public bool m_highlight;
        [JsonProperty("words")]
        public MusicVideoWord[] m_words;

        /// <summary>
        /// Returns the largest end time among words whose start is at or before time, or -1 if no
        /// word has started or the line has no words.
        /// </summary>
        public float ContainsTime(float time)
        {
            float selectedEndTime = -1;

            foreach (MusicVideoWord word in m_words)
            {
                float newEndTime = word.ContainsTime(time);
                if (selectedEndTime == -1 || newEndTime > selectedEndTime)
                {
                    selectedEndTime = newEndTime;
                }
            }

            return selectedEndTime;
        }

        public string GetLine()
        {
            string fullLine = string.Empty;
            foreach(MusicVideoWord word in m_words)
            {
                fullLine += word.GetWord();
                // Every word, including the last, is followed by a space.
                fullLine += " ";
            }
            return fullLine;
        }
    }

    public class MusicVideoWord
    {
        [JsonProperty("start_time")]
        public float m_startTime;
        [JsonProperty("end_time")]
        public float m_endTime;
        [JsonProperty("italic")]
        public bool m_italic;
        [JsonProperty("chars")]
        public MusicVideoChar[] m_chars;

        /// <summary>
        /// Only the start is checked, so a word that has already finished still returns its end
        /// time.
        /// </summary>
        public float ContainsTime(float time)
        {
            if (time < m_startTime)
            {
                return -1;
            }
            return m_endTime;
        }

        public string GetWord()
        {
            string fullWord = string.Empty;
            foreach (MusicVideoChar letter in m_chars)
            {
                fullWord += letter.GetChar();
            }
            return fullWord;
        }
    }

    public class MusicVideoChar
    {
        [JsonProperty("char")]
        public string m_char;
        [JsonProperty("color")]
        public int m_color;

        public string GetChar()
        {
            // X6 writes the int as at least six uppercase hex digits, so a color of 16711680
            // becomes FF0000 and the character "a" renders as <color=#FF0000>a</color>.
            string fullColor = m_color.ToString("X6");
            return "<color=#" + fullColor + ">" + m_char + "</color>";
        }
    }
}

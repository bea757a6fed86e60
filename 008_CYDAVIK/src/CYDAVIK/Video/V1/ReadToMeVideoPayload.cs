/*
 * Maps a read-to-me video's JSON: game_result_id and engine_info, which holds activity details and
 * a video path with mp4 and ogv variants. It also defines a lyrics model built from lines, words
 * and characters. The lyrics classes pick a line from word start and end times as the music-video
 * types do, but return plain text without color tags.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.Video.V1
{
	public class ReadToMeVideoPayload : Payload
	{
		[JsonProperty("game_result_id")]
		public long m_game;

		[JsonProperty("engine_info")]
		public ReadToMeVideoEngineInfo m_engineInfo;
	}

	public class ReadToMeVideoEngineInfo
	{
		[JsonProperty("activity_info")]
		public ReadToMeVideoActivityInfo m_activityInfo;
		[JsonProperty("content_info")]
		public ReadToMeVideoContentInfo m_contentInfo;
	}

	public class ReadToMeVideoActivityInfo
	{
		[JsonProperty("id")]
		public int m_id;
		[JsonProperty("type")]
		public string m_type;
		[JsonProperty("name")]
		public string m_name;
		[JsonProperty("url")]
		public string m_url;
		[JsonProperty("icon")]
		public string m_icon;
		[JsonProperty("description")]
		public string m_description;
		[JsonProperty("flash_only")]
		public int m_flashOnly;
		[JsonProperty("sound")]
		public string m_sound;
		[JsonProperty("icontext")]
		public string m_iconText;
	}

	public class ReadToMeVideoContentInfo
	{
		[JsonProperty("video_path")]
		public ReadToMeVideoPath m_videoPath;
	}

	public class ReadToMeVideoPath
	{
		[JsonProperty("mp4")]
		public string m_mp4;
		[JsonProperty("ogv")]
		public string m_ogv;
	}

	public class ReadToMeVideoLyrics
	{
		[JsonProperty("lines")]
		public ReadToMeVideoLine[] m_lines;

		public string GetLyrics(float time)
		{
			ReadToMeVideoLine selectedLine = null;
			float selectedEndTime = -1;

			foreach (ReadToMeVideoLine line in m_lines)
			{
				float newEndTime = line.ContainsTime(time);
				// While the best score is still -1, every line replaces the selection, so before
				// any word starts the last line is chosen. selectedLine is null, giving the empty
				// string, only when m_lines is empty. Example: at time 0 with lines starting at 1
				// and 5, the second line's text is returned.
				if (selectedEndTime == -1 || newEndTime > selectedEndTime)
				{
					selectedEndTime = newEndTime;
					selectedLine = line;
				}
			}
			//We want the videos to never play with blank lyrics at all.
			if (selectedLine == null)
			{
				return string.Empty;
			}
			return selectedLine.GetLine();
		}
	}

	public class ReadToMeVideoLine
	{
		[JsonProperty("highlight")]
		public bool m_highlight;
		[JsonProperty("words")]
		public ReadToMeVideoWord[] m_words;

		/// <summary>
		/// Returns the largest end time among words started by time, or -1 when none has started or
		/// the line has no words.
		/// </summary>
		public float ContainsTime(float time)
		{
			float selectedEndTime = -1;

			foreach (ReadToMeVideoWord word in m_words)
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
			foreach (ReadToMeVideoWord word in m_words)
			{
				fullLine += word.GetWord();
				fullLine += " ";
			}
			return fullLine;
		}
	}

	public class ReadToMeVideoWord
	{
		[JsonProperty("start_time")]
		public float m_startTime;
		[JsonProperty("end_time")]
		public float m_endTime;
		[JsonProperty("italic")]
		public bool m_italic;
		[JsonProperty("chars")]
		public ReadToMeVideoChar[] m_chars;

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
			foreach (ReadToMeVideoChar letter in m_chars)
			{
				// Characters are joined as raw text, and m_color is not applied here.
				fullWord += letter.m_char;
			}
			return fullWord;
		}
	}

	public class ReadToMeVideoChar
	{
		[JsonProperty("char")]
		public string m_char;
		[JsonProperty("color")]
		public int m_color;
	}
}

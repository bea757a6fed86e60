/*
 * JSON models for recommended lessons, their activities and play counts. RecommendLessonPayload
 * holds the response as dictionaries keyed by ids in string form, because JSON object keys are
 * strings. Its getters take an int id, look it up through ToString, and return an empty array, 0
 * or null when the key is absent. The dictionaries start empty, so lookups still work when a field
 * is absent from the JSON. GetActivityPlaysByIdWithAssessmentId chains three of these lookups to
 * get from an assessment to a play record.
 */
using CYDAVIK.WebServices.V1;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CYDAVIK.Assessments.V1.WebService.Payloads
{
	public class LessonActivityInfoPayload
	{
		[JsonProperty("lesson_id")]
		public int? m_lessonId;

		[JsonProperty("assigned_timestamp")]
		public long? m_assignedTimestamp;

		[JsonProperty("completed_timestamp")]
		public long? m_completedTimestamp;

		/// <summary>
		/// This field is not nullable, so an absent member_lesson_id reads as 0.
		/// </summary>
		[JsonProperty("member_lesson_id")]
		public int MemberLessonId;
	}

	public class LessonActivityPlaysPayload
	{
		[JsonProperty("activity_id")]
		public int? m_activityId;

		[JsonProperty("plays")]
		public int? m_plays;

		[JsonProperty("last_played_timestamp")]
		public long? m_lastPlayedTimestamp;
	}

	public class RecommendedLessonActivityInfo : Payload
	{
		[JsonProperty("id")]
		public int? m_id;

		/// <summary>
		/// The icontext key fills m_name.
		/// </summary>
		[JsonProperty("icontext")]
		public string m_name;

		[JsonProperty("icon")]
		public string m_icon;

		[JsonProperty("icon_original")]
		public string m_iconOriginal;

		[JsonProperty("url")]
		public string m_url;

		[JsonProperty("type")]
		public string m_type;

		[JsonProperty("sound")]
		public string m_sound;

		public override string ToString()
		{
			return "m_id: " + m_id + " ,m_name: " + m_name + " ,m_icon: " + m_icon + " ,m_url: " + m_url + " ,m_type: " + m_type + " ,m_sound: " + m_sound;
		}
	}

	public class RecommendedLessonInfo : Payload
	{
		[JsonProperty("lesson_id")]
		public int? m_lessonId;

		[JsonProperty("name")]
		public string m_name;
	}

	public class RecommendedLessonProgress
	{
		[JsonProperty("activity_plays")]
		public Dictionary<string, Dictionary<string, int>> m_activityPlays = new Dictionary<string, Dictionary<string, int>>();

		[JsonProperty("percent_complete")]
		public Dictionary<string, Dictionary<string, float>> m_percentComplete = new Dictionary<string, Dictionary<string, float>>();

		/// <summary>
		/// Lists each outer key on its own line and indents its inner pairs one tab further; key 12
		/// holding 5→3 prints "\t\t\t12:\n" followed by "\t\t\t\t5: 3,\n".
		/// </summary>
		public override string ToString()
		{
			string str = "\tRecommendedLessonProgress:\n";
			str += "\t\tm_activityPlays:\n";
			foreach (KeyValuePair<string, Dictionary<string, int>> pair in m_activityPlays)
			{
				str = str + "\t\t\t" + pair.Key + ":\n";
				foreach (KeyValuePair<string, int> pair2 in pair.Value)
				{
					str = str + "\t\t\t\t" + pair2.Key + ": " + pair2.Value + ",\n";
				}
			}

			str += "\t\tm_percentComplete:\n";
			foreach (KeyValuePair<string, Dictionary<string, float>> pair3 in m_percentComplete)
			{
				str = str + "\t\t\t" + pair3.Key + ":\n";
				foreach (KeyValuePair<string, float> pair4 in pair3.Value)
				{
					str = str + "\t\t\t\t" + pair4.Key + ": " + pair4.Value + ",\n";
				}
			}

			return str;
		}
	}

	public class RecommendLessonPayload : Payload
	{
		[JsonProperty("skill_ids")]
		public int?[] m_skillIds;

		[JsonProperty("lesson_ids")]
		public int[] m_lessonIds;

		[JsonProperty("skill_info")]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.ObjectOrEmptyArrayConverter<Dictionary<string, SkillInfoPayload>>))]
		public Dictionary<string, SkillInfoPayload> m_skillInfo = new Dictionary<string, SkillInfoPayload>();

		[JsonProperty("skill_lessons")]
		public Dictionary<string, int[]> m_skillLessons = new Dictionary<string, int[]>();

		[JsonProperty("lesson_info")]
		public Dictionary<string, RecommendedLessonInfo> m_lessonInfo = new Dictionary<string, RecommendedLessonInfo>();

		[JsonProperty("assessment_skills")]
		public Dictionary<string, string[]> m_assessmentSkills = new Dictionary<string, string[]>();

		[JsonProperty("lesson_activities")]
		public Dictionary<string, int[]> m_lessonActivities = new Dictionary<string, int[]>();

		[JsonProperty("activity_info")]
		public Dictionary<string, RecommendedLessonActivityInfo> m_activityInfo = new Dictionary<string, RecommendedLessonActivityInfo>();

		[JsonProperty("user_lesson_info")]
		public Dictionary<string, LessonActivityInfoPayload> m_lessonActivityInfo = new Dictionary<string, LessonActivityInfoPayload>();

		[JsonProperty("lesson_activity_plays")]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.ObjectOrEmptyArrayConverter<Dictionary<string, Dictionary<string, LessonActivityPlaysPayload>>>))]
		public Dictionary<string, Dictionary<string, LessonActivityPlaysPayload>> m_lessonActivityPlays = new Dictionary<string, Dictionary<string, LessonActivityPlaysPayload>>();

		[JsonProperty("lesson_progress")]
		public Dictionary<string, float> m_lessonProgress = new Dictionary<string, float>();

		/// <summary>
		/// A missing key yields a new empty array rather than null, so callers can loop over the
		/// result without a check; the other array getters below behave the same way.
		/// </summary>
		public string[] GetAssessmentSkillsByIds(int id)
		{
			string[] skillIds;
			if (m_assessmentSkills.TryGetValue(id.ToString(), out skillIds))
			{
				return skillIds;
			}

			return new string[0];
		}

		public int[] GetLessonActivitiesByIds(int id)
		{
			int[] activityIds;
			if (m_lessonActivities.TryGetValue(id.ToString(), out activityIds))
			{
				return activityIds;
			}

			return new int[0];
		}

		/// <summary>
		/// A missing lesson reads as 0, the same as a lesson with no progress.
		/// </summary>
		public float GetLessonProgressById(int id)
		{
			float progress;
			if (m_lessonProgress.TryGetValue(id.ToString(), out progress))
			{
				return progress;
			}

			return 0f;
		}

		public int[] GetLessonsBySkillId(int id)
		{
			int[] lessons;
			if (m_skillLessons.TryGetValue(id.ToString(), out lessons))
			{
				return lessons;
			}

			return new int[0];
		}

		/// <summary>
		/// TryGetValue sets the out value to null on a miss, so this and the other object getters
		/// return null for unknown ids.
		/// </summary>
		public RecommendedLessonInfo GetLessonInfoById(int id)
		{
			RecommendedLessonInfo lessonInfo;
			m_lessonInfo.TryGetValue(id.ToString(), out lessonInfo);
			return lessonInfo;
		}

		public RecommendedLessonActivityInfo GetActivityInfoById(int id)
		{
			RecommendedLessonActivityInfo activityInfo;
			m_activityInfo.TryGetValue(id.ToString(), out activityInfo);
			return activityInfo;
		}

		/// <summary>
		/// Returns null when either the lesson key or the activity key is missing.
		/// </summary>
		public LessonActivityPlaysPayload GetActivityPlaysById(int lessonId, int activityId)
		{
			Dictionary<string, LessonActivityPlaysPayload> dictionary;
			LessonActivityPlaysPayload plays = null;

			if (m_lessonActivityPlays.TryGetValue(lessonId.ToString(), out dictionary))
			{
				dictionary.TryGetValue(activityId.ToString(), out plays);
			}

			return plays;
		}

		/// <summary>
		/// Walks from the assessment to its skill ids, from each skill to its lesson ids, then
		/// returns the first lesson's play record for the activity. For example, assessment 7 maps
		/// to skills ["3","5"], skill 3 to lessons [10,11] and skill 5 to [11], giving [10,11,11].
		/// If lesson 10 has no entry for the activity and lesson 11 has one, lesson 11's record is
		/// returned.
		/// </summary>
		public LessonActivityPlaysPayload GetActivityPlaysByIdWithAssessmentId(int assessmentId, int activityId)
		{
			LessonActivityPlaysPayload plays = null;

			string[] skillIds = GetAssessmentSkillsByIds(assessmentId);
			if ((skillIds == null) || (skillIds.Length <= 0))
			{
				return null;
			}

			List<int> lessons = new List<int>();
			foreach (string s in skillIds)
			{
				// Skill ids arrive as strings and are parsed with int.Parse, which throws
				// FormatException for a non-numeric entry.
				int[] skillLessons = GetLessonsBySkillId(int.Parse(s));
				if ((skillLessons == null) || (skillLessons.Length <= 0))
				{
					continue;
				}

				lessons.AddRange(skillLessons);
			}

			if (lessons.Count <= 0)
			{
				return null;
			}

			foreach (int lessonId in lessons)
			{
				Dictionary<string, LessonActivityPlaysPayload> lappDict;
				if (m_lessonActivityPlays.TryGetValue(lessonId.ToString(), out lappDict))
				{
					// A miss sets plays back to null, so after the loop it holds either a match or
					// null, never a stale value.
					if (lappDict.TryGetValue(activityId.ToString(), out plays))
					{
						break;
					}
				}
			}

			return plays;
		}

		public LessonActivityInfoPayload GetLessonActivityInfoById(int id)
		{
			LessonActivityInfoPayload lessonActivityInfo;
			m_lessonActivityInfo.TryGetValue(id.ToString(), out lessonActivityInfo);
			return lessonActivityInfo;
		}

		public SkillInfoPayload GetSkillInfoById(int id)
		{
			SkillInfoPayload info;
			m_skillInfo.TryGetValue(id.ToString(), out info);
			return info;
		}
	}
}

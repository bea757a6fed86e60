/*
 * Groups per-skill assessment results by date. Each DateTime key holds a list of ResultElement,
 * and the sorted dictionary keeps the keys in ascending order. That order is what the int indexer,
 * the enumerator and ToString all follow. The explicit conversion from InstanceInfoPayload[] fills
 * one bucket per completed instance timestamp. SetSkillNames then fills in labels from a
 * skill-info map keyed by the same ids. GetMockData builds random monthly results in the same
 * shape.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CYDAVIK.Assessments.V1.WebService.Payloads;


namespace CYDAVIK.PA.V1
{
	public class Result : IEnumerable {

		/// <summary>SortedDictionary with DateTime as a key and elements as value</summary>
		private SortedDictionary<DateTime, List<ResultElement>> m_data = new SortedDictionary<DateTime, List<ResultElement>>();

		/// <summary>
		/// Get returns a new array, or null for an unknown date. Set replaces the whole bucket, and
		/// a null value throws from AddRange.
		/// </summary>
		public ResultElement[] this[DateTime index] {
			get {
				if(m_data.ContainsKey(index))
					return m_data[index].ToArray();
				return null;
			}
			set {
				if(m_data.ContainsKey(index)) {
					m_data[index].Clear();
					m_data[index].AddRange(value);
				} else {
					List<ResultElement> elements = new List<ResultElement>();
					elements.AddRange(value);
					m_data.Add(index, elements);
				}
			}
		}

		/// <summary>
		/// Walks the keys in ascending order, so index 0 is the earliest date. Negative or
		/// too-large indices return null, and each lookup is linear in the number of dates.
		/// </summary>
		public ResultElement[] this[int index] {
			get {
				if(index < m_data.Count && index >= 0) {
					int counter = 0;
					foreach(KeyValuePair<DateTime, List<ResultElement>> pair in m_data) {
						if(counter++ == index) {
							return pair.Value.ToArray();
						}
					}
				}
				return null;
			}
		}

		public int count { get {
				return m_data.Count;
			}
		}


		/// <summary>
		/// Adding twice with the same DateTime appends to one bucket, so that date then holds two
		/// elements.
		/// </summary>
		public void AddElement(DateTime date, ResultElement element) {
			if(m_data.ContainsKey(date)) {
				if(m_data[date] == null) {
					m_data[date] = new List<ResultElement>();
				}
				m_data[date].Add(element);
			} else {
				m_data.Add(date, new List<ResultElement>(new ResultElement[]{element}));
			}
		}


		/// <summary>
		/// Random.Range with ints excludes its max. Each month therefore gets 3 to 6 elements (one
		/// count for every month), 10 to 20 totals and 0 to totals correct answers. Starting 11
		/// months back and stepping monthly until past now normally yields 12 dates.
		/// </summary>
		public static Result GetMockData() {
			Result ret = new Result();

			DateTime now = DateTime.Now;
			DateTime elementDate = now.AddMonths(-11);

			int totalElements = UnityEngine.Random.Range(3, 7);
			do {
				for (int i = 0; i < totalElements; i++) {
					int totals = UnityEngine.Random.Range(10, 21);
					int correct = UnityEngine.Random.Range(0, totals+1);
					ret.AddElement(elementDate, new ResultElement(i.ToString(), "Text for entry " + i, totals, correct));
				}

				elementDate = elementDate.AddMonths(1);
			} while (elementDate <= now);

			return ret;
		}

		public override string ToString() {
			string ret = String.Empty;
			string elementDelimiter = String.Empty;
			foreach(KeyValuePair<DateTime, List<ResultElement>> pair in m_data) {
				ret += elementDelimiter;
				ret += pair.Key.ToShortDateString() + " " + pair.Key.ToShortTimeString();
				foreach (ResultElement elem in pair.Value) {
					ret += "\n\t" + elem.ToString();
				}
				elementDelimiter = "\n";
			}

			return ret;
		}

		#region IEnumerable implementation
		/// <summary>
		/// Yields DateTime keys, not elements, which is why SetSkillNames loops over dates and then
		/// indexes each one.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return m_data.Keys.GetEnumerator();
		}
		#endregion

		/// <summary>
		/// Only COMPLETED instances are kept, with one element per skill in m_skillResults. An
		/// instance with no skill results adds nothing.
		/// </summary>
		public static explicit operator Result(InstanceInfoPayload[] items) {
			Result ret = new Result();

			foreach(InstanceInfoPayload instance in items) {
				if(instance.m_assessmentStatus == AssessmentInstanceStatus.COMPLETED) {
					// DateTime.Parse throws on unparsable text. Instances with the same parsed
					// timestamp merge into one bucket.
					DateTime dateTime = DateTime.Parse(instance.m_lastUpdate);
					foreach(KeyValuePair<string, SkillResultInfoPayload> skillsInfo in instance.m_skillResults) {
						ResultElement elem = new ResultElement();
						elem.m_id = skillsInfo.Key;
						elem.m_label = String.Empty;
						elem.m_totalAnswers = skillsInfo.Value.m_totalQuestions;
						elem.m_correctAnswers = skillsInfo.Value.m_totalCorrectResponses;
						elem.m_proficiency_level = skillsInfo.Value.m_proficiencyLevel;
						// With several skills, every element of the instance gets the share of
						// skills at level 3 or above. For example, 3 of 4 gives 0.75.
						if(instance.m_skillResults.Count > 1) {
							int totalProficiency = 0;
							foreach(SkillResultInfoPayload skillResult in instance.m_skillResults.Values.ToList()) {
							if(skillResult.m_proficiencyLevel >= 3) totalProficiency++;
							}
							int totalInstanceSkills = instance.m_skillResults.Count;
							elem.m_percentage = ((float)totalProficiency / totalInstanceSkills);
						} else {
							// A single-skill instance takes that skill's own m_percentage instead.
							elem.m_percentage = instance.m_skillResults.Values.ToList()[0].m_percentage;
						}
						ret.AddElement(dateTime, elem);
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// this[date] copies the list but not the elements, so the label assignments stick. Ids
		/// that are null or absent from skillsInfo keep their current label.
		/// </summary>
		public void SetSkillNames(Dictionary<string, SkillInfoPayload> skillsInfo) {
			foreach(DateTime date in this) {
				foreach(ResultElement elem in this[date]) {
					if(elem.m_id != null && skillsInfo.ContainsKey(elem.m_id)) {
						elem.m_label = skillsInfo[elem.m_id].m_skillName;
					}
				}
			}
		}
	}


	public class ResultElement {
		public string m_label;
		public int m_totalAnswers = 0;
		public int m_correctAnswers = 0;
		public int m_proficiency_level = 0;
		public float m_percentage = 0f;
		public DateTime m_date;
		public string m_id;

		public ResultElement() { }
		public ResultElement(string id, string label, int totalAnswers, int correctAnswers) {
			m_id = id;
			m_label = label;
			m_totalAnswers = totalAnswers;
			m_correctAnswers = correctAnswers;
		}

		public enum ResultElementState {
			NOT_BEGINNED, BEGINNED, DEVELOPED, PROFICIENTED, EXCEEDED
		}

		/// <summary>
		/// Level 0 or below is NOT_BEGINNED, 1 to 3 map in order, and anything 4 or above is
		/// EXCEEDED.
		/// </summary>
		public ResultElementState elementState { get {
				if(m_proficiency_level == 1) return ResultElementState.BEGINNED;
				if(m_proficiency_level == 2) return ResultElementState.DEVELOPED;
				if(m_proficiency_level == 3) return ResultElementState.PROFICIENTED;
				if(m_proficiency_level >= 4) return ResultElementState.EXCEEDED;
				return ResultElementState.NOT_BEGINNED;
			}
		}

		public float normalizeValue { get {
				// 7 correct of 10 gives 0.7. A zero total gives NaN or infinity from float
				// division instead of an exception.
				return (float)m_correctAnswers / m_totalAnswers;
			}
		}

		public override string ToString() {
			string ret = String.Empty;
			ret += "Label: " + m_label;
			ret += "\tTotal: " + m_totalAnswers;
			ret += "\tCorrect: " + m_correctAnswers;
			ret += "\tState: " + elementState;
			return ret;
		}
	}
}

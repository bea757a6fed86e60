/*
 * Maps each screen key to a list of ScreenEventData by resolving the integer indices listed for
 * that key. Each index is looked up by its string form in the data dictionary. Calling Initialize
 * again appends to existing lists, so repeated indices stay in the list more than once.
 */
using CYDAVIK.AE.V1;
using System.Collections.Generic;
using CYDAVIK.Assessments.V1;

namespace CYDAVIK.AE.V1 {
	public class HighlightEvent {

		Dictionary<string, List<ScreenEventData>> m_screenEvents = new Dictionary<string, List<ScreenEventData>>();

        /// <summary>
        /// Returns null for an unknown key instead of throwing.
        /// </summary>
        public List<ScreenEventData> this[string key] {
            get {
                if(!m_screenEvents.ContainsKey(key)) {
                    return null;
                }

                return m_screenEvents[key];
            }
        }

		public HighlightEvent() { }

		public HighlightEvent(Dictionary<string, int[]> screenEvents, Dictionary<string, ScreenEventData> screenEventsData)
		{
			Initialize(screenEvents, screenEventsData);
		}

		public void Initialize(Dictionary<string, int[]> screenEvents, Dictionary<string, ScreenEventData> screenEventsData)
		{
			// If either dictionary is null, nothing changes.
			if(screenEvents == null || screenEventsData == null)
            {
				return;
            }

			foreach (KeyValuePair<string, int[]> screenEvent in screenEvents)
			{
				if(!m_screenEvents.ContainsKey(screenEvent.Key))
                {
					m_screenEvents.Add(screenEvent.Key, new List<ScreenEventData>());
                }

				foreach (int tempIndex in screenEvent.Value) {
					// Example: {"a": [2, 5]} adds data["2"] and then data["5"] to the list for
					// "a"; an index with no entry makes the dictionary indexer throw
					// KeyNotFoundException.
					m_screenEvents[screenEvent.Key].Add(screenEventsData[tempIndex.ToString()]);
				}
			}
		}

		/// <summary>
		/// Produces one tab-indented line per key with its event count, e.g. "\ta: 2".
		/// </summary>
		public override string ToString()
		{
			string returnString = "HighlightEvent:\n";

			foreach (KeyValuePair<string, List<ScreenEventData>> screenEvent in m_screenEvents)
			{
				returnString += "\t" + screenEvent.Key + ": " + screenEvent.Value.Count + "\n";
			}

			return returnString;
		}
	}

}

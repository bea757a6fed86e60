/*
 * Shows a scrollable line chart of skill results over time. AddItem (or AddItems) must run once
 * per assessment instance first. Each call records the instance's month in m_dates and appends one
 * ResultElement per skill to m_items. FillGraph then calls CreateGraphTable to fill in the months
 * and lay out date labels. It builds one LineContainer and one ToggleLineContainer per skill,
 * sizes the scroll area and scrolls to the newest end. The per-skill toggles and m_toggleAll keep
 * each other in step through OnCheckAllToggle and OnValueChangeToggleAll.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using CYDAVIK;
using CYDAVIK.Core.V1;
using CYDAVIK.Assessments.V1;
using CYDAVIK.Assessments.V1.WebService.Payloads;

namespace CYDAVIK.PA.V1.UI
{
    public class LineGraph : ResultGraph
    {
        public static readonly String PREFAB_NAME = "LineGraph";
        private static readonly float SCROLLBAR_GRAPH_VALUE = 1.0f;

        [SerializeField] private Toggle m_toggleAll;
        [SerializeField] private Transform m_graphScrollPanel;
        // container for toggle
        [SerializeField] private Transform m_toggleScrollPanel;
        [SerializeField] private GridLayoutGroup m_toggleGrid;
        // container for dates
        [SerializeField] private Transform m_graphStepParent;
        [SerializeField] private Scrollbar m_scrollBarGraph;
        [SerializeField] private Color[] m_colors;
        [SerializeField] private int m_columnsCount = 2;

        private int m_countActiveToggle = 0;
        private int m_maxActiveToggle = 0;
        private float m_stepPanelWidth = 0;

        /// <summary>
        /// The value is computed once, on first read, as the parent width of the scroll panel
        /// divided by m_intervalsCount. The float sentinel means "not yet computed".
        /// CreateGraphTable sets m_intervalsCount before it first reads this. When there are no
        /// dates, the first read happens in FillGraph with the serialized default of 12.
        /// </summary>
        private float stepSize
        {
            get
            {
                if (m_stepSize == -2147483648)
                {
                    var rect = GetRectTransformRect(m_graphScrollPanel.parent as RectTransform);
                    m_stepSize = (m_graphScrollPanel.parent as RectTransform).sizeDelta.x / m_intervalsCount;
                }
                return m_stepSize;  
            }
        }
        private float m_stepSize = -2147483648;
        [SerializeField] private float m_maxIntervalsCount = 12f;
        [SerializeField] private float m_intervalsCount = 12f;

        private List<Toggle> m_listToggles = new List<Toggle>();
        private Dictionary<string, List<ResultElement>> m_items = new Dictionary<string, List<ResultElement>>();
        public Dictionary<string, SkillInfoPayload> m_skillsInfo = new Dictionary<string, SkillInfoPayload>();
        private List<DateTime> m_dates = new List<DateTime>();

        /// <summary>
        /// Initialize only collects data; nothing is drawn until FillGraph runs.
        /// </summary>
        public override void Initialize(Parameters items)
        {
            AddItem(items);
        }

        public void AddItems(Parameters[] param)
        {
            foreach (Parameters item in param)
            {
                AddItem(item);
            }
        }

        /// <summary>
        /// The items argument is not read; FillGraph draws whatever earlier AddItem calls gathered
        /// in m_items and m_dates.
        /// </summary>
        public override void FillGraph(Parameters items)
        {
            int counter = 0;
            int colorIndex = 0;
            int maxPointsOnLine = 0;
            // All series start visible, so the active count starts at the full skill count that
            // OnCheckAllToggle compares against.
            m_maxActiveToggle = m_items.Count;
            m_countActiveToggle = m_items.Count;
            int indexToggle = 0;
            int totalNumberOfPoints = m_dates.Count;
            CreateGraphTable();
            foreach (var item in m_items)
            {
                counter++;
                LineContainer line = LineContainer.Create(m_itemsContainer, stepSize);
                // Colors are taken in dictionary order, one per skill, so m_colors needs at least
                // as many entries as there are skills.
                line.m_color = m_colors[colorIndex++];
                // sorted points
                SortedDictionary<DateTime, float> sortedPoints = new SortedDictionary<DateTime, float>(new DescendingComparer<DateTime>());
				
                foreach (var inItem in item.Value)
                {
                    totalNumberOfPoints++;
                    // Keys are full update timestamps. When two instances have the exact same
                    // timestamp for a skill, the first is kept and the other is only logged.
                    if (!sortedPoints.ContainsKey(inItem.m_date))
                    {
                        sortedPoints.Add(inItem.m_date, inItem.normalizeValue);
                    }
                    else
                    {
                        Debug.LogWarning("Date " + inItem.m_date + " already added for (" + inItem.m_id + ")" + inItem.m_label);
                    }
                }
                line.m_points = sortedPoints;
                line.Draw();

                if (maxPointsOnLine < sortedPoints.Count)
                {
                    maxPointsOnLine = sortedPoints.Count;
                }

                ToggleLineContainer toggleContainerBtn = ToggleLineContainer.Create(m_toggleGrid.transform);
                // The skill name is looked up in the m_skillsInfo from the latest AddItem call, so
                // every skill in m_items must appear there.
                toggleContainerBtn.Initialize(line, line.m_color, m_skillsInfo[item.Key].m_skillName);
                toggleContainerBtn.OnAllToggleSelected += OnCheckAllToggle;
                m_listToggles.Add(toggleContainerBtn.GetComponent<Toggle>());
                indexToggle++;
            }
            // Runs after all lines exist, because the width depends on the m_dates that
            // CreateGraphTable finalized.
            InitGraphScroll();
            m_toggleAll.onValueChanged.AddListener(OnValueChangeToggleAll);

            // scroll to the most recent by default
            if (m_scrollBarGraph != null)
            {
                m_scrollBarGraph.value = SCROLLBAR_GRAPH_VALUE;
            }
        }

        public static LineGraph Create(Transform parent)
        {
            var go = Instantiate(LoadFromResources(LineGraph.PREFAB_NAME));
            var target = go.GetComponent<LineGraph>();
            go.transform.SetParent(parent, false);
            // The toggle grid gets its column count from the prefab's serialized m_columnsCount
            // before any toggles are added.
            target.m_toggleGrid.constraintCount = target.m_columnsCount;

            return target;
        }
        public void AddListenerForToggleAll()
        {
            m_toggleAll.onValueChanged.AddListener(OnValueChangeToggleAll);
        }

        public void RemoveAllListenersFromToggleAll()
        {
            m_toggleAll.onValueChanged.RemoveAllListeners();
        }

        /// <summary>
        /// Completes m_dates into an unbroken run of first-of-month dates, sets m_intervalsCount
        /// and creates the axis labels. With no dates it does nothing.
        /// </summary>
        void CreateGraphTable()
        {
            if(m_dates == null || m_dates.Count == 0)
            {
                return;
            }
			
            m_dates.Sort();
            
            // A trailing month beyond the newest one gives the last month its own full interval
            // for labels. It is removed again at the end, so m_dates then holds only real months
            // plus the gaps filled here.
            DateTime maxDate = m_dates[m_dates.Count-1].AddMonths(1);
            m_dates.Add(maxDate);
            
            // Whole months between first and last. Dates 1 Jan and 1 Apr plus the added 1 May give
            // 4.
            int monthDifference = (m_dates[m_dates.Count-1].Year - m_dates[0].Year) * 12 + m_dates[m_dates.Count-1].Month - m_dates[0].Month;
            

            // AddItem stores first-of-month dates, so stepping by months matches existing entries
            // exactly. For the example, Feb and Mar are added, giving Jan…May.
            for(int i = 0; i < monthDifference; i++)
            {
                DateTime dateInLoop = m_dates[0].AddMonths(i);
                if(!m_dates.Contains(dateInLoop))
                {
                    m_dates.Add(dateInLoop);
                }
            }
            m_dates.Sort();
            
            // The number of month intervals shown, capped by m_maxIntervalsCount. Five dates give
            // 4.
            m_intervalsCount = Mathf.Min(m_dates.Count - 1, m_maxIntervalsCount);
            while(m_dates.Count < m_intervalsCount)
            {
                DateTime minDate = m_dates[0].AddMonths(-1); 
                if(!m_dates.Contains(minDate))
                {
                    m_dates.Insert(0, minDate);
                }
            }
            m_dates.Sort();

            double totalDays = (m_dates[m_dates.Count - 1] - m_dates[0]).TotalDays;
            // Pixel width of one day: stepSize per month times the months spanned, over the total days.
            float stepLine = (float)(stepSize * (m_dates.Count - 1) / totalDays); 
            DateTime date = m_dates[0].AddDays(-1);
            IntervalType intervalType = IntervalType.month;

            // The label density follows the span: below 1 interval every day gets a label, below 3
            // weekly labels are used, otherwise monthly. A single month of data gives 1 interval,
            // so weekly labels are used.
            if (m_intervalsCount < 1f) 
            {
                intervalType = IntervalType.day;
            } 
            else if (m_intervalsCount < 3f) 
            {
                intervalType = IntervalType.week;
            }
			
            // Walks day by day from the first date. Jan 1 to May 1 is 120 days, and with stepSize
            // 50 stepLine is 50 × 4 / 120 ≈ 1.667. Month labels then land at 0 (Jan 1), 31 × 1.667
            // ≈ 51.7 (Feb 1), and so on.
            for(int i = 0; i < totalDays; i++)
            {
                date = date.AddDays(1);
                switch (intervalType) 
                {
                    case IntervalType.month:
                        if (date.Day != 1) 
                        {
                            continue;
                        }
                        break;
                    case IntervalType.week:
                        // Weekly mode labels the first day, the last day and every Sunday.
                        if (i == 0 || i == totalDays - 1f || date.DayOfWeek == DayOfWeek.Sunday) 
                        {
                            i = i;
                        } 
                        else 
                        {
                            continue;
                        }
                        break;
                }
                GraphStepPanel graphStepPanel = GraphStepPanel.Create(m_graphStepParent);
                graphStepPanel.Initialize(date, stepLine * i, stepLine, "d. MMM");
            }
            // Only the added trailing month is removed; the filled-in gap months stay.
            m_dates.Remove(maxDate);
            
        }
			
		private void printDates()
		{
			string actualDatesString = string.Empty;
            foreach(var date in m_dates)
            {
                actualDatesString += date.ToShortDateString() + "\n";
            }
			Debug.LogWarning(actualDatesString);
		}

        /// <summary>
        /// Adds one assessment instance. Its month goes into m_dates, and each of the assessment's
        /// skills becomes a ResultElement stamped with the exact update time.
        /// </summary>
        public void AddItem(Parameters parameters)
        {
            DateTime lastUpdateDate = DateTime.Parse(parameters.instanceInfo.m_lastUpdate);
            // Normalizing to the 1st makes every instance in a month share a single axis date.
            DateTime date = new DateTime(lastUpdateDate.Year, lastUpdateDate.Month, 1);
            m_skillsInfo = parameters.m_skillsInfo;
        
            if(!m_dates.Contains(date))
            {
                m_dates.Add(date);
            }
            
            // Throws if AssessmentId is missing from m_assessmentsSkills. Each listed skill must
            // also have a result and skill info, because both lookups below use the indexer.
            string[] strSkills = parameters.m_assessmentsSkills[parameters.AssessmentId];

            foreach (var elem in strSkills)
            {
                // Unlike the generic bar and table filler, a skill without a result is not skipped
                // here.
                SkillResultInfoPayload skillResultInfoPayload = parameters.instanceInfo.m_skillResults[elem];

                ResultElement resultItem = new ResultElement();
                resultItem.m_id = elem;
                resultItem.m_label = parameters.m_skillsInfo[elem].m_skillName;
                resultItem.m_correctAnswers = skillResultInfoPayload.m_totalCorrectResponses;
                resultItem.m_totalAnswers = skillResultInfoPayload.m_totalQuestions;
                resultItem.m_date = lastUpdateDate;
                
                // Groups the elements by skill id, so each key becomes one line with a point per
                // instance.
                if (m_items.ContainsKey(resultItem.m_id))
                {
                    m_items[resultItem.m_id].Add(resultItem);
                }
                else
                {
                    m_items.Add(resultItem.m_id, new List<ResultElement>());
                    m_items[resultItem.m_id].Add(resultItem);
                }
            }
            
        }

        private void ClearAllToggles(Transform parentToggles)
        {
            for (int i = 0; i < parentToggles.childCount; i++)
            {
                Destroy(parentToggles.GetChild(i).gameObject);
            }
        }

        private void InitGraphScroll()
        {
            // m_dates now holds one entry per month, so the scrollable width is one step per
            // month: 4 months at 50 gives 200.
            float width = m_dates.Count * stepSize;
            RectTransform rect = m_graphScrollPanel as RectTransform;
            rect.sizeDelta = new Vector2(width, rect.sizeDelta.y);

            (m_graphStepParent as RectTransform).anchoredPosition = new Vector2(-width, 0);
        }

        private void OnValueChangeToggleAll(bool value)
        {
            foreach (var item in m_listToggles)
            {
                item.isOn = value;
            }
        }

        /// <summary>
        /// Keeps m_toggleAll in step with the individual series toggles. The master is switched on
        /// once every series is on, and switched off as soon as any one is turned off.
        /// </summary>
        private void OnCheckAllToggle(bool value)
        {
            if (value == true)
            {
                m_countActiveToggle++;
                if (m_countActiveToggle == m_maxActiveToggle)
                {
                    m_toggleAll.isOn = true;
                }
            }
            else
            {
                m_countActiveToggle--;
                // Listeners are detached first so that clearing the master toggle does not fire
                // OnValueChangeToggleAll(false), which would switch off all the other series too.
                // Any other runtime listener on m_toggleAll is lost as well, and only this graph's
                // handler is re-added.
                RemoveAllListenersFromToggleAll();
                m_toggleAll.isOn = false;
                AddListenerForToggleAll();
            }
        }

        /// <summary>
        /// Builds an axis-aligned world-space rect from the min and max of the four world corners,
        /// so it also works for rotated or scaled transforms.
        /// </summary>
        private Rect GetRectTransformRect(RectTransform source)
        {
            Vector3[] corners = new Vector3[4];
            source.GetWorldCorners(corners);

            var rect = new Rect();
            rect.x = Mathf.Min(corners[0].x, corners[1].x, corners[2].x, corners[3].x);
            rect.y = Mathf.Min(corners[0].y, corners[1].y, corners[2].y, corners[3].y);
            rect.width = Mathf.Max(corners[0].x, corners[1].x, corners[2].x, corners[3].x) -
                         Mathf.Min(corners[0].x, corners[1].x, corners[2].x, corners[3].x);
            rect.height = Mathf.Max(corners[0].y, corners[1].y, corners[2].y, corners[3].y) -
                          Mathf.Min(corners[0].y, corners[1].y, corners[2].y, corners[3].y);

            return rect;
        }
        private enum IntervalType
        {
            day,
            week,
            month
        }
    }

    /// <summary>
    /// Reverses the natural order, so a SortedDictionary using it yields its largest key (the
    /// newest date) first.
    /// </summary>
    internal class DescendingComparer<T> : IComparer<T> where T : IComparable<T>
    {
        public int Compare(T x, T y)
        {
            return y.CompareTo(x);
        }
    }
}

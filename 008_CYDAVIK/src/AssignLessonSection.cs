/*
 * Plain data for lesson assignment: a lesson holds its state, label, percent progress, id and
 * activities, and an activity can report its completion time decoded from Unix seconds.
 */
using System.Collections.Generic;

public class AssignActivityInfo
{
	public string m_activityName;
	public string m_iconPath;
	public bool m_isCompleted;
	public long? m_completedDate;

	/// <summary>
	/// Returns DateTime.MinValue unless a positive timestamp is set; for example, 86400 yields one
	/// day after the epoch start.
	/// </summary>
	public System.DateTime completedDate
	{
		get
		{
			System.DateTime date = System.DateTime.MinValue;
			if (m_completedDate != null && m_completedDate > 0)
			{
				date = ConvertFromUnixTimestamp();
			}
			return date;
		}
	}

	private System.DateTime ConvertFromUnixTimestamp()
	{
		System.DateTime start = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
		return start.AddSeconds((double)m_completedDate.Value);
	}
}

public class AssignLessonInfo
{
	public enum LessonState
	{
		UNASSIGNED,
		NOT_STARTED,
		IN_PROGRESS,
		COMPLETED
	};

	public LessonState m_lessonState;
	public string m_label;
	public float m_progress;
	public int m_id;
	private List<AssignActivityInfo> m_assignActivityList = new List<AssignActivityInfo>();

	public List<AssignActivityInfo> assignActivityList
	{
		get { return m_assignActivityList; }
		set { m_assignActivityList = value; }
	}
}

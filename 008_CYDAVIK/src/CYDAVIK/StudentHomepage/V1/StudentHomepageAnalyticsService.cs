/*
 * Student homepage analytics built on AnalyticsWrapper. A page view sends one view event whose
 * url, area and page detail are all "global schools:" followed by LINK_NAME_AREA. A link click
 * sends a click event carrying the link name.
 */
using System.Collections.Generic;
using CYDAVIK.StudentHomepage.V1.Interfaces;

namespace CYDAVIK.StudentHomepage.V1
{
	public class StudentHomepageAnalyticsService : AnalyticsWrapper, IStudentHomepageAnalyticsService
	{
		public virtual string LINK_NAME_AREA
		{
			get{ return "student homepage"; }
		}

		public StudentHomepageAnalyticsService()
		{
		}

		public virtual void SendPageView()
		{
			string url = "global schools:" + LINK_NAME_AREA;
			string area = "global schools:" + LINK_NAME_AREA;
			string pageDetail = "global schools:" + LINK_NAME_AREA;
			SendView(url, area, pageDetail);
		}

		public virtual void SendLinkClick(string linkName)
		{
			// The click data holds a single entry, keyed by LINK_NAME, whose value is the given
			// link name.
			SendEventClick(new Dictionary<string, string> { {LINK_NAME, linkName} });
		}

		public virtual void CleanUp()
		{
		}
	}
}

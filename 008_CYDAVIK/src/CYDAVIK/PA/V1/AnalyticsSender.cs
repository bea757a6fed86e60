/*
 * Builds colon-separated analytics strings for assessment-center screens and sends them to the
 * shared AnalyticsReceiver.instance. Plain clicks go through LogClickEvent. Views are wrapped in a
 * ViewAnalyticsEvent, and custom events are named with a leading "@", sometimes with a
 * string-to-string payload; both go through LogEvent. The private SendClick(tab, action) and
 * SendView(tab, action) overloads add the common "native assessment center main:native {tab}:"
 * prefix, while the AssessmentCenter* methods format their strings themselves. The class holds no
 * state besides two tab-name constants, so its methods can be called in any order.
 */
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.PA.V1
{
	public class AnalyticsSender 
	{
		/// <summary>
		/// The two tab constants are spliced into the "native {tab}" segment by the private
		/// tab-based SendClick and SendView overloads.
		/// </summary>
		public const string ANALYTICS_RESULTS_TAB_NAME = "results and recommendations";
    	public const string ANALYTICS_ASSESSMENTS_TAB_NAME = "assessments";

		public static void Tour_ClickedTakeTheTourButton() 
		{
			SendClick("native assessment center:native take the tour");
		}

		public static void Tour_ClickedLeftArrow(int index) 
		{
			// The slide index is written after a space, so index 2 gives "...:native left
			// arrow:native slide 2".
			SendClick(string.Format("native assessment center:native tour:native left arrow:native slide {0}", index));
		}

		public static void Tour_ClickedRightArrowButton(int index) 
		{
			SendClick(string.Format("native assessment center:native tour:native right arrow:native slide {0}", index));
		}

		public static void Tour_ClickedClose(int index) 
		{
			// Custom event names append the index with no space, so index 2 gives
			// "@assessementCenter:tour:skipTour:slide2", unlike the click strings above.
			string name = "@assessementCenter:tour:skipTour:slide" + index;
			AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent(name));
		}

		public static void Tour_ClickedGotIt(int index) 
		{
			string name = "@assessementCenter:tour:ok:slide" + index;
			AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent(name));
		}

		public static void Tour_ViewedSlide(int index) 
		{
			// The page name and the page hierarchy are the same formatted string, and the site
			// section is fixed.
			ViewAnalyticsEvent data = new ViewAnalyticsEvent(
				string.Format("native member::native parent::native assessment center main::native tour - slide {0}", index), 
				"native member::assessment center", 
				string.Format("native member::native parent::native assessment center main::native tour - slide {0}", index));
			SendView(data);
		}

		public static void MoreInfo_ClickedClose(string gradeLevel, string popUpOrigin) 
		{
			SendClick(string.Format("native assessment center main:native assessments:native more info pop:native {0} {1}:native close", gradeLevel, popUpOrigin));
		}

		public static void MoreInfo_Opened(string gradeLevel, string popUpOrigin) 
		{ 
			// With gradeLevel "grade 3" and popUpOrigin "results", the origin is "grade 3
			// results". The linkName entry is the exact string MoreInfo_ClickedClose later sends
			// as its click.
			string name = "@assessementCenter:assessments:moreInfoPop";
			System.Collections.Generic.Dictionary<string, string> payload = new System.Collections.Generic.Dictionary<string, string>();
			payload.Add("assessmentsMoreInfoPopOrigin", string.Format("{0} {1}", gradeLevel, popUpOrigin));
			payload.Add("linkName", string.Format("native assessment center main:native assessments:native more info pop:native {0} {1}:native close", gradeLevel, popUpOrigin));
			AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent(name, payload));
		}

    	public static void ParentAssessmentControl_ClickedInfo() 
		{
			// Through SendClick(tab, action) this yields "native assessment center main:native
			// assessments:information".
			SendClick(ANALYTICS_ASSESSMENTS_TAB_NAME, "information");
		}

		public static void ParentAssessmentControl_ViewedTab(string tab) 
		{
			// The page name uses single colons while the hierarchy uses double colons, so tab
			// "assessments" gives "native assessment center main:native assessments" and "native
			// member::native parent::native assessment center main::native assessments".
			string viewPageName = "native assessment center main:native {0}";
			viewPageName = string.Format(viewPageName, tab);
			SendView(new ViewAnalyticsEvent(viewPageName, "native member::assessment center", string.Format("native member::native parent::native assessment center main::native {0}", tab)));
		}

    	public static void AssessmentCenterView() 
		{
			string viewPageName = "native member::native parent::native assessment center main::home";
			string siteSection = "native member::assessment center";
			string pageHierarchy = "native member::native parent::native assessment center main::home";

			ViewAnalyticsEvent data = new ViewAnalyticsEvent(viewPageName, siteSection, pageHierarchy);
			SendView(data);
		}

		public static void AssessmentCenterLessonsGoTo(string assessmentName, string assessmentId) 
		{
			// These assessment-center clicks skip SendClick, so they carry no "native" markers.
			// Name "Math" and id "42" give "assessment center:assessments:Math 42:go to lessons".
			string linkStr = string.Format("assessment center:assessments:{0} {1}:go to lessons", assessmentName, assessmentId);
			AnalyticsReceiver.instance.LogClickEvent(linkStr);
		}

		public static void AssessmentCenterLessonsStart(string assessmentName, string assessmentId) 
		{
			string linkStr = string.Format("assessment center:assessments:{0} {1}:start lessons", assessmentName, assessmentId);
			AnalyticsReceiver.instance.LogClickEvent(linkStr);
		}

		public static void AssessmentCenterAssessmentRestart(string assessmentName, string assessmentId) 
		{
			string linkStr = string.Format("assessment center:assessments:{0} {1}:restart assessment", assessmentName, assessmentId);
			AnalyticsReceiver.instance.LogClickEvent(linkStr);
		}

		public static void AssessmentCenterAssessmentStart(string assessmentName, string assessmentId) 
		{
			string linkStr = string.Format("assessment center:assessments:{0} {1}:start assessment", assessmentName, assessmentId);
			AnalyticsReceiver.instance.LogClickEvent(linkStr);
		}

		public static void AssessmentCenterAssessmentContinue(string assessmentName, string assessmentId) 
		{
			string linkStr = string.Format("assessment center:assessments:{0} {1}:continue assessment", assessmentName, assessmentId);
			AnalyticsReceiver.instance.LogClickEvent(linkStr);
		}

		public static void AssessmentCenterAssessmentRetake(string assessmentName, string assessmentId) 
		{
			string linkStr = string.Format("assessment center:assessments:{0} {1}:retake assessment", assessmentName, assessmentId);
			AnalyticsReceiver.instance.LogClickEvent(linkStr);
		}

		public static void AssessmentCenterAssessmentDetailedView(string assessmentName, string assessmentId) 
		{
			string linkStr = string.Format("assessment center:assessments:{0} {1}:detailed view", assessmentName, assessmentId);
			AnalyticsReceiver.instance.LogClickEvent(linkStr);
		}

		public static void AssessmentCenterAssessmentMoreInfo(string assessmentName, string assessmentId) 
		{
			string linkStr = string.Format("assessment center:assessments:{0} {1}:more info", assessmentName, assessmentId);
			AnalyticsReceiver.instance.LogClickEvent(linkStr);
		}

		public static void AssessmentCenterAssessmentMoreInfoGroup(string groupName) 
		{
			// The group variant has only one slot, so no id follows the group name.
			string linkStr = string.Format("assessment center:assessments:{0}:more info", groupName);
			AnalyticsReceiver.instance.LogClickEvent(linkStr);
		}

    	public static void AssignLessonsModal_ClickedAssignAllLessons(string name) 
		{
			// ToLower throws on a null name. "Grade 3" gives the action "native grade 3
			// comprehensive:assign lessons:all". The Comprehensive replacement in SendClick
			// touches only the tab, so this word stays.
			SendClick(ANALYTICS_RESULTS_TAB_NAME, string.Format("native {0} comprehensive:assign lessons:all", name.ToLower()));
		}

		public static void AssignLessonsModal_ClickedAssignAllLessonsIndividual(string gradeLevel, string skill) 
		{
			SendClick(ANALYTICS_RESULTS_TAB_NAME, string.Format("native {0} {1}:assign lessons:all", gradeLevel.ToLower(), skill.ToLower()));
		}

		public static void AssignLessonsModal_ClickedAssignLesson(string lessonsName, string skillName) 
		{
			SendClick(ANALYTICS_RESULTS_TAB_NAME, string.Format("native {0} comprehensive:assign lessons:{1}", lessonsName.ToLower(), skillName.ToLower()));
		}

		public static void AssignLessonsModal_ClickedAssignLessonIndividual(string comprehensiveName, string lessonsName) 
		{
			SendClick(ANALYTICS_RESULTS_TAB_NAME, string.Format("native {0} {1}:assign lessons:assign lessons", comprehensiveName.ToLower(), lessonsName.ToLower()));
		}

		public static void AssignLessonsModal_LessonAssigned(int lessonId, string assessmentId, string instanceId, string lessonLabel) 
		{
			// Payload keys are all lowercase, and the int lessonId is turned into a string with
			// ToString.
			string name = "@lessonAssigned";
			System.Collections.Generic.Dictionary<string, string> payload = new System.Collections.Generic.Dictionary<string, string>();
			payload.Add("lessonid", lessonId.ToString());
			payload.Add("assessmentid", assessmentId);
			payload.Add("instanceid", instanceId.ToString());
			
			AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent(name, payload));
		}

		public static void AssignLessonsModal_Opened() 
		{
			// Yields page name "native assessment center main:native results and
			// recommendations:assign lessons", with the hierarchy ending at the tab.
			SendView(ANALYTICS_RESULTS_TAB_NAME, "assign lessons");
		}


		/// <summary>
		/// Every click from the tab-based helpers and the tour and more-info methods ends up in
		/// this one call.
		/// </summary>
		private static void SendClick(string linkName) 
		{
			AnalyticsReceiver.instance.LogClickEvent(linkName);
		}

		private static void SendClick(string tab, string action) 
		{
			string clickText = "native assessment center main:native {0}:{1}";
			// Replace is case-sensitive and needs spaces on both sides, so "Grade 3 Comprehensive
			// Math" becomes "Grade 3 Math". Neither tab constant contains it, so both pass through
			// unchanged.
			clickText = string.Format(clickText, tab.Replace(" Comprehensive ", " "), action);
			SendClick(clickText);
		}

		private static void SendView(ViewAnalyticsEvent data)
		{
			AnalyticsReceiver.instance.LogEvent(data);
		}

		private static void SendView(string tab, string action) 
		{
			// No Comprehensive replacement happens here, and the hierarchy drops the action
			// segment. Tab "x" and action "y" give page "native assessment center main:native x:y"
			// and hierarchy "native assessment center main:native x".
			string viewPageName = "native assessment center main:native {0}:{1}";
			viewPageName = string.Format(viewPageName, tab, action);
			SendView(new ViewAnalyticsEvent(viewPageName, "native member::assessment center", string.Format("native assessment center main:native {0}", tab)));
		}
	}
}

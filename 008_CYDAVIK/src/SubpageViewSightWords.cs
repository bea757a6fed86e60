/*
 * SubpageView variant whose click analytics also carry the manager's content grade level, set only
 * when that value is non-empty.
 */
using CYDAVIK.Analytics.V1;
using CYDAVIK.BasicsSubpages.MonoMVC.V1;

public class SubpageViewSightWords : SubpageView
{
	protected override BuiltInAnalyticsEvent GetAnalytics(UIItemCell itemCell)
	{
		BuiltInAnalyticsEvent analyticsEvent = base.GetAnalytics(itemCell);

		string gradeLevel = BasicSubpageManagerMVC.Instance.GetContentGradeLevelIfValid();
		if (!string.IsNullOrEmpty(gradeLevel))
		{
			analyticsEvent.contentGradeLevel = gradeLevel;
		}

		return analyticsEvent;
	}
}

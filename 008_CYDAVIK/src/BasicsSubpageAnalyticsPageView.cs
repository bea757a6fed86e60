/// <summary>
/// Plain holder of page-view analytics strings, listed in the subpage payload.
/// </summary>
public class BasicsSubpageAnalyticsPageView
{
	public string url;
	public string area;
	public string page_wall;
	public string page_category;
	public string page_section;
	public string page_detail;
}

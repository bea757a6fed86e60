/*
 * Data record for one subpage: identity, header title, analytics page views, content entries and
 * package and bundle manifest fields.
 */
using System.Collections.Generic;

public class BasicsSubpageInfoPayload
{
	public string subpageName;
	public int subpageID;
	public string subpageType;
	public string headerTitle;
	public IList<BasicsSubpageAnalyticsPageView> analyticsPageView;
	public IList<BasicsSubpageContent> content;
	public string packageUrl;
	public string bundleManifest;
}

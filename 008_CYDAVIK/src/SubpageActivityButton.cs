/*
 * Binds the Activity button under its own object at Start and caches the UIItemCell there; a click
 * runs a LandingPageIC keyed by the cell's title exactly as stored.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Forms;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.BasicsLandingPage.MonoMVC.V1;
using CYDAVIK.Analytics.V1;

public class SubpageActivityButton : BindedObject, IMonoListener<LandingPageOC>
{
	private UIItemCell m_itemCell;

	void Start()
	{
		SubcribeButons(this.transform, null);
		m_itemCell = this.gameObject.GetComponent<UIItemCell>();
	}

	public float HandleOC(LandingPageOC command)
	{
		return 0f;
	}

	[BindedHandlerForButton("Activity")]
	public void OnButtonClicked()
	{
		Facade.instance.Run(new LandingPageIC(m_itemCell.subTitle, m_itemCell));
	}
}

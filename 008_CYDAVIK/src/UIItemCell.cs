/*
 * Per-item store of one content entry's fields; views fill it while building items and read it
 * back on click for commands and analytics.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

public class UIItemCell : MonoBehaviour
{
	public string subId;
	public string subTitle;
	public string subHeaderTitle;
	public string subSoundHover;
	public string subButtonImage;
	public string subNavigationId;
	public int subActivityID;
	public string subURL;
	public string subLinkType;
	public string subGroupActivityName;
	public string subEventType;
	public string subAnalyticsId;
}

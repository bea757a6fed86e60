using UnityEngine;
using CYDAVIK.Core.V1.Settings;
using UnityEngine.UI;
using CYDAVIK.DalneTia.MyRoom;

/// <summary>
/// An object which scales based on aspect ratio / screen size
/// </summary>
public class MyRoomScaler: MonoBehaviour
{
	/// <summary>The path to the UIPanel</summary>
	private const string UIPANEL = "Content/UIPanel";

	/// <summary>The path to the Locations object.</summary>
	private const string LOCATION_OBJ = "Content/UIPanel/Location_Selector/Locations";

	/// <summary>The path to the Drawer object.</summary>
	private const string DRAWER_OBJ = "Content/UIPanel/Drawer";

	/// <summary>The path to the panel that holds item info</summary>
	private const string RIGHT_PANEL = "Content/UIPanel/Drawer/RightPanel";

	/// <summary>The path to the panle that holds each item broken down by subcategory.</summary>
	private const string INVENTORY = "Content/UIPanel/Drawer/Inventory";

	/// <summary>The aspect ratio for which UI was built</summary>
	private const float PLAY_AREA_ASPECT_RATIO = 1.3861538f;

	/// <summary>Min size</summary>
	private const float MIN_SIZE = 150;

	/// <summary>Min scale</summary>
	private const float MIN_SCALE = 0.85f;

	/// <summary>Rect transform of locations panel</summary>
	private RectTransform locationPanel;

	/// <summary>Rect transform of the drawer</summary>
	private RectTransform drawerRect;

	/// <summary>Runs on object construction</summary>
	private void Awake()
	{
		SetUp();
	}

	/// <summary>
	/// Sets up the script based on aspect ratio
	/// </summary>
	private void SetUp()
	{
		locationPanel = transform.Find(LOCATION_OBJ).GetComponent<RectTransform>();
		drawerRect = transform.Find(DRAWER_OBJ).GetComponent<RectTransform>();

		// Only wide aspects are adjusted here; any other aspect leaves the layout unchanged.
		switch (QualityManager.GetAspect())
		{
			case AspectRatio.WIDE_16_10:
				SetUp1610();
				break;

			case AspectRatio.WIDE_16_9:
				SetUp169();
				break;
            
            case AspectRatio.WIDE_19_9:
                SetUp199();
                break;

			default:
				SetUpUnknown();
				break;

		}
    }

	/// <summary>
	/// Sets up this script for 19:9 aspect ratio
	/// </summary>
	private void SetUp199()
	{
		RectTransform uiPanel = transform.Find(UIPANEL).GetComponent<RectTransform>();
		// The location panel shrinks by the ratio of the design aspect to the screen aspect, so a
		// 2.1 screen gives about 0.66.
		float ratio = PLAY_AREA_ASPECT_RATIO / QualityManager.GetAspectRatio();
		locationPanel.localScale = Vector3.one * ratio;
		locationPanel.anchoredPosition = new Vector2(160, 0);
		uiPanel.anchoredPosition = new Vector2(70,0);
		drawerRect.anchoredPosition = new Vector2(-140, 0);
	}

	/// <summary> 
	/// Sets up this script for 16:10 aspect ratio
	/// </summary>
	private void SetUp1610()
	{
		drawerRect.anchoredPosition = Vector2.zero;
		// The 16:10 and 16:9 cases use fixed scales and drawer widths rather than the computed
		// ratio.
		locationPanel.localScale = Vector3.one * 0.833f;

		drawerRect.sizeDelta = new Vector2(181, drawerRect.sizeDelta.y);

		RectTransform rightPanel = transform.Find(RIGHT_PANEL).GetComponent<RectTransform>();
		RectTransform inventory = transform.Find(INVENTORY).GetComponent<RectTransform>();

		// These offsets and sizes are fixed layout values for the right panel and inventory at
		// 16:10.
		rightPanel.anchoredPosition = new Vector2(0.0222497f, -24.367f);
		rightPanel.sizeDelta = new Vector2(0.45005f, -62.3f);

		inventory.anchoredPosition = new Vector2(11.0049f, -57.695f);
		inventory.sizeDelta = new Vector2(-22, -70.695f);
	}

	/// <summary>
	/// Sets up this script for 16:9 aspect ratio
	/// </summary>
	private void SetUp169()
	{
		drawerRect.anchoredPosition = Vector2.zero;
		locationPanel.localScale = Vector3.one * 0.785f;
		drawerRect.sizeDelta = new Vector2(225, drawerRect.sizeDelta.y);
	}

	private void SetUpUnknown()
	{
	}
}

using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using CYDAVIK.WebServices.V1;
using CYDAVIK.UI.V1;

/// <summary>
/// Drives the Spanish sidepage: fetches the page list once, downloads each section's activity file
/// on first visit, caches it by page name and builds one empty cell per activity so icons can be
/// filled in lazily as they scroll near the viewport.
/// </summary>
public class BasicsSpanishActivitiesManager : MonoBehaviour
{
	/// <summary>
	/// Static, so the chosen section outlives this component; a reopened sidepage starts on the
	/// last section, not necessarily LIBROS, and downloads it through Init.
	/// </summary>
	private static NavigationSections m_currentSection = NavigationSections.LIBROS;				// navigation sections being displayed in the navigation bar. default to books because that's what's opened first

	private GameObject m_activityContainer;															// holder gameobject for individual activities in the basics spanish sidepage

	// navigation buttons
	private BasicsSpanishButton m_librosButton;
	private BasicsSpanishButton m_actividadesArtisticasButton;
	private BasicsSpanishButton m_rompeCabezasButton;
	/// <summary>
	/// Filled by SetUpButtons, which runs after each successful info call; calling GetInfo again
	/// would add duplicate keys and throw.
	/// </summary>
	private Dictionary<NavigationSections, BasicsSpanishButton> m_buttons = new Dictionary<NavigationSections, BasicsSpanishButton>();	// dictionary of the enum and the button

	// scrollview
	private RectTransform m_scrollView;																// scroll view in the sidepage
	private RectTransform m_scrollViewContent;														// content portion of the scroll view
	/// <summary>
	/// Starts at 0, so the first non-forced scroll event only renders once the content has moved
	/// more than PIXEL_DIFF_TO_CHECK_SCROLL from the top.
	/// </summary>
	private float m_oldScrollPosY;																	// stored old scroll position (downwards). this checks if we've traveled far enough and we can render another batch of icons

	private readonly int MIN_SHOW_ICONS_PIXELS_ABOVE = 400;											// how many pixels above specific icon should be rendered in scroll view
	private readonly int MIN_SHOW_ICONS_PIXELS_BELOW = 800;											// how many pixels below specific icon should be rendered in scroll view
	/// <summary>
	/// With a 200 pixel step, a scroll from 0 to 150 does nothing and a scroll to 250 re-evaluates
	/// every cell and stores 250 as the new reference.
	/// </summary>
	private readonly int PIXEL_DIFF_TO_CHECK_SCROLL = 200;											// how many pixels needed until we can render more icons. so we don't continuously check for rendering icons. we just want to check at certain intervals
	
	// info and activity payload
	private BasicsSpanishInfoPayload m_info = new BasicsSpanishInfoPayload();						// book id and page file web urls
	/// <summary>
	/// Keyed by the page name strings from m_pageNames, not by section, so the names must match the
	/// server's page_name values exactly.
	/// </summary>
	private Dictionary<string, BasicsSpanishActivitiesPayload> m_pageInfo = new Dictionary<string, BasicsSpanishActivitiesPayload>();								// book page info

	/// <summary>
	/// These strings are matched against PageFile.m_pageName from the server; a mismatch leaves the
	/// download URL empty.
	/// </summary>
	private Dictionary<NavigationSections, string> m_pageNames = new Dictionary<NavigationSections, string>()							// book page names
	{
		{ NavigationSections.LIBROS, "en_Basics_Spanish Books_Books" },
        { NavigationSections.ACTIVIDADES_ARTISTICAS, "en_Basics_Spanish Books_Art_Activities" },
        { NavigationSections.ROMPE_CABEZAS, "en_Basics_Spanish Books_Puzzles" },
    };

    private Dictionary<string, BasicsSpanishActivitiesPayload.ActivityInfo> m_currentActivities;    // the activities currently being rendered in the sidepage. gets set when one of the 3 buttons in the navigation bar is clicked

    // webserivce references
    private readonly string GET_BUILD_ENDPOINT = "get_navigation_build";							// get build called to get book web urls (page files and page info)
    private readonly string ARGUMENTS_KEY_NAME = "arguments";										// passed around webservice calls
    private readonly string BASICS_ARGUMENT = "Basics";
    private readonly string LANGUAGE_ARGUMENT = "en";

    // sound references
    private readonly string LIBROS_RO = "spanish_books";
    private readonly string ACTIVIDADES_ARTISTICAS_RO = "spanish_art_activities";
    private readonly string ROMPE_CABEZAS_RO = "spanish_puzzles";

	// font colors
	private Color m_selectedFontColor = new Color(1, 1, 1, 1);										// if the button is currently selected "Libros", "Rompecabezas", "Actividades Artisticas"
	private Color m_notSelectedFontColor = new Color(0.035f, 0.47f, 0.85f, 1);						// if the button is currently not selected

	// names of all components used
	private readonly string ACTIVIY_CONTAINER_NAME = "ActivityGrid";
	private readonly string LIBROS_BTN_NAME = "Libros_Button";
	private readonly string ACTIVIDADES_ARTISTICAS_BTN_NAME = "ActividadesArtisticas_Button";
	private readonly string ROMPE_CABEZAS_BTN_NAME = "Rompecabezas_Button";

	// scrollview and srollview content
	private readonly string SCROLL_VIEW_NAME = "SA Scroll View";
	private readonly string SCROLL_VIEW_CONTENT_NAME = "SA Content";

	private void Awake()
	{
		// get references to components in prefab scene. had to do GameObject.Find because the prefab is not instantiated yet
		m_activityContainer = GameObject.Find(ACTIVIY_CONTAINER_NAME);

		// get references to navigation buttons
		m_librosButton = GameObject.Find(LIBROS_BTN_NAME).GetComponent<BasicsSpanishButton>();
		m_actividadesArtisticasButton = GameObject.Find(ACTIVIDADES_ARTISTICAS_BTN_NAME).GetComponent<BasicsSpanishButton>();
		m_rompeCabezasButton = GameObject.Find(ROMPE_CABEZAS_BTN_NAME).GetComponent<BasicsSpanishButton>();

		// get reference to scroll view and content
		m_scrollView = GameObject.Find(SCROLL_VIEW_NAME).GetComponent<RectTransform>();
		m_scrollViewContent = GameObject.Find(SCROLL_VIEW_CONTENT_NAME).GetComponent<RectTransform>();

		// add scroll view callback for when scroll has ended
		m_scrollView.GetComponent<ScrollRect>().onValueChanged.AddListener(OnScrollRectValueChange);

		// get website urls
		GetInfo();
	}

	// get url information on the book (book id and page file urls)
	public void GetInfo()
	{
		// show loader until done
		LoadingIndicatorHandler.instance.ShowProgressIndicator(true);

		// pass in the arguments we want the get_navigation_build endpoint called on
		Dictionary<string, string> requestTypeToArgs = new Dictionary<string, string>();

		// pass in Basics for app, "" for grade level, and "en" for language
		List<string> arguments = new List<string>() { BASICS_ARGUMENT, string.Empty, LANGUAGE_ARGUMENT, string.Empty };

		// convert to json format and pass in to webservice class
		requestTypeToArgs.Add(ARGUMENTS_KEY_NAME, JsonConvert.SerializeObject(arguments));

		// api call made through webservices class
		WebServicesWrapper.instance.ApiRequestWithEndpoint<BasicsSpanishInfoResponse>(GET_BUILD_ENDPOINT, requestTypeToArgs, OnGetInfo);
	}

	/// <summary>
	/// Callback for when the webservice completes. store off the book id and page file urls and start downloading the default book page (Libros)
	/// </summary>
	private void OnGetInfo(BasicsSpanishInfoResponse response)
	{
		// retrieve page file urls and book id. store into local dictionary
		if (response.success)
		{
			Debug.Log("Get Info SUCCESS!");

			// store info locally
			m_info = response.m_payload;

            // call initial setup
            Init();
		}
		else
		{
			Debug.Log("Get Info FAILED!");

			// stop loader
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
		}
	}

	/// <summary>
	/// Downloads page info from server based on p_section argument
	/// </summary>
	private void DownloadPageInfo(NavigationSections p_section)
	{
        // Logs and downloads m_currentSection; the p_section argument is not read anywhere in this
        // method.
        Debug.Log("Downloading page info for: " + m_pageNames[m_currentSection]);

		// show loader until done
		LoadingIndicatorHandler.instance.ShowProgressIndicator(true);

		// search through the pages dictionary for our requested page could be Libros, Rompecabezas or Actividades Artisticas based on what the user clicked
		string requestPageName = string.Empty;
		// If several page files share a name, the last match wins; if none match, requestPageName
		// stays empty and the request goes out with an empty URL.
		foreach (KeyValuePair<string, BasicsSpanishInfoPayload.PageFile> kvp in m_info.m_pageFiles)
		{
			// compare the cached dictionary value with our requested page name
			if (kvp.Value.m_pageName == m_pageNames[m_currentSection])
			{
				// retrieve the web url to download the page info file from
				requestPageName = WebServicesWrapper.instance.GetDomainWithKey("cdn_content_root_url") + kvp.Value.m_pageUrl;
			}
		}

		// set up webservices to call the page url and retrieve the JSON in text form
		LoadWebAssetRequest<RuntimeTextAsset> request = new LoadWebAssetRequest<RuntimeTextAsset>();
		request.m_url = requestPageName;
		request.m_callback = OnPageInfoDownloaded;

		// execute the webservice call
		WebServicesWrapper.instance.GetAsset(request);
	}

	/// <summary>
	/// Callback for when the page file webservice completes. retrieve the serialized response as text. deserialize into its own object and store off in the pageinfo dictionary
	/// </summary>
	private void OnPageInfoDownloaded(bool success, RuntimeTextAsset textAsset, LoadWebAssetRequest<RuntimeTextAsset> request)
	{
		// Add throws if this page name is already cached, so this path must only run for pages not
		// yet in m_pageInfo, which SetCurrentSection checks.
		if (success)
		{
			// cache off the page info
			m_pageInfo.Add(m_pageNames[m_currentSection], JsonConvert.DeserializeObject<BasicsSpanishActivitiesPayload>(textAsset.text));

			// populate scroll view
			PopulateActivityScrollView(m_pageInfo[m_pageNames[m_currentSection]].m_activityInfo);
		}
		else
		{
			Debug.LogError("Page info download failed");
		}

		// stop loader
		LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
	}

	/// <summary>
	/// Set up buttons in the navigation bar and set default page to Libros
	/// </summary>
	private void Init()
	{
		// setup onclick events for navigation buttons
		SetUpButtons();

		// set current section for default webservice call to get books. defaults to Libros page
		DownloadPageInfo(m_currentSection);
	}

	/// <summary>
	/// Set navigation button enum on click based off m_currentSection value
	/// </summary>
	private void SetCurrentSection(NavigationSections p_section)
	{
        Debug.Log("Changing to: " + p_section.ToString());

        // Clicking the section already shown does nothing, so a page is never rebuilt or
        // re-downloaded by a repeat click.
        if (m_currentSection != p_section)
		{
			m_currentSection = p_section;
		}
		else
		{
			return;
		}

		// set up colors
		SetCurrentButtonPressed(m_currentSection);

		// check to see if we already downloaded this page
		if (m_pageInfo.ContainsKey(m_pageNames[m_currentSection]))
		{
			// use the cached page info
			PopulateActivityScrollView(m_pageInfo[m_pageNames[m_currentSection]].m_activityInfo);
		}
		else
		{
			// download page info from server
			DownloadPageInfo(m_currentSection);
		}
	}

	/// <summary>
	/// Populates parent of activities list with new activities based off navigation button clicked and activity list is passed in
	/// </summary>
	private void PopulateActivityScrollView(Dictionary<string, BasicsSpanishActivitiesPayload.ActivityInfo> p_activitiesList)
	{
		// delete all current activities if exist
		foreach (Transform activity in m_activityContainer.transform)
		{
			// Destroy is deferred to the end of the frame, so old cells are still children when
			// the new ones are added; the coroutine below waits a frame so child indexes line up
			// with the new list.
			Destroy(activity.gameObject);
		}

		// update current activities with new list
		m_currentActivities = p_activitiesList;

		// create the prefabs for all activities belonging to the target navigation page we've clicked (Libros, Rompecabezas or Actividades)
		foreach(KeyValuePair<string, BasicsSpanishActivitiesPayload.ActivityInfo> activityInfo in m_currentActivities)
		{
            // container object to hold the activity in
            GameObject cellContainer = new GameObject();
			// The empty cell gets its size and position from the GridLayoutGroup on the container;
			// the activity prefab is created inside it later only when in range.
			cellContainer.name = "CellContainer";
			RectTransform cellTransf = cellContainer.AddComponent<RectTransform>();
			// Top-left pivot makes the anchoredPosition y the top edge of the cell, which
			// RenderIcons compares against the scroll offset.
			cellTransf.pivot = new Vector2(0, 1);
			cellContainer.transform.SetParent(m_activityContainer.transform, false);
		}

		// start rendering first batch of icons
		StartCoroutine(UpdateIconRenderingCoroutine(true));

		// stop loader
		LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
	}

	/// <summary>
	/// Called to check if we render more or destroy icons from the scroll view
	/// </summary>
	/// <param name="scrollPosY">anchored position of the scroll view content (vertical)</param>
	/// <param name="p_activitiesList">list of activities to render</param>
	/// <param name="forceUpdate">should we always update icons regardless if the position has changed more than the defined pixel difference?</param>
	public void RenderIcons(float scrollPosY, Dictionary<string, BasicsSpanishActivitiesPayload.ActivityInfo> p_activitiesList, bool forceUpdate = false)
	{
		// keep track of the current index of the activities container children
		int index = 0;

		// if the scroll difference is greater than PIXEL_DIFF_TO_CHECK_SCROLL then check if we are able to render activities
		if (Mathf.Abs(m_oldScrollPosY - scrollPosY) > PIXEL_DIFF_TO_CHECK_SCROLL || forceUpdate)
		{
			// Relies on the container children being in the same order and count as the
			// dictionary, one cell per entry in insertion order.
			foreach (KeyValuePair<string, BasicsSpanishActivitiesPayload.ActivityInfo> kvp in p_activitiesList)
			{
				// store off the activity container's index, that child reference, current child transform and scroll view transform
				Transform childTransf = m_activityContainer.transform.GetChild(index);

                // store off individual activity's container position
				float childBasePosY = childTransf.GetComponent<RectTransform>().anchoredPosition.y;

                // store off scroll view's base position (content container inside the scroll view)
				float scrollBasePosY = this.GetComponent<RectTransform>().anchoredPosition.y;

                // set threshold for showing or hiding icons
				float finalChildPosY = -(childBasePosY + scrollBasePosY);

				// if the activity position is within MIN_SHOW_ICONS_PIXELS_ABOVE pixels above and MIN_SHOW_ICONS_PIXELS_BELOW pixels below the scroll position then show the icon, otherwise hide it
				if (finalChildPosY > scrollPosY - MIN_SHOW_ICONS_PIXELS_ABOVE && finalChildPosY < scrollPosY + MIN_SHOW_ICONS_PIXELS_BELOW)
				{
					// only populate icons that are hidden
					if (childTransf.childCount == 0)
					{
                        // create the actual activity using the activity data
                        BasicsSpanishActivity.Create(kvp.Value, (obj) => {
                            // The callback may arrive after the cell was destroyed by a page
                            // switch; the parent reference is then no longer valid.
                            if (childTransf == null)
                            {
                                Destroy(obj.gameObject);
                                return;
                            }
                            obj.transform.SetParent(childTransf.transform, false);
                            obj.GetComponent<RectTransform>().pivot = Vector2.zero;
                            obj.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                            // Copies the grid cell size onto the activity so it fills its cell
                            // exactly despite the bottom-left pivot set above.
                            var cellSize = m_activityContainer.GetComponent<GridLayoutGroup>().cellSize;
                            obj.GetComponent<RectTransform>().sizeDelta = new Vector2(cellSize.x, cellSize.y);
                        });
                    }
				}
				else
				{
					// if the activity isn't within the threshold then start destroying immediate children
					foreach (Transform child in childTransf)
					{
						Destroy(child.gameObject);
					}
				}

                // keep track of current index of the activity container children
                index++;
			}

            // save the new old scroll position
			m_oldScrollPosY = scrollPosY;
		}
	}

    /// <summary>
    /// Basic callback for when the scroll view has changed.
    /// </summary>
	public void OnScrollRectValueChange(Vector2 newValue)
	{
		UpdateIconRendering();
	}

	/// <summary>
	/// After one frame, update icon rendering. this fixes the swap icon issue when switching pages
	/// </summary>
	public IEnumerator UpdateIconRenderingCoroutine(bool forceUpdate = false)
	{
		// Waits for the end of the frame so the cells destroyed in PopulateActivityScrollView are
		// gone and layout has placed the new cells before positions are read.
		yield return new WaitForEndOfFrame();
		UpdateIconRendering(forceUpdate);
	}

	/// <summary>
	/// Update icon rendering. Used to force update the current rendered icons when switching pages
	/// </summary>
	public void UpdateIconRendering(bool forceUpdate = false)
	{
		float scrollPosY = m_scrollViewContent.anchoredPosition.y;
		RenderIcons(scrollPosY, m_currentActivities, forceUpdate);
	}

	/// <summary>
	/// Sets button interactable and also manages the font color
	/// </summary>
	private void SetButtonInteractable(Button p_button, bool p_selected)
	{
		// The selected button is made non-interactable so the current section cannot be clicked
		// again.
		p_button.interactable = !p_selected;

		// set font color based off currently selected button
		if (p_selected)
		{
			p_button.GetComponentInChildren<TextMeshProUGUI>().color = m_selectedFontColor;
		}
		else
		{
			p_button.GetComponentInChildren<TextMeshProUGUI>().color = m_notSelectedFontColor;
		}
	}

	/// <summary>
	/// Sets navigation button based off the NavigationSections enum
	/// </summary>
	private void SetCurrentButtonPressed(NavigationSections p_section)
	{
		// loop through dictionary of navigation buttons for enum comparison
		foreach (KeyValuePair<NavigationSections, BasicsSpanishButton> kvp in m_buttons)
		{
			// if we clicked the enum that matches the dictionary then don't make the button interactible and set font color to selected 
			if (p_section == kvp.Key)
			{
				SetButtonInteractable(kvp.Value, true);
			}
			// if we didn't click this button then set it to interactible and set font color to not selected
			else
			{
				SetButtonInteractable(kvp.Value, false);
			}
		}
	}

	/// <summary>
	/// Set button onClick commands to set the current section based off NavigationSections enum
	/// </summary>
	private void SetUpButtons()
	{
		// set button click events
		m_librosButton.m_onClick = () => SetCurrentSection(NavigationSections.LIBROS);
		m_actividadesArtisticasButton.m_onClick = () => SetCurrentSection(NavigationSections.ACTIVIDADES_ARTISTICAS);
		m_rompeCabezasButton.m_onClick = () => SetCurrentSection(NavigationSections.ROMPE_CABEZAS);

		// set rollover sounds
		m_librosButton.m_roSound = LIBROS_RO;
		m_actividadesArtisticasButton.m_roSound = ACTIVIDADES_ARTISTICAS_RO;
		m_rompeCabezasButton.m_roSound = ROMPE_CABEZAS_RO;

		// add them to the dictionary for later comparison
		m_buttons.Add(NavigationSections.LIBROS, m_librosButton);
		m_buttons.Add(NavigationSections.ACTIVIDADES_ARTISTICAS, m_actividadesArtisticasButton);
		m_buttons.Add(NavigationSections.ROMPE_CABEZAS, m_rompeCabezasButton);

		// update the colors based on the default clicked state (Libros)
		SetCurrentButtonPressed(m_currentSection);
	}

	private void OnDestroy()
	{
		// Only removes onClick listeners; the m_onClick delegates set in SetUpButtons are left on
		// the buttons.
		m_librosButton.onClick.RemoveAllListeners();
		m_actividadesArtisticasButton.onClick.RemoveAllListeners();
		m_rompeCabezasButton.onClick.RemoveAllListeners();
	}

	public enum NavigationSections
	{
		LIBROS,
		ACTIVIDADES_ARTISTICAS,
		ROMPE_CABEZAS
	}
}

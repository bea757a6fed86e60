/*
 * Builds a movie theater navigation page. On wake it requests a navigation build from a web
 * service, then downloads the JSON for each category page (only the current one on low-memory
 * devices), fetches each activity's icon, and fills a scrolling list with cloned thumbnail
 * buttons. Category toggles switch pages through LoadPage, which rebuilds from cached page data,
 * or on low-memory devices clears everything and downloads only the chosen page. Tapping a
 * thumbnail or the play-all button sends a navigation request with activity ids and types, and
 * holding a thumbnail preloads and plays its rollover sound. Each frame, Update fades the scroll
 * handle and slides the category header according to scroll movement.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;
using UnityEngine.UI;
using CYDAVIK.UI.V1;
using CYDAVIK.Pages.V1;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.WebServices.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Core.Synapse.V1;
using Newtonsoft.Json;

namespace CYDAVIK.MovieTheater.V1
{
    public class MovieTheaterPage : BasePageWithParameters
    {
        #region Constants
        /// <summary>
        /// Paths are relative to this page's transform and resolved with transform.Find in Awake,
        /// so renaming or moving these objects in the prefab makes Awake fail with a null
        /// reference.
        /// </summary>
        private const string CATEGORY_BUTTONS = "Content/MovieTheater/ScreenTarget/NavigationUI/TheaterScroll/Header/ButtonWithParameters";
        /// <summary>
        /// These four names are matched against child object names in SetupPointerEventHandler, and
        /// against PageFile.pageName when a category is tapped.
        /// </summary>
        private const string LETTER_SONGS = "Theater A-Z Songs";
        private const string CLASSIC_SONGS = "Theater Classic Songs";
        private const string ORIGINAL_SONGS = "Theater Original Songs";
        private const string MORE_VIDEOS = "Theater More Videos";
        /// <summary>
        /// Only the hidden template keeps this name; clones are renamed to their activity name, so
        /// their handlers come from the parent check in SetupPointerEventHandler instead.
        /// </summary>
        private const string VIDEO_THUMBNAIL = "VideoThumbnail";
        private const string PLAY_BUTTON = "PlayButton";
        private const string PLAY_ALL_VIDEOS_BUTTON = "Content/MovieTheater/ScreenTarget/NavigationUI/TheaterScroll/Mask/Content/ButtonWithParameters/PlayButton";
        private const string ACTIVITY_BUTTON_PARENT = "Content/MovieTheater/ScreenTarget/NavigationUI/TheaterScroll/Mask/Content";
        private const string ACTIVITY_PARENT = "Content/MovieTheater/ScreenTarget/NavigationUI/TheaterScroll/Mask/Content/ButtonWithParameters";
        private const string ACTIVITY_BUTTON = "Content/MovieTheater/ScreenTarget/NavigationUI/TheaterScroll/Mask/Content/ButtonWithParameters/VideoThumbnail";
        private const string SCROLL_HANDLE = "Content/MovieTheater/ScreenTarget/NavigationUI/TheaterScroll/Scrollbar/Sliding Area/Handle";
        #endregion

        #region Static Variables
        /// <summary>
        /// Static, so the chosen category survives across page instances. -1 means none chosen yet;
        /// in that state the first page file enumerated becomes current and the LETTER_SONGS toggle
        /// starts switched on.
        /// </summary>
        private static int m_currentPage = -1;
        /// <summary>
        /// Read and replaced only by GetColorKey; it holds a reference to the caller's list, not a
        /// copy.
        /// </summary>
        private static List<string> m_colorKeys;
        #endregion

        #region Member Variables
        private MovieTheaterAnalytics m_analytics;

        private MovieTheaterPayload m_payload;
        /// <summary>
        /// Keyed by the page payload id. Its enumeration order gives the page position used to
        /// index m_pageHasAnimated.
        /// </summary>
        private Dictionary<string, MovieTheaterPagePayload> m_pageMap = new Dictionary<string, MovieTheaterPagePayload>();
        private MovieTheaterPagePayload m_pagePayload;
        /// <summary>
        /// Icon id to texture. A null value marks a failed download so that SetImage stops waiting
        /// and shows a transparent image.
        /// </summary>
        private Dictionary<string, Texture2D> m_buttonIconsMap = new Dictionary<string, Texture2D>();
        private GameObject m_categorySelected;
        private Image m_scrollImage;

        private GameObject m_playAllVideosButton;
        private GameObject m_activityButton;
        private RectTransform m_categoryParent;
        private Transform m_activityParent;
        private Toggle m_buttonClicked;
        /// <summary>
        /// World position of the activity list in the previous frame, compared each frame to detect
        /// scrolling.
        /// </summary>
        private Vector3 m_previousScrollPosition;

        /// <summary>
        /// Last non-negligible vertical scroll delta. Its sign picks which way the header slides,
        /// and it keeps that value after scrolling stops, so the slide continues.
        /// </summary>
        private float m_dir;
        /// <summary>
        /// Kept so a new play-all grow animation can stop the previous one before starting.
        /// </summary>
        private Coroutine m_growPlayAll;
        /// <summary>
        /// One flag per parsed page, indexed by page position in LoadPage_AfterImageLoaded.
        /// </summary>
        private bool[] m_pageHasAnimated;
        /// <summary>
        /// Placeholder used for icons whose download failed.
        /// </summary>
        private Texture2D m_textureBlank;
        private bool m_isLowMemDevice;
        /// <summary>
        /// While false, the scroll delta is treated as zero, so the list being reset during a page
        /// load is not taken as a user scroll.
        /// </summary>
        private bool m_pageLoadFinish;
        /// <summary>
        /// True while a rollover sound is being preloaded; further holds are ignored until
        /// PlaySound clears it.
        /// </summary>
        private bool m_LoadAndPlayAudio;
        /// <summary>
        /// Id of the last rollover sound played; on low-memory devices it is stopped and released
        /// before the next one loads.
        /// </summary>
        private string m_LastAudioID = string.Empty;
        /// <summary>
        /// These two lists are index-aligned, one entry per displayed activity, and are sent
        /// together by PlayAll.
        /// </summary>
        private List<string> m_currentActivitiesCids = new List<string>();
        private List<string> m_currentActivitiesTypes= new List<string>();
        #endregion

        #region Members
        #region Awake
        protected override void Awake()
        {
            base.Awake();

            m_analytics = new MovieTheaterAnalytics();

            m_textureBlank = new Texture2D(10, 10);
            m_isLowMemDevice = IsLowMemDevice();
            m_LastAudioID = string.Empty;

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            // The native language string plus a fixed suffix, wrapped as a one-element JSON array
            // and passed as the ARGUMENTS parameter.
            string locale = MarketAndLanguage.GetLanguageStringNative() + "-th-az-al";

            string[] arr = new string[1] { locale };
            string locals = JsonConvert.SerializeObject(arr);

            parameters.Add(ARGUMENTS, locals);
            // The response arrives in OnReceivePayload, which starts the page downloads.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<MovieTheaterPayload>>("get_navigation_build_by_key", parameters, OnReceivePayload, null, null, 2);
            
            m_activityButton = this.transform.Find(ACTIVITY_BUTTON).gameObject;
            // The template stays hidden except while clones are made in LoadPage_AfterImageLoaded,
            // so clones start active but the template never shows.
            m_activityButton.SetActive(false);
            m_activityParent = this.transform.Find(ACTIVITY_PARENT);
            // Baseline for the scroll-delta check in AnimateCategoryButtons.
            m_previousScrollPosition = m_activityParent.transform.position;
            
            m_playAllVideosButton = this.transform.Find(PLAY_ALL_VIDEOS_BUTTON).gameObject;

            m_categoryParent = this.transform.Find(CATEGORY_BUTTONS).GetComponent<RectTransform>();
            m_scrollImage = this.transform.Find(SCROLL_HANDLE).GetComponent<Image>();
        }

        private void OnReceivePayload(CYDAVIKWebServicesResponse<MovieTheaterPayload> payload)
        {
            m_payload = payload.m_payload;

            // On normal devices every page file is downloaded. The first one enumerated becomes
            // current if none was chosen, and GetNavigationPage shows a page when its id matches
            // m_currentPage.
            if (!m_isLowMemDevice)
            {
                foreach (KeyValuePair<string, PageFile> kvp in m_payload.pageFiles)
                {
                    if (m_currentPage == -1)
                    {
                        m_currentPage = kvp.Value.pageId;
                    }

                    StartCoroutine(GetNavigationPage(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + kvp.Value.url));
                }
            } else
            {
                // On low-memory devices only one page is fetched. For example, with m_currentPage
                // at -1 and a first page file id of 3, m_currentPage becomes 3. LoadPage then
                // skips the clearing branch because the ids already match, and downloads page 3
                // because the map is empty.
                if (m_currentPage == -1)
                {
                    foreach (KeyValuePair<string, PageFile> kvp in m_payload.pageFiles)
                    {
                        m_currentPage = kvp.Value.pageId;
                        break;
                    }
                }
                    LoadPage(m_currentPage.ToString());
            }
        }

        protected override void OnDestroy()
        {
            // Icon textures are created at runtime, so they are destroyed explicitly. This method
            // is also called directly when a low-memory device switches pages, to free the icons.
            foreach (var texture in m_buttonIconsMap.Values)
            {
                if (texture != null)
                {
                    Destroy(texture);
                }
            }
            m_buttonIconsMap.Clear();
            base.OnDestroy();
        }

        /// <summary>
        /// Downloads one page's JSON, caches it, requests icons not yet stored, and shows the page
        /// if it is the current one. On a download or parse error it hides the loading indicator on
        /// low-memory devices, because only those show it during loads.
        /// </summary>
        private IEnumerator GetNavigationPage(string uri)
        {
            using (WWW www = new WWW(uri))
            {
                yield return www;

                if (www.error != null)
                {
                    Debug.LogError(www.error);
                    if (m_isLowMemDevice == true)
                    {
                        LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
                    }
                }
                else
                {
                    try
                    {
                        MovieTheaterPagePayload payload = JsonConvert.DeserializeObject<MovieTheaterPagePayload>(www.text);
                        if (payload != null)
                        {
                            // Dictionary.Add throws on a duplicate page id; the catch below logs
                            // it.
                            m_pageMap.Add(payload.id, payload);
                            // The flag array is reallocated to the new page count each time a page
                            // arrives, so every flag restarts as false.
                            m_pageHasAnimated = new bool[m_pageMap.Count];


                            foreach (KeyValuePair<string, ActivityInfo> kvp in payload.activityInfo)
                            {
                                // Ids that already have a texture or a failure marker are not
                                // fetched again.
                                if (!m_buttonIconsMap.ContainsKey(kvp.Value.id))
                                {
                                    LoadWebAssetRequest<Texture2DReadable> request = new LoadWebAssetRequest<Texture2DReadable>();
                                    request.m_url = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.RealCdnRootUrl) + "/" + kvp.Value.icon;
                                    // The icon id travels with the request, so the callback reads
                                    // it back from the request parameters rather than from the
                                    // loop variable.
                                    request.AddCallbackParams("id", new object[] { kvp.Value.id });
                                    request.m_callback = delegate (bool isSuccess, Texture2DReadable assetLoaded, LoadWebAssetRequest<Texture2DReadable> assetLoadRequest)
                                    {
                                        string iconId = assetLoadRequest.GetParams("id")[0].ToString();
                                        if (isSuccess && assetLoaded != null && assetLoaded.texture != null)
                                        {
                                            OnReceivedTexture(assetLoaded, iconId);
                                        }
                                        else if (!m_buttonIconsMap.ContainsKey(iconId))
                                        {
                                            m_buttonIconsMap.Add(iconId, null);
                                        }
                                    };
                                    WebServicesWrapper.instance.GetAsset(request);
                                }
                            }

                            // Pages that are not current are only cached; they are shown later
                            // when their category is selected.
                            if (payload.id.ToInt() == m_currentPage)
                            {
                                LoadPage_AfterImageLoaded(payload.id);
                            }
                        }
                        else
                        {
                            Debug.LogError("Could not deserialize json int movie theater payload: " + www.text);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Exception happened while trying to set up movie theater pages: " +
                            "{Content: " + www.text + "}, " + e);
                        if (m_isLowMemDevice == true)
                        {
                            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
                        }
                    }
                }
            }
        }

        private void LoadPage(string id)
        {
            // Clearing the last sound id means a page change never releases a sound that played on
            // the previous page.
            m_LastAudioID = string.Empty;
            if (m_isLowMemDevice == false)
            {
                LoadPage_AfterImageLoaded(id);
            }
            else
            {
                LoadPage_UsingLowMemoryDevice(id);
            }
        }

        /// <summary>
        /// The page id must already be in m_pageMap, because the indexer below throws otherwise.
        /// The method clears the old clones, builds new ones, recolours the toggles and resets the
        /// scroll.
        /// </summary>
        private void LoadPage_AfterImageLoaded(string id)
        {
            if (m_activityButton != null)
            {
                if (m_pageMap.Count > 0) 
                {
                    m_currentPage = id.ToInt();
                    DestroyAllIcons();

                    m_pagePayload = m_pageMap[id];
                    m_analytics.LogCategory(m_pagePayload.name);

                    // The template is switched on so that the clones made in StartGrowIcon are
                    // instantiated active.
                    m_activityButton.SetActive(true);

                    m_currentActivitiesTypes.Clear();
                    m_currentActivitiesCids.Clear();

                    // pos is the page's index in m_pageMap enumeration order. For example, if
                    // pages "3", "5" and "7" were added in that order, id "5" gives pos 1.
                    int pos = 0;
                    foreach (KeyValuePair<string, MovieTheaterPagePayload> kvp in m_pageMap)
                    {
                        if (kvp.Value == m_pagePayload)
                        {
                            break;
                        }
                        pos++;
                    }

                    SetCategoryColor(id);
                    StartGrowIcon(pos);
                    m_activityButton.SetActive(false);
                    // Registers pointer handlers on everything under the content object; each
                    // child is routed through SetupPointerEventHandler.
                    this.AddHandlerToAndRegisterButtons(ACTIVITY_BUTTON_PARENT);

                    RectTransform parent = m_activityParent.GetComponent<RectTransform>();
                    // Scrolls the list back to the top for the new page.
                    parent.anchoredPosition = new Vector2(0, 0);
                    StartCoroutine(WaitOneFrameRestartInertia(pos));

                    // Marked only after StartGrowIcon, so the first view animates and later visits
                    // show icons at full size.
                    m_pageHasAnimated[pos] = true;
                }
            }
        }

        private void StartGrowIcon(int currentPos)
        {
            // Clones follow activityIds order. Ids without an activityInfo entry are skipped and
            // are also left out of the play-all lists.
            foreach (var cid in m_pagePayload.activityIds)
            {
                ActivityInfo activity = null;

                if (m_pagePayload.activityInfo.ContainsKey(cid))
                {
                    activity = m_pagePayload.activityInfo[cid];
                }

                if (activity != null)
                {
                    GameObject activityClone = GameObject.Instantiate(m_activityButton);
                    activityClone.transform.SetParent(m_activityParent);
                    activityClone.name = activity.name;
                    activityClone.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = activity.iconText;

                    // SetImage waits until this icon's download has finished or failed.
                    StartCoroutine(SetImage(activityClone, activity.id));
                    m_currentActivitiesCids.Add(activity.id);
                    m_currentActivitiesTypes.Add(activity.type);


                    if (!this.m_pageHasAnimated[currentPos])
                    {
                        StartCoroutine(GrowButton(activityClone.transform));
                    }
                    else
                    {
                        activityClone.transform.localScale = Vector3.one;
                    }
                }
            }
            

            // On a first view the play-all button grows again. Otherwise any running grow is
            // stopped and the button snaps to full size; if no grow was ever started, its scale is
            // left as it is.
            if (!this.m_pageHasAnimated[currentPos])
            {
                if (m_growPlayAll != null)
                {
                    StopCoroutine(m_growPlayAll);
                }
                m_growPlayAll = StartCoroutine(GrowButton(this.m_playAllVideosButton.transform));
            }
            else
            {
                if (m_growPlayAll != null)
                {
                    StopCoroutine(m_growPlayAll);
                    this.m_playAllVideosButton.transform.localScale = Vector3.one;
                }
            }
        }

        private void LoadPage_UsingLowMemoryDevice(string id)
        {
            // Runs only when the category actually changes. It shows the loader, hides play-all at
            // zero scale, destroys the clones and icon textures, empties the page cache and
            // broadcasts a memory-release message.
            if (m_currentPage != id.ToInt())
            {
                m_currentPage = id.ToInt();
                LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
                this.m_playAllVideosButton.transform.localScale = Vector3.zero;

                DestroyAllIcons();
                OnDestroy();
                m_pageMap.Clear();

                ReleaseMemorySC releaseMemAction = new ReleaseMemorySC(true, true, true);            //Send message to release memory nicely
                Transmitter.instance.Send(releaseMemAction);
            }

            // Downloads only the page file whose pageId matches. Because m_currentPage was already
            // updated, GetNavigationPage shows that page on arrival.
            if (m_pageMap.Count <= 0)
            {
                foreach (KeyValuePair<string, PageFile> kvp in this.m_payload.pageFiles)
                {
                    if (id.ToInt() == kvp.Value.pageId)
                    {
                        StartCoroutine(GetNavigationPage(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + kvp.Value.url));
                        Debug.Log("kvp found for = " + kvp.Value.pageId);
                    }
                }
            }
        }

        private void DestroyAllIcons()
        {
            // Keeps the list parent, the template, the play-all button and their direct children,
            // and destroys everything else found beneath the parent, which removes the previous
            // page's clones.
            Transform[] allTransforms = m_activityParent.gameObject.GetComponentsInChildren<Transform>();
            for (int i = 0; i < allTransforms.Length; i++)
            {
                if (
                    (allTransforms[i] != m_activityParent) &&
                    (allTransforms[i].gameObject != m_activityButton) &&
                    (allTransforms[i].gameObject != m_playAllVideosButton) &&
                    (allTransforms[i].parent != m_playAllVideosButton.transform) &&
                    (allTransforms[i].parent != m_activityButton.transform))
                {
                    Destroy(allTransforms[i].gameObject);
                }
            }
        }

        private IEnumerator WaitOneFrameRestartInertia(int currentPos)
        {
            // Disabling inertia for one frame drops the velocity left over from the position
            // reset. After another frame, scroll tracking resumes and the low-memory loader is
            // hidden.
            ScrollRect scrollrect = m_activityParent.GetComponentInParent<ScrollRect>();
            if (scrollrect != null)
            {
                scrollrect.inertia = false;
                yield return null;
                scrollrect.inertia = true;
                yield return null;
            }

            m_pageLoadFinish = true;
            if (m_isLowMemDevice == true)
            {
                LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            }
        }

        private void Update()
        {
            AnimateCategoryButtons();
        }

        private void AnimateCategoryButtons()
        {
            if (m_activityParent != null)
            {
                if (m_activityParent.gameObject.activeInHierarchy)
                {
                    // Stays 0 until the page load finishes, so the handle only fades out during
                    // loads.
                    float currentPosition = 0;
                    if (m_pageLoadFinish)
                    {
                        currentPosition = m_activityParent.transform.position.y - m_previousScrollPosition.y;
                    }

                    // Movement above 0.001 units per frame counts as scrolling. The handle's alpha
                    // rises at 5 per second, capped at 1 (fully visible in 0.2 s from 0);
                    // otherwise it falls at 1 per second to 0.
                    if (Mathf.Abs(currentPosition) > 0.001f)
                    {
                        m_dir = currentPosition;
                        Color c = m_scrollImage.color;
                        c.a = c.a + 5 * Time.deltaTime;
                        if (c.a > 1f)
                        {
                            c.a = 1;
                        }

                        m_scrollImage.color = c;
                    }
                    else
                    {
                        Color c = m_scrollImage.color;
                        c.a = c.a - 1 * Time.deltaTime;
                        if (c.a < 0f)
                        {
                            c.a = 0;
                        }

                        m_scrollImage.color = c;
                    }

                    m_previousScrollPosition = m_activityParent.transform.position;

                    Vector2 current = m_categoryParent.anchoredPosition;
                    // A positive delta slides the header toward y = 100 and a negative one toward
                    // y = 0, each as a per-frame lerp. At 60 fps the factor is 0.05 going up, so
                    // from 0 the first frame moves the header to 5.
                    if (m_dir > 0)
                    {
                        Vector2 final = current;
                        final.y = 100f;
                        m_categoryParent.anchoredPosition = Vector2.Lerp(current, final, Time.deltaTime * 3f);
                    }
                    else if (m_dir < 0)
                    {
                        Vector2 final = current;
                        final.y = 0f;
                        m_categoryParent.anchoredPosition = Vector2.Lerp(current, final, Time.deltaTime * 5.0f);
                    }
                }

            }
        }

        /// <summary>
        /// Re-encodes the downloaded readable texture through a PNG round trip into a new texture
        /// marked non-readable, then destroys the original to free its CPU copy. On low-memory
        /// devices the image is first halved in each dimension, for example 512x256 to 256x128.
        /// </summary>
        private void OnReceivedTexture(Texture2DReadable textureReadable, string cid)
        {
            Texture2D t = textureReadable.texture;

            Texture2D nonreadableTexture = new Texture2D(2,2,TextureFormat.RGBA32,false);
            if (this.m_isLowMemDevice == true)
            {
                CYDAVIK.Core.V1.Doodle.TextureScale.Bilinear(t, t.width >> 1, t.height >> 1);
            }

            nonreadableTexture.LoadImage(t.EncodeToPNG(), true);
            Destroy(t);
            t = nonreadableTexture;

            // If the id is already stored, the new texture is not kept in the map.
            if (!m_buttonIconsMap.ContainsKey(cid))
            {
                m_buttonIconsMap.Add(cid.ToString(), t);
            }
        }

        private IEnumerator SetImage(GameObject activity, string cid)
        {
            if (activity != null)
            {
                // Polls once per frame until OnReceivedTexture or the failure callback adds the
                // id.
                while (!m_buttonIconsMap.ContainsKey(cid))
                {
                    yield return null;
                }

                Image[] images = activity.GetComponentsInChildren<Image>();

                for (int i = 0; i < images.Length; i++)
                {
                    // Every child Image gets the icon sprite. A failed icon uses the blank texture
                    // and is made fully transparent.
                    if (images[i].gameObject != activity)   // Image located at parent is to be ignored.
                    {
                        Texture2D t;
                        if (m_buttonIconsMap[cid] == null)
                        {
                            t = m_textureBlank;
                        }
                        else
                        {
                            t = m_buttonIconsMap[cid];
                        }

                        // The sprite covers the whole texture with its pivot at the bottom-left
                        // corner.
                        Sprite s = Sprite.Create(t, new Rect(Vector2.zero, new Vector2(t.width, t.height)), Vector2.zero);
                        images[i].sprite = s;

                        if (m_buttonIconsMap[cid] == null)
                        {
                            images[i].color = Color.clear;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scales a button from zero to full size over 1/rate seconds, about 0.56 to 1.33 s given
        /// the random rate.
        /// </summary>
        private IEnumerator GrowButton(Transform button)
        {
            float t = 0;
            Vector3 start = Vector3.zero;
            button.localScale = start;
            float rate = UnityEngine.Random.Range(.75f, 1.8f);

            Image image = null;
            if (button != null)
            {
                // The image tracked is the last child Image found that is not on the button
                // itself. If there is none, the loop below does not run.
                Image[] imgs = button.GetComponentsInChildren<Image>();
                for(int i = 0; i < imgs.Length; i++)
                {
                    if (imgs[i].transform != button)
                    {
                        image = imgs[i];
                    }
                }
            }

            while (t < 1f && button != null && image != null)
            {
                // Time only advances while the button is active and its image has a sprite, so
                // icons still downloading stay at zero scale.
                if (button.gameObject.activeInHierarchy && image.sprite != null)
                {
                    button.localScale = Vector3.Lerp(start, Vector3.one, t);
                    t += Time.deltaTime * rate;
                }

                yield return null;
            }

            if (button != null && button.gameObject.activeInHierarchy && image.sprite != null)
            {
                button.localScale = Vector3.one;
            }
        }
        #endregion

        #region Pointer API
        /// <summary>
        /// Using the key name of pointer event handler component, apply action to it.
        /// </summary>
        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            // Wires each registered child by its name; the tap and hold behaviour come from the
            // helpers below.
            Transform parent = child.transform.parent;
            switch (child.name)
            {
                case LETTER_SONGS:
                    // When no page has been chosen yet, this category starts selected.
                    if (m_currentPage == -1)
                    {
                        child.GetComponent<Toggle>().isOn = true;
                        m_categorySelected = child;
                    }
                    SetupCategoryPointerEventHandler(child, pointerEventHandler);
                    break;
                case CLASSIC_SONGS:
                    SetupCategoryPointerEventHandler(child, pointerEventHandler);
                    break;
                case ORIGINAL_SONGS:
                    SetupCategoryPointerEventHandler(child, pointerEventHandler);
                    break;
                case MORE_VIDEOS:
                    SetupCategoryPointerEventHandler(child, pointerEventHandler);
                    break;
                case VIDEO_THUMBNAIL:
                    if (child.gameObject != this.m_activityButton)
                    {
                        SetupActivityPointerEventHandler(child, pointerEventHandler);
                    }
                    break;
                case PLAY_BUTTON:
                    // Removing before adding keeps PlayAll subscribed only once, even though
                    // buttons are registered again on every page load.
                    pointerEventHandler.OnTapAction -= PlayAll;
                    pointerEventHandler.OnTapAction += PlayAll;
                    break;
            }


            // Direct children of the list other than the template and play-all, which are the
            // renamed clones, get activity handlers.
            if (parent == m_activityParent && child.gameObject != m_playAllVideosButton && child.gameObject != m_activityButton)
            {
                SetupActivityPointerEventHandler(child, pointerEventHandler);
            }
        }

        private void SetupCategoryPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            // Pauses scroll tracking until WaitOneFrameRestartInertia runs after the next page
            // load.
            m_pageLoadFinish = false;

            Toggle toggle = child.GetComponent<Toggle>();
            if (toggle)
            {
                toggle.onValueChanged.AddListener(CategoryToggleValueChangeCheck);
            }

            pointerEventHandler.OnTapAction += () =>
            {
                if (this.m_payload == null)
                {
                    return;
                }

                string id = string.Empty;
                // Maps the toggle's object name to a page id through pageName. If several match,
                // the last wins; if none match, nothing loads.
                foreach (KeyValuePair<string, PageFile> kvp in m_payload.pageFiles)
                {
                    if (child.name == kvp.Value.pageName.ToString())
                    {
                        id = kvp.Value.pageId.ToString();
                    }
                }

                if (id != string.Empty)
                {
                    m_categorySelected = child;
                    LoadPage(id);
                    SetCategoryColor(id);
                }
            };
        }

        /// <summary>
        /// Forces the selected category's toggle back on whenever any toggle changes, so a category
        /// cannot be deselected by tapping it again.
        /// </summary>
        public void CategoryToggleValueChangeCheck(bool isclick)
        {
            if (m_categorySelected)
            {
                Toggle toggle = m_categorySelected.GetComponent<Toggle>();
                if (toggle.isOn == false)
                {
                    toggle.isOn = true;
                }
            }
        }

        /// <summary>
        /// Sorts the caller's list in place and adopts it as the static key list when there is
        /// none, when it is shorter, or when it lacks the id. For example, keys ["7","3","5"] with
        /// id "5" sort to ["3","5","7"] and return 1. The result is -1 if the id is absent from
        /// both lists.
        /// </summary>
        private int GetColorKey(ref List<string> keys, string id)
        {
            int ret = 0;
            keys.Sort();
            if (m_colorKeys == null || (m_colorKeys != null && m_colorKeys.Count < keys.Count))
            {
                m_colorKeys = keys;
            }

            if (m_colorKeys.IndexOf(id) < 0)
            {
                m_colorKeys = keys;
            }

            ret = m_colorKeys.IndexOf(id);

            return ret;
        }

        private void SetCategoryColor(string id)
        {
            Toggle [] togs = m_categoryParent.GetComponentsInChildren<Toggle>();
            Toggle on = null;

            // Switches on only the toggle whose page id equals m_currentPage and switches the
            // others off. m_payload must already be set.
            foreach (KeyValuePair<string, PageFile> kvp in m_payload.pageFiles)
            {
                for (int i = 0; i < togs.Length; i++)
                {
                    if (kvp.Value.pageName == togs[i].name)
                    {
                        togs[i].isOn = kvp.Value.pageId == m_currentPage;
                        if (togs[i].isOn)
                        {
                            on = togs[i];
                        }
                    }
                }
            }


            // The play-all button's images all take the colour of the selected toggle's Image.
            if (on != null)
            {
                Image onImage = on.GetComponent<Image>();
                Image[] playAllImages = m_playAllVideosButton.GetComponentsInChildren<Image>();
                for (int i = 0; i < playAllImages.Length; i++)
                {
                    playAllImages[i].color = onImage.color;
                }
            }
        }

        private void SetupActivityPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            if (m_payload == null)
            {
                return;
            }

            ActivityInfo info = null;
            // The activity is found by matching the clone's name against activity names in the
            // page shown at registration time. If nothing matches, info stays null and both
            // handlers do nothing.
            foreach (KeyValuePair<string, ActivityInfo> kvp in m_pagePayload.activityInfo)
            {
                if (child.name == kvp.Value.name)
                {
                    info = kvp.Value;
                }
            }

            pointerEventHandler.OnHoldAction += () =>
            {
                if (info != null)
                {
                    LoadSound(info.name, info.sound);
                }
            };

            pointerEventHandler.OnTapAction += () =>
            {
                if (info != null)
                {
                    StartActivity(info);
                }
            };
        }

        private void LoadSound(string id, string partialUri)
        {
            // Only one preload can be in flight; holds during a pending load are dropped.
            if (m_LoadAndPlayAudio == false)
            {
                m_LoadAndPlayAudio = true;
                SoundConfigParamObject soundConfigParamObject = new SoundConfigParamObject();
                soundConfigParamObject.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.RealCdnRootUrl) + partialUri;
                soundConfigParamObject.m_uniqueId = id;
                soundConfigParamObject.m_isPlayOnAwake = false;
                soundConfigParamObject.m_groupType = AudioGroupType.ROLLOVER_AUDIO;

                if (m_isLowMemDevice && this.m_LastAudioID != string.Empty)
                {
                    UnityAudioPlayerController.instance.StopSound(m_LastAudioID);
                    UnityAudioPlayerController.instance.ReleaseById(m_LastAudioID);
                    m_LastAudioID = string.Empty;
                }

                // PlaySound runs when the preload completes, whether it succeeded or failed.
                UnityAudioPlayerController.instance.PreloadSound(soundConfigParamObject, PlaySound);
            }
        }

        private void PlaySound(bool success, string id)
        {
            if (success)
            {
                UnityAudioPlayerController.instance.PlaySoundById(id);
                m_LastAudioID = id;
            }

            // Cleared on failure too, so a failed load does not block later holds.
            m_LoadAndPlayAudio = false;
        }

        private void PlayAll()
        {
            m_analytics.LogPlayAll(this.m_pagePayload.name);
            // Sends every activity on the current page in display order; nothing is sent for an
            // empty page.
            if (this.m_currentActivitiesCids.Count > 0)
            {
                StartActivities(m_currentActivitiesCids, m_currentActivitiesTypes);
            }
        }

        private void StartActivities(List<string> cids, List<string> types)
        {
            Dictionary<string, string> parameterDict = new Dictionary<string, string>();

            // The ids and types go out as two index-aligned JSON arrays, together with the
            // category name and a fixed location label.
            parameterDict.Add("cids", JsonConvert.SerializeObject(cids));
            parameterDict.Add("types", JsonConvert.SerializeObject(types));
            parameterDict.Add("videoCategory", m_pagePayload.name);
            parameterDict.Add("videoLocation", "movie theater");

            Transmitter.instance.Send(new NavigationEventRequestedSC("TheaterVideo", parameterDict, false));
        }

        private void StartActivity(ActivityInfo info)
        {
            // A single tap sends one-element lists through the same path as play-all.
            List<string> cids = new List<string>() {info.id};
            List<string> types = new List<string>() {info.type};
            StartActivities(cids, types);                
        }
        #endregion

        #region Utils
        private bool IsLowMemDevice()
        {
            // A match of any listed substring in the device name selects the low-memory path for
            // loading, textures and sounds.
            string deviceName = CYDAVIK.Core.V1.Settings.QualityManager.GetRealDeviceName();

            //Low Memory Apple Devices
            if (deviceName.Contains("iPhone4")) { return true; }        //iPhone 4S (ipad2 Res)
            if (deviceName.Contains("iPad Mini WiFi")) { return true; }
            if (deviceName.Contains("iPad Mini Cellular")) { return true; }
            if (deviceName.Contains("iPad2")) { return true; }          //iPad2

            return false;
        }
        #endregion
        #endregion
    }
}

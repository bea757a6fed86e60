/*
 * Horizontal What's New carousel that shows one thumbnail per page. AddItem records each payload
 * item and starts a sprite download. As each sprite arrives, a thumbnail prefab is instantiated
 * and placed in payload order with the help of m_sortHelper, and a page-marker dot is added. Arrow
 * buttons and horizontal swipes change m_currentPage, and UpdatePagePosition tweens the scroll
 * container and recolours the dots. Pointer events separate a tap, which navigates to the current
 * item's link, from a hold, which after CLICK_THRESHOLD seconds is forwarded to
 * ParentHomepageButtonHandler.
 */
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Pages.V1;
using CYDAVIK.WebServices.V1;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.ParentHomePage
{
    internal class ParentHomepageCarrouselButton : MonoBehaviour, IAdditionalContentParametersHandler
    {
        /// <summary>
        /// Seconds the scroll container takes to slide to a new page.
        /// </summary>
        private const float CARROUSEL_TWEEN_TIME = 0.5f;
        /// <summary>
        /// Seconds the pointer must stay down before the press counts as a hold rather than a tap.
        /// </summary>
        private const float CLICK_THRESHOLD = 0.5f;
        private const string WHATS_NEW_DOT_PATH = "UIComponents/WhatsNew_Dot";
        private const string WHATS_NEW_THUMBNAIL_PATH = "UIComponents/WhatsNew_Thumbnail";
        /// <summary>
        /// Local-space width of one page: page n sits at x = -n * 236.44, so page 2 is at -472.88.
        /// </summary>
        private const float THUMBNAIL_WIDTH = 236.44f;
        /// <summary>
        /// These are static and therefore shared by every instance; each Awake reassigns the same
        /// parsed values.
        /// </summary>
        private static Color m_currentPageColor;
        private static Color m_anotherPagesColor;
        private GameObject m_scrollContainer;
        private GameObject m_pageMarkersContainer;
        private ScrollRect m_scrollrect;
        private Button m_leftButton;
        private Button m_rightButton;
        /// <summary>
        /// Keyed by the request object, so the sprite callback can find which payload item a
        /// finished download belongs to.
        /// </summary>
        private Dictionary<LoadWebAssetRequest<Sprite>, ParentHomePagePayload.NewInfo> m_pendingDownloadList;
        /// <summary>
        /// Its Count is the number of pages that the arrow clamping and marker indexing treat as
        /// available.
        /// </summary>
        private Dictionary<LoadWebAssetRequest<Sprite>, Sprite> m_loadedSprites;
        private List<ParentHomePagePayload.NewInfo> m_infoList = new List<ParentHomePagePayload.NewInfo>();
        /// <summary>
        /// Holds the payload indices of the placed thumbnails in ascending order, kept in step with
        /// their sibling order, so entry i is the payload index shown on page i.
        /// </summary>
        private List<int> m_sortHelper = new List<int>();
        private List<Image> m_pageMarkers = new List<Image>();
        private PointerEventHandler m_pointerEventHandler;
        /// <summary>
        /// Set once a hold fires during the current press; it blocks the tap navigation in
        /// OnButtonClicked and OnPointerUp.
        /// </summary>
        private bool m_isHolding;
        private string m_soundUniqueId;
        private string m_linkClickAnalyticsString;
        private int m_currentPage;
        private bool m_isDragging;
        private Vector2 m_initialPosition;
        /// <summary>
        /// Allowed at each pointer down and cleared once a drag moves more than 50 units
        /// horizontally, so a swipe does not trigger the hold sound.
        /// </summary>
        private bool m_canPlayRollOverSound;
        /// <summary>
        /// Once the hold sound has played, a following swipe no longer changes the page.
        /// </summary>
        private bool m_havePlayedRollOverSound;
        private ParentHomepageButtonHandler m_parentHomepageButtonHandler;

        /// <summary>
        /// Wires the arrow buttons, appends five entries to the scroll rect's existing
        /// EventTrigger, and hooks the root Button's click. All of this runs before any item is
        /// added.
        /// </summary>
        private void Awake()
        {
            m_currentPageColor = HexToColor("C00041");
            m_anotherPagesColor = HexToColor("CCC37A");

            m_scrollContainer = transform.Find("ImagePanel/Mask/ScrollablePanel").gameObject;

            m_pendingDownloadList = new Dictionary<LoadWebAssetRequest<Sprite>, ParentHomePagePayload.NewInfo>();
            m_loadedSprites = new Dictionary<LoadWebAssetRequest<Sprite>, Sprite>();

            m_leftButton = transform.Find("LabelBG/ArrowButtonL").GetComponent<Button>();
            if (m_leftButton != null)
            {
                m_leftButton.onClick.AddListener(OnLeftClicked);
            }

            m_rightButton = transform.Find("LabelBG/ArrowButtonR").GetComponent<Button>();
            if (m_rightButton != null)
            {
                m_rightButton.onClick.AddListener(OnRightClicked);
            }

            m_scrollrect = m_scrollContainer.GetComponent<ScrollRect>();

            m_pageMarkersContainer = transform.Find("LabelBG/Carousel").gameObject;

            // adding event trigger to each container
            EventTrigger eventTrigger = m_scrollrect.gameObject.GetComponent<EventTrigger>();

            EventTrigger.Entry entryBeginDrag = new EventTrigger.Entry();
            entryBeginDrag.eventID = EventTriggerType.BeginDrag;
            entryBeginDrag.callback.AddListener((data) => { OnCarousselStartDrag((PointerEventData)data); });
            eventTrigger.triggers.Add(entryBeginDrag);

            EventTrigger.Entry entryDrag = new EventTrigger.Entry();
            entryDrag.eventID = EventTriggerType.Drag;
            entryDrag.callback.AddListener((data) => { OnCarousselOnDrag((PointerEventData)data); });
            eventTrigger.triggers.Add(entryDrag);

            EventTrigger.Entry entryEndDrag = new EventTrigger.Entry();
            entryEndDrag.eventID = EventTriggerType.EndDrag;
            entryEndDrag.callback.AddListener((data) => { OnCarousselEndDrag((PointerEventData)data); });
            eventTrigger.triggers.Add(entryEndDrag);

            EventTrigger.Entry entryPointerDown = new EventTrigger.Entry();
            entryPointerDown.eventID = EventTriggerType.PointerDown;
            entryPointerDown.callback.AddListener((data) => { OnCarousselPointerDown((PointerEventData)data); });
            eventTrigger.triggers.Add(entryPointerDown);

            EventTrigger.Entry entryPointerUp = new EventTrigger.Entry();
            entryPointerUp.eventID = EventTriggerType.PointerUp;
            entryPointerUp.callback.AddListener((data) => { OnPointerUp((PointerEventData)data); });
            eventTrigger.triggers.Add(entryPointerUp);

            Button button = GetComponent<Button>();
            button.onClick.AddListener(OnButtonClicked);
        }

        /// <summary>
        /// Forwards the hold only while a rollover sound is still allowed and SetUpEventHandler has
        /// found a ParentHomepageButtonHandler.
        /// </summary>
        private void OnHold()
        {
            m_isHolding = true;

            if (m_canPlayRollOverSound)
            {
                if (m_parentHomepageButtonHandler != null)
                {
                    m_parentHomepageButtonHandler.OnHold(gameObject);
                    m_havePlayedRollOverSound = true;
                }
            }
        }

        /// <summary>
        /// The thumbnail URL is the "real_cdn_root_url" domain, then "/", then the item's
        /// html5_image. The request is registered in m_pendingDownloadList before it is issued, so
        /// the callback can look it up whenever it runs.
        /// </summary>
        public void AddItem(ParentHomePagePayload.NewInfo info)
        {
            m_infoList.Add(info);

            LoadWebAssetRequest<Sprite> assetLoadRequest = new LoadWebAssetRequest<Sprite>();
            assetLoadRequest.m_url = WebServicesWrapper.instance.GetDomainWithKey("real_cdn_root_url") + "/" + info.html5_image;
            assetLoadRequest.m_callback = OnSpriteLoaded;

            m_pendingDownloadList.Add(assetLoadRequest, info);
            WebServicesWrapper.instance.GetAsset(assetLoadRequest);
        }

        /// <summary>
        /// Existing down, up and hold actions are cleared before OnHold is attached, so the shared
        /// pointer handler only reports holds to this carousel, and with a single subscription.
        /// </summary>
        public void SetUpEventHandler()
        {
            m_parentHomepageButtonHandler = GetComponent<ParentHomepageButtonHandler>();
            m_pointerEventHandler = GetComponent<PointerEventHandler>();
            if (m_pointerEventHandler != null)
            {
                m_pointerEventHandler.OnPointerDownAction = null;
                m_pointerEventHandler.OnPointerUpAction = null;
                m_pointerEventHandler.OnHoldAction = null;

                m_pointerEventHandler.OnHoldAction += OnHold;
            }
        }

        /// <summary>
        /// On success the sprite is stored, which adds a page, and a thumbnail prefab is
        /// instantiated to show it. On failure only the URL is logged, and that item never gets a
        /// page.
        /// </summary>
        private void OnSpriteLoaded(bool isSuccess, Sprite assetLoaded, LoadWebAssetRequest<Sprite> assetLoadRequest)
        {
            if (isSuccess && assetLoaded != null)
            {
                m_loadedSprites.Add(assetLoadRequest, assetLoaded);

                BundleStorage.GetGameObjectCallback callback = delegate (bool success, GameObject goLoaded, AssetBundleRequest request)
                {
                    goLoaded.transform.SetParent(m_scrollContainer.transform, false);

                    if (goLoaded.transform.Find("Image") != null)
                    {
                        var image = goLoaded.transform.Find("Image").GetComponentInChildren<Image>();
                        image.sprite = assetLoaded;
                        image.preserveAspect = true;
                    }
                    else
                    {
                        Debug.LogError("Can't find Image component for CarrouselButton!");
                    }

                    // Worked example: if payload indices 2, 0 and 1 finish loading in that order,
                    // the list goes [2], then [0,2], then [0,1,2]. Each thumbnail takes the
                    // sibling index where its value was inserted.
                    int infoIndexLoaded = m_infoList.IndexOf(m_pendingDownloadList[assetLoadRequest]);
                    if (infoIndexLoaded > -1)
                    {
                        // sorting elements in the carroussel by their order in the payload
                        int index = 0;
                        for (; index < m_sortHelper.Count; index++)
                        {
                            if (infoIndexLoaded <= m_sortHelper[index])
                            {
                                break;
                            }
                        }

                        m_sortHelper.Insert(index, infoIndexLoaded);
                        goLoaded.transform.SetSiblingIndex(index);
                    }

                    // Adds one dot per thumbnail that has arrived.
                    PopulatePageMarkers();
                };
                BundleStorage.instance.GetInstantiatedGameObject(WHATS_NEW_THUMBNAIL_PATH, callback, null, this, false, false, AssetSourceType.RESOURCES_ALWAYS_IN_BUILD, false);
            }
            else
            {
                Debug.LogError("Could not fetch sprite from: " + assetLoadRequest.m_url);
            }
        }

        /// <summary>
        /// The dot arrives asynchronously and is first tinted as a non-current page.
        /// UpdatePagePosition then re-highlights the current page now that there is one more
        /// marker.
        /// </summary>
        private void PopulatePageMarkers()
        {
            BundleStorage.GetGameObjectCallback callback = delegate (bool isSuccess, GameObject assetLoaded, AssetBundleRequest request)
            {
                var image = assetLoaded.GetComponent<Image>();
                image.color = m_anotherPagesColor;

                assetLoaded.transform.SetParent(m_pageMarkersContainer.transform, false);

                m_pageMarkers.Add(image);
                UpdatePagePosition();
            };
            BundleStorage.instance.GetInstantiatedGameObject(WHATS_NEW_DOT_PATH, callback, null, this, false, false, AssetSourceType.RESOURCES_ALWAYS_IN_BUILD, false);
        }

        /// <summary>
        /// Clamps to the last loaded page and still refreshes when clamped, so a swipe past the end
        /// snaps back. With no sprites loaded the clamp yields -1, which GoToCurrentPageLink
        /// rejects.
        /// </summary>
        private void OnRightClicked()
        {
            int previousPage = m_currentPage;
            m_currentPage++;
            if (m_currentPage > m_loadedSprites.Count -1)
            {
                m_currentPage = m_loadedSprites.Count -1;

                UpdatePagePosition();
            }
            else if (previousPage != m_currentPage)
            {
                UpdatePagePosition();
            }
        }

        /// <summary>
        /// Mirror of OnRightClicked, clamped at page 0.
        /// </summary>
        private void OnLeftClicked()
        {
            int previousPage = m_currentPage;
            m_currentPage--;
            if (m_currentPage < 0)
            {
                m_currentPage = 0;

                UpdatePagePosition();
            }
            else if (previousPage != m_currentPage)
            {
                UpdatePagePosition();
            }
        }

        private void UpdatePagePosition()
        {
            // cleaning any previous color
            foreach (var marker in m_pageMarkers)
            {
                marker.color = m_anotherPagesColor;
            }

            // Markers are indexed from the end: with 3 sprites, page 0 lights marker 2 and page 2
            // lights marker 0. The check skips pages whose dot has not been instantiated yet,
            // because dots arrive asynchronously.
            if (m_loadedSprites.Count - m_currentPage - 1 < m_pageMarkers.Count)
            {
                m_pageMarkers[m_loadedSprites.Count - m_currentPage - 1].color = m_currentPageColor;

                // tweening the content
                m_scrollContainer.transform.DOLocalMoveX(-m_currentPage * THUMBNAIL_WIDTH, CARROUSEL_TWEEN_TIME);
            }
        }

        /// <summary>
        /// Logs the analytics click string from HandleParameters before navigating, unless this
        /// press became a hold.
        /// </summary>
        private void OnButtonClicked()
        {
            if (!m_isHolding)
            {
                AnalyticsReceiver.instance.LogClickEvent(m_linkClickAnalyticsString);

                GoToCurrentPageLink();
            }
        }

        /// <summary>
        /// Resets the per-press flags and starts the hold timer by name, so that OnPointerUp can
        /// cancel it by the same name.
        /// </summary>
        private void OnCarousselPointerDown(PointerEventData pointerEventData)
        {
            m_isHolding = false;
            m_canPlayRollOverSound = true;
            m_havePlayedRollOverSound = false;

            // this is necessary to play a singular roll over sound
            StartCoroutine("ButtonClickedCheckHold");
        }

        private void OnCarousselStartDrag (PointerEventData pointerEventData)
        {
            m_isDragging = true;
            m_initialPosition = pointerEventData.position;
        }

        /// <summary>
        /// The 50-unit threshold is measured in screen-space pointer positions from where the drag
        /// began.
        /// </summary>
        private void OnCarousselOnDrag (PointerEventData pointerEventData)
        {
            float xDistance = pointerEventData.position.x - m_initialPosition.x;
            if (Mathf.Abs(xDistance) > 50)
            {
                m_canPlayRollOverSound = false;
            }
            
        }

        /// <summary>
        /// A drag of more than 50 units to the right goes to the previous page, and to the left
        /// goes to the next one, unless the hold sound already played. For example, a drag from x
        /// 300 to 220 gives -80 and moves to the next page. Shorter drags snap back to the current
        /// page.
        /// </summary>
        private void OnCarousselEndDrag (PointerEventData pointer)
        {
            m_isDragging = false;
            float xDistance = pointer.position.x - m_initialPosition.x;

            if (Mathf.Abs(xDistance) > 50 && !m_havePlayedRollOverSound)
            {
                if (xDistance > 0)
                {
                    OnLeftClicked();
                }
                else
                {
                    OnRightClicked();
                }
            }
            else
            {
                UpdatePagePosition();
            }
        }

        /// <summary>
        /// Cancels a pending hold and navigates only for a plain tap, meaning no drag and no hold.
        /// </summary>
        private void OnPointerUp(PointerEventData pointerEventData)
        {
            StopCoroutine("ButtonClickedCheckHold");

            if (!m_isDragging && !m_isHolding)
            {
                GoToCurrentPageLink();
            }
        }

        private IEnumerator ButtonClickedCheckHold()
        {
            yield return new WaitForSeconds(CLICK_THRESHOLD);
            OnHold();
        }

        private void GoToCurrentPageLink()
        {
            // Page index maps through the placed thumbnails to the payload item shown on that
            // page.
            if (m_currentPage < 0 || m_currentPage >= m_sortHelper.Count)
            {
                return;
            }
            // Pages outside the placed thumbnails return above, including the -1 left by
            // OnRightClicked when nothing has loaded.
            Transmitter.instance.Send(new NavigationEventRequestedSC(m_infoList[m_sortHelper[m_currentPage]].link));
        }

        /// <summary>
        /// Strips "0x" and "#", reads red, green and blue from the first six hex digits, and reads
        /// alpha from digits seven and eight only when eight digits remain, otherwise using 255.
        /// For example, "#FF8000" gives (255,128,0,255).
        /// </summary>
        private Color HexToColor (string hex)
        {
            hex = hex.Replace ("0x", string.Empty);
            hex = hex.Replace ("#", string.Empty);

            byte alpha = 255;
            byte red = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
            byte green = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
            byte blue = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);

            if (hex.Length == 8)
            {
                alpha = byte.Parse(hex.Substring(6,2), System.Globalization.NumberStyles.HexNumber);
            }

            return new Color32(red, green, blue, alpha);
        }

        /// <summary>
        /// A non-empty "sound_hold" value is sent with this object's name as a
        /// DynamicPageLoadSoundSC, which ParentHomepage.HandleSC turns into a preloaded rollover
        /// sound. The "analytics_click" value is stored for OnButtonClicked.
        /// </summary>
        public virtual void HandleParameters(Dictionary<string, string> dynamic_parameters)
        {
            if (dynamic_parameters.ContainsKey("sound_hold"))
            {
                // getting unique id
                m_soundUniqueId = dynamic_parameters["sound_hold"];
                if (m_soundUniqueId != string.Empty)
                {
                    //registering dynamic sound file, will play later on when all assets are loaded
                    Transmitter.instance.Send(new DynamicPageLoadSoundSC(this.gameObject.name, m_soundUniqueId));
                }
            }

            if (dynamic_parameters.ContainsKey("analytics_click"))
            {
                m_linkClickAnalyticsString = dynamic_parameters["analytics_click"];
            }
        }
    }
}

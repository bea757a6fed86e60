/*
 * Shows an item's SKU variants as a strip of swatch cells opened from a wheel button. Setup finds
 * child objects once and stores the item and scroll controller. Only for items with more than one
 * SKU does it subscribe to events and load one pooled cell per SKU. Opening a selector closes
 * every other open one, both through a static event and through the scroll controller's
 * notification. Picking a swatch updates every cell, raises OnVariantSelected and scrolls the
 * chosen cell into view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.IOC.Interface;
using System;
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class ItemSwatchSelector : MonoBehaviour, CYDAVIK.Store.Interface.IItemVariantSelector
    {
        private const string DEFAULT_CONTAINER_TRANSFORM = "DefaultSwatch";
        private const string WHEEL_TRANSFORM = "DefaultSwatch/Color Wheel";
        private const string DEFAULT_HIGHLIGHT = "DefaultSwatch/Highlight";
        private const string SELECTED_CONTAINER_TRANSFORM = "SelectedSwatch";
        private const string SCROLLER_TRANSFORM = "SelectedSwatch/Swatchscroller";

        private const string SWATCH_PREFAB_PATH = "!PrefabsForBuildOnly/Shopping/SwatchCell";

        /// <summary>
        /// Below this count horizontal scrolling is off: 4 SKUs give a fixed strip, while 5 or more
        /// give a scrollable one.
        /// </summary>
        private const int SWATCHES_REQ_SCROLL = 5;

        private GameObject DefaultContainer;
        private GameObject SelectedContainer;
        private RectTransform SwatchContainer;
        private GameObject Highlight;
        private Button WheelButton;
        private ScrollRect SwatchScroller;

        public event Action<int> OnVariantSelected;
        public event Action<bool> OnShow;
        /// <summary>
        /// Static, so one event is shared by every selector instance, and each selector that ran
        /// SetDelegates hears every other selector's Show.
        /// </summary>
        private static event Action OnSelectorShow;

        private bool _isSetup;
        private bool _isOpen;

        private IItem _item;
        private IScrollController ScrollController;

        private void OnDestroy()
        {
            Clear();
            CleanUp();
        }

        public void Setup(IStoreImageService _imageService, IScrollController _scrollController, IItem item)
        {
            gameObject.name = $"{item.name}-VariantSelector";
            if(!_isSetup)
            {
                SetupReferences();
            }
            _item = item;
            ScrollController = _scrollController;
            // The selector starts collapsed with the wheel hidden. For a single-SKU item nothing
            // below runs, so the wheel stays hidden and no events are subscribed.
            SetEnabled(false);
            UpdateHighLight();

            int swatchCount = _item.skus.Count;
            if(swatchCount > 1)
            {
                SetDelegates();
                SwatchScroller.horizontal = swatchCount < SWATCHES_REQ_SCROLL ? false : true;
                SwatchScroller.gameObject.SetActive(true);
                LoadSwatches(_imageService, _item);
            }
        }

        private void SetupReferences()
        {
            DefaultContainer = transform.Find(DEFAULT_CONTAINER_TRANSFORM).gameObject;
            SelectedContainer = transform.Find(SELECTED_CONTAINER_TRANSFORM).gameObject;
            Highlight = transform.Find(DEFAULT_HIGHLIGHT).gameObject;
            WheelButton = transform.FindObjectGetComponent<Button>(WHEEL_TRANSFORM);
            SwatchScroller = transform.FindObjectGetComponent<ScrollRect>(SCROLLER_TRANSFORM);
            SwatchContainer = SwatchScroller.content;
            _isSetup = true;
        }

        private void SetDelegates()
        {
            OnSelectorShow += OnSelectorShown;
            if(ScrollController != null)
            {
                ScrollController.OnItemWithDisplayedSwatchSelectorUpdated += OnItemWithDisplayedSwatchSelectorUpdated;
            }
            WheelButton.onClick.AddListener(OnWheelButtonClicked);
        }

        private void UnsetDelegates()
        {
            OnSelectorShow -= OnSelectorShown;
            if(ScrollController != null)
            {
                ScrollController.OnItemWithDisplayedSwatchSelectorUpdated -= OnItemWithDisplayedSwatchSelectorUpdated;
            }
            WheelButton.onClick.RemoveListener(OnWheelButtonClicked);
        }

        /// <summary>
        /// The controller reports the SKU whose selector is now displayed. This selector hides
        /// unless that SKU belongs to its own item, compared by reference, and a null SKU hides
        /// every listening selector.
        /// </summary>
        private void OnItemWithDisplayedSwatchSelectorUpdated(IItemSku itemSku)
        {
            if(itemSku != null)
            {
                if(_item != itemSku.item)
                {
                    Hide();
                }
            }
            else
            {
                Hide();
            }
        }

        private void OnSelectorShown()
        {
            if(_isOpen)
            {
                Hide();
            }
        }

        public void Show()
        {
            DefaultContainer.SetActive(false);
            SelectedContainer.SetActive(true);
            AttemptCenterSwatch(_item.currentSku);
            // The shared event fires before _isOpen is set. A selector that was closed is
            // therefore not hidden by its own broadcast, while the other open selectors are.
            if(OnSelectorShow != null)
            {
                OnSelectorShow();
            }
            if(OnShow != null)
            {
                OnShow(true);
            }
            _isOpen = true;
        }

        public void Hide()
        {
            DefaultContainer.SetActive(true);
            SelectedContainer.SetActive(false);
            _isOpen = false;
            if(OnShow != null)
            {
                OnShow(false);
            }
        }

        public void SetEnabled(bool enabled)
        {
            WheelButton.gameObject.SetActive(enabled);
            if(!enabled)
            {
                SwatchScroller.gameObject.SetActive(false);
                DefaultContainer.SetActive(true);
                SelectedContainer.SetActive(false);
            }
        }

        /// <summary>
        /// Cells are reset first, while each still holds its image service. Delegates are removed
        /// before ScrollController is nulled because unsubscribing needs that reference. Removing
        /// handlers that were never added, as for single-SKU items, does nothing.
        /// </summary>
        public void Clear()
        {
            ResetSwatchContainers();
            UnsetDelegates();
            ScrollController = null;
            _item = null;
            _isOpen = false;
        }

        private void OnWheelButtonClicked()
        {
            Show();
            // Reporting the current SKU makes the controller notify every listening selector, and
            // the others hide in OnItemWithDisplayedSwatchSelectorUpdated.
            ScrollController.setItemWithDisplayedSwatchSelector(_item.skus[_item.currentSku]);
        }

        private void ResetSwatchContainers()
        {
            // Every child is reset and deactivated, including leftovers beyond the current SKU
            // count, so GetSwatchCell can reuse it.
            for(int i = 0; i < SwatchContainer.childCount; i++)
            {
                ItemSwatchCell cell = SwatchContainer.GetChild(i).GetComponent<ItemSwatchCell>();
                cell.gameObject.SetActive(false);
                cell.ResetSwatch();
            }
            SetEnabled(false);
        }

        private void LoadSwatches(IStoreImageService imageService, IItem item)
        {
            List<IItemSku> _skus = item.skus;
            for(int i = 0; i < _skus.Count; i++)
            {
                ItemSwatchCell cell = GetSwatchCell(i);
                // Cell i shows SKU i, so the child index, SKU index and variant index all
                // coincide.
                cell.LoadImage(imageService, _skus[i].swatchImage, i, OnSwatchSelected, null);
                if(i == item.currentSku)
                {
                    cell.SetSelected(true);
                }
            }
            SetEnabled(true);
        }

        public void SelectVariant(int swatchIndex)
        {
            OnSwatchSelected(swatchIndex);
        }

        private void OnSwatchSelected(int swatchIndex)
        {
            // Every child receives the index, so the chosen cell becomes selected and all the
            // others unselected.
            for (int i = 0; i < SwatchContainer.childCount; i++)
            {
                ItemSwatchCell cell = SwatchContainer.GetChild(i).GetComponent<ItemSwatchCell>();
                cell.OnSiblingSwatchSelected(swatchIndex);
            }
            if(OnVariantSelected != null)
            {
                OnVariantSelected(swatchIndex);
            }
            if(SwatchScroller.horizontal)
            {
                AttemptCenterSwatch(swatchIndex);
            }
        }

        public void AttemptCenterSwatch(int swatchIndex)
        {
            if(swatchIndex > SwatchContainer.childCount - 1) return;

            // Forces a layout pass so the world corners below reflect freshly activated or
            // reloaded cells.
            Canvas.ForceUpdateCanvases();


            Vector3[] scrollerCorners = new Vector3[4]; // order = [ BL, TL, TR, BR ]
            SwatchScroller.GetComponent<RectTransform>().GetWorldCorners(scrollerCorners);
            Rect scrollerRect = CornersToRect(scrollerCorners);

            Vector3[] contentCorners = new Vector3[4]; // order = [ BL, TL, TR, BR ]
            SwatchContainer.GetWorldCorners(contentCorners);
            Rect contentRect = CornersToRect(contentCorners);

            RectTransform swatchTransform = SwatchContainer.GetChild(swatchIndex).GetComponent<RectTransform>();
            Vector3[] swatchCorners = new Vector3[4]; // order = [ BL, TL, TR, BR ]
            swatchTransform.GetWorldCorners(swatchCorners);
            Rect swatchRect = CornersToRect(swatchCorners);

            // Containment uses strict comparisons, so a swatch that touches a scroller edge counts
            // as outside and is realigned to that same edge.
            bool swatchXminIsContained = swatchRect.xMin > scrollerRect.xMin;
            bool swatchXmaxIsContained = swatchRect.xMax < scrollerRect.xMax;
            bool swatchWithinScrollBounds = swatchXminIsContained && swatchXmaxIsContained;

            // The scrollable distance is content width minus scroller width. The result is the
            // distance between the content's left edge, shifted by x, and the scroller's left
            // edge, divided by that scrollable distance.
            Func<float, float> normalPosition = (float x) =>
            {
                float diff = contentRect.width - scrollerRect.width;
                float delta = Mathf.Abs((contentRect.xMin + x) - scrollerRect.xMin);
                float pos = delta / diff;
                return pos;
            };

            float _RX = 0.0f;
            // Example: scroller xMin 0 and width 100, content xMin -150 and width 400, swatch xMin
            // -20. The offset of 20 gives |−150+20−0|/300 ≈ 0.433, down from 0.5, which shifts the
            // content right by 20 so the left edges meet.
            if (!swatchXminIsContained)
            {
                _RX = normalPosition(Mathf.Abs(swatchRect.xMin - scrollerRect.xMin));
            }
            else if (!swatchXmaxIsContained)
            {
                // Past the right edge the offset is negative. With swatch xMax 120 against
                // scroller xMax 100, the result is |−150−20|/300 ≈ 0.567, which shifts the content
                // left by 20 so the right edges align.
                _RX = normalPosition(-Mathf.Abs(swatchRect.xMax - scrollerRect.xMax));
            }

            if (!swatchWithinScrollBounds)
            {
                SwatchScroller.horizontalNormalizedPosition = _RX;
            }
        }

        /// <summary>
        /// Builds the rect from the top-left corner, taking its width from top-left to top-right
        /// and its height from bottom-left to top-left; only the x extent is used here.
        /// </summary>
        private Rect CornersToRect(Vector3[] corners)
        {
            Rect rect = new Rect(corners[1].x, corners[1].y, 
                                    corners[2].x - corners[1].x, corners[1].y - corners[0].y);
            return rect;
        }

        /// <summary>
        /// Reuses the existing child at this index. Otherwise it instantiates the prefab from
        /// Resources, parents it without keeping its world position so it takes the container's
        /// layout, and adds the cell component at runtime.
        /// </summary>
        private ItemSwatchCell GetSwatchCell(int childIndex)
        {
            ItemSwatchCell cell = null;

            if(childIndex < SwatchContainer.childCount)
            {
                cell = SwatchContainer.GetChild(childIndex).GetComponent<ItemSwatchCell>();
            }
            else
            {
                GameObject swatchCell = Instantiate(Resources.Load(SWATCH_PREFAB_PATH)) as GameObject;
                swatchCell.transform.SetParent(SwatchContainer, false);
                cell = swatchCell.AddComponent<ItemSwatchCell>();
            }
            return cell;
        }

        public void UpdateHighLight()
        {
            Highlight.SetActive(_item.isSelected);
        }

        private void CleanUp()
        {
            DefaultContainer = null;
            SelectedContainer = null;
            SwatchContainer = null;
            Highlight = null;
            WheelButton = null;
            SwatchScroller = null;
            OnVariantSelected = null;
            OnShow = null;
            _item = null;
            ScrollController = null;
            OnSelectorShow = null;
        }
    }
}

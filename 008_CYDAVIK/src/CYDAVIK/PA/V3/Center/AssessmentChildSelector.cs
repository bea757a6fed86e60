/*
 * Builds and drives a dropdown selector for profile items. A static factory loads the prefab from
 * Resources and makes sure a disabled value item exists. Initialize cleans the item text, lays out
 * the items and sizes the scroll area. Open and Close animate the dropdown's vertical scale and
 * swap which of them the control button calls. A selection goes to the base combo box first and is
 * then raised through ItemChanged. The isInAction flag, shared by Open, Close and their tween
 * callbacks, makes both return early while a close animation is still running.
 */
using System;
using CYDAVIK.PA.V1.UI;
using CYDAVIK.Assessments.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Assessments.V1.Utils;

namespace CYDAVIK.PA.V3.Center
{
    public class AssessmentChildSelector :
        ComboBox<ProfileComboboxItemData, ProfileComboBoxItem>, IChildSelector
    {
        public static readonly string PREFAB_PATH = "ProfileComboBoxNew";

        [SerializeField]
        private Button m_deselectPanel;

        [SerializeField]
        private FlowLayoutGroup _flowLayoutGroup;

        [SerializeField]
        private RectTransform _scrollContainer;

        [SerializeField]
        private RectTransform _maximumContentSize;

        [SerializeField]
        private Transform _dropdown;     
        
        [SerializeField]
        private ScrollRect _scrollRect;
        
        [SerializeField]
        private GameObject _nitchCorner;

        [SerializeField]
        private float _scrollBarPadding;

        /// <summary>
        /// Set only by Close and cleared by the completion callbacks of both tweens; while true,
        /// Open and Close return without doing anything.
        /// </summary>
        private bool isInAction = false;

        public event Action<ProfileComboboxItemData> ItemChanged;

        /// <summary>
        /// Same as Create(), then parents the instance with worldPositionStays false so it keeps
        /// its local layout values; returns null when the prefab or component is missing.
        /// </summary>
        public static AssessmentChildSelector Create(Transform parent)
        {
            AssessmentChildSelector instance = Create();

            if (instance == null)
            {
                return null;
            }

            instance.transform.SetParent(parent, false);

            return instance;
        }
        public static AssessmentChildSelector Create()
        {
            GameObject prefab = Resources.Load(PREFAB_PATH) as GameObject;

            if (prefab == null)
            {
                Debug.LogError("Can't load prefab from path " + PREFAB_PATH);
                return null;
            }

            GameObject go = Instantiate(prefab);

            AssessmentChildSelector child = go.GetComponent<AssessmentChildSelector>();

            if (child == null)
            {
                Debug.LogError("Prefab loaded from " + PREFAB_PATH + " doesn't contain ComboBox component");
                return null;
            }

            // A prefab without a value item gets one built from the item prefab inside the value
            // container, disabled just as Start does for an existing one.
            if (child.m_valueItem == null)
            {
                child.m_valueItem = Instantiate(child.m_itemPrefab);
                child.m_valueItem.transform.SetParent(child.m_valueItemContainer, false);
                child.m_valueItem.isEnabled = false;
            }

            return child;
        }


        protected override void Start()
        {
            if (m_valueItem != null)
            {
                m_valueItem.isEnabled = false;
            }

            // The button starts wired to Open; Open and Close later swap this listener so that
            // each click toggles the dropdown.
            m_ControlBtn.onClick.AddListener(Open);

            if (m_deselectPanel != null)
            {
                m_deselectPanel.onClick.AddListener(Close);
                m_deselectPanel.gameObject.SetActive(false);
            }
        }

        public override void Initialize(ProfileComboboxItemData[] itemsList)
        {
            // Item text is run through the markup parser in place before the base class builds its
            // items, so the caller's array holds the parsed text afterwards.
            for (int i = 0; i < itemsList.Length; i++)
            {
                itemsList[i].text = 
                    CYDAVIK.Assessments.V1.Utils.Extensions.ParseMarkup(itemsList[i].text, 
                        new HtmlTextParser.HtmlTextParserOverride[0]);                
            }

            base.Initialize(itemsList);

            // The layout must be updated before SetScrollContainerSize, which reads the flow
            // layout's Segments, minWidth and minHeight.
            _flowLayoutGroup.RectSizeLimiter = _maximumContentSize;
            _flowLayoutGroup.ManualUpdate();
            SetScrollContainerSize();
            // Close starts a scale-to-zero tween and leaves isInAction true until that tween
            // completes; the next line hides the dropdown at once rather than waiting for the
            // callback.
            Close();
            _dropdown.gameObject.SetActive(false);
        }

        public override void Open()
        {
            if (isInAction)
            {
                return;
            }

            m_ControlBtn.onClick.RemoveListener(Open);
            m_ControlBtn.onClick.AddListener(Close);

            _dropdown.gameObject.SetActive(true);
            // The Y scale is reset to zero so the tween always grows the dropdown from collapsed
            // to full height over m_openTime.
            _dropdown.localScale = new Vector3(1f, 0f, 1f);

            Tweener tween = _dropdown.DOScaleY(1f, m_openTime);
            tween.OnComplete(() =>
                {
                    isInAction = false;
                    // The deselect panel, which calls Close when clicked, is shown only once the
                    // open tween completes.
                    if (m_deselectPanel != null)
                    {
                        m_deselectPanel.gameObject.SetActive(true);
                    }
                });

            // Rotating the button graphic by -180 here and by +180 in Close flips the arrow and
            // returns it to its starting angle after each open and close pair.
            m_ControlBtn.targetGraphic.rectTransform.Rotate(0, 0, -180);

            isCloseNeeded = true;

        }

        public override void Close()
        {
            if (isInAction)
            {
                return;
            }
            isInAction = true;
            m_ControlBtn.onClick.RemoveListener(Close);
            m_ControlBtn.onClick.AddListener(Open);

            if (m_deselectPanel != null)
            {
                m_deselectPanel.gameObject.SetActive(false);
            }



            Tweener tween = _dropdown.DOScaleY(0f, m_openTime);
            tween.OnComplete(() =>
                {
                    // The dropdown is deactivated only after its scale reaches zero, so the
                    // collapse stays visible.
                    _dropdown.gameObject.SetActive(false);
                    isInAction = false;
                });

            m_ControlBtn.targetGraphic.rectTransform.Rotate(0, 0, 180);

        }

        protected override void OnItemSelected(ComboBoxItem<ProfileComboboxItemData> item)
        {
            base.OnItemSelected(item);
            
            if (ItemChanged != null) 
            {
                ItemChanged.Invoke(item.itemData);
            }
        }
        
        /// <summary>
        /// Sizes the scroll container from the item prefab's LayoutElement min size and the max
        /// content rect. degreeOfFit is the number of whole items that fit across: an item width of
        /// 100 in a 350 wide limit gives 3. When Segments fits, the layout's own minWidth is used
        /// and horizontal scrolling is turned off.
        /// </summary>
        private void SetScrollContainerSize()
        {
            LayoutElement itemLayoutElement = m_itemPrefab.GetComponent<LayoutElement>();
            Vector2 getSizeWithOffset = new Vector2(itemLayoutElement.minWidth, itemLayoutElement.minHeight);
            Vector2 getmaximumContentSize = new Vector2(_maximumContentSize.rect.size.x, _maximumContentSize.rect.size.y);
            int degreeOfFit = Mathf.FloorToInt(getmaximumContentSize.x / getSizeWithOffset.x);

            float width = 0;

            if (_flowLayoutGroup.Segments <= degreeOfFit)
            {
                width = _flowLayoutGroup.minWidth;
                _scrollRect.horizontal = false;
            }
            else
            {
                // Otherwise the width shows a partial item: 3.5 items (350) if that fits the
                // limit, or else 2.5 items; with a 320 limit that gives 250.
                if (getSizeWithOffset.x * (degreeOfFit + 0.5f) <= getmaximumContentSize.x)
                {
                    width = getSizeWithOffset.x * (degreeOfFit + 0.5f);
                }
                else
                {
                    width = getSizeWithOffset.x * (degreeOfFit - 0.5f);
                }
                
                RectTransform scrollContainer = _scrollRect.GetComponent<RectTransform>();
                // y is the unused height below the content. The scroll rect's bottom edge moves
                // down by y minus the padding: a max height of 400, content height of 300 and
                // padding of 20 give an offsetMin.y of -80.
                float y = getmaximumContentSize.y - _flowLayoutGroup.minHeight;
                scrollContainer.offsetMin = new Vector2(scrollContainer.offsetMin.x, _scrollBarPadding - y);
            }
            
            if (_flowLayoutGroup.Segments <= 1)
            {
                _nitchCorner.SetActive(false);
            }

            // Both branches end here, sizing the container with the chosen width and the flow
            // layout's minHeight.
            _scrollContainer
                .SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
                
            _scrollContainer
                .SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _flowLayoutGroup.minHeight);
        }
    }
}

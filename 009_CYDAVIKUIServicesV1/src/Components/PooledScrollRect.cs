/*
 * Scrolls a long list with only enough item instances to cover the viewport, reusing them as they
 * leave view. The content rect is sized for all NumItems items, and each item is placed at a
 * position computed from its model index. That index is read back later from the item's offsets
 * rather than stored. Scrolling moves items that fell off one end to the other end and refills
 * them through the item mutator, and resizing the viewport adds or removes instances. Awake hooks
 * the viewport's size notifications, Start checks that exactly one axis scrolls and builds the
 * items, and a model provider set later rebuilds them.
 */
using System;
using CYDAVIK.UIServices.V1.Interfaces.Components.PooledScrollRect;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.UIServices.V1.Components
{
    [RequireComponent(typeof(ScrollRect))]
    public class PooledScrollRect : MonoBehaviour, IPooledScrollRect
    {
        [Serializable]
        public enum ScrollMode
        {
            Horizontal,
            Vertical
        }

        [SerializeField] private float _itemSpacing = 0;
        [SerializeField] private RectTransform _itemPrefab;
        
        private IPooledScrollRectItemMutator _itemMutator;
        private IPooledScrollRectDataModelProvider _modelProvider;
        private ScrollRect _scrollRect;
        /// <summary>
        /// Normalized position from the previous scroll callback; only the sign of the change is
        /// used.
        /// </summary>
        private Vector2 _lastScrollPosition;
        private Rect _lastViewportRect;
        /// <summary>
        /// Set in Start; until then, assigning a model provider does not build items.
        /// </summary>
        private bool _started = false;
        
        public RectTransform ItemPrefab
        {
            get => _itemPrefab;
            set => _itemPrefab = value;
        }

        public float ItemSpacing
        {
            get => _itemSpacing;
            set => _itemSpacing = value;
        }

        /// <summary>
        /// Reads through the model provider, so one must be set.
        /// </summary>
        public int NumItems => _modelProvider.NumItems;

        public IPooledScrollRectItemMutator ItemMutator
        {
            get => _itemMutator;
            set => _itemMutator = value;
        }

        public IPooledScrollRectDataModelProvider ModelProvider
        {
            get => _modelProvider;
            set
            {
                _modelProvider = value;
                if (_started)
                {
                    RecreateItems();
                }
            }
        }

        /// <summary>
        /// Horizontal wins if both flags are set, a case Start rejects.
        /// </summary>
        private ScrollMode Mode => _scrollRect.horizontal ? ScrollMode.Horizontal : ScrollMode.Vertical;
        
        private bool Horizontal => _scrollRect.horizontal;
        
        private bool Vertical => _scrollRect.vertical;
        
        private Rect ItemRect => _itemPrefab.rect;

        protected void Awake()
        {
            _scrollRect = GetComponent<ScrollRect>();
            
            if (_scrollRect != null)
            {
                // The adapter turns the viewport's size-change message into an event, so a resized
                // viewport adds or removes pooled items.
                UIBehaviourEventAdapter _viewportEventAdapter = _scrollRect.viewport.GetComponent<UIBehaviourEventAdapter>();
                if (_viewportEventAdapter == null)
                {
                    _viewportEventAdapter = _scrollRect.viewport.gameObject.AddComponent<UIBehaviourEventAdapter>();
                }
                _viewportEventAdapter.RectTransformDimensionsChange += OnViewportDimensionsChanged;
                _lastViewportRect = _scrollRect.viewport.rect;
            }
        }
        
        protected void Start()
        {
            _started = true;

            if (_scrollRect == null)
            {
                throw new Exception(
                    $@"Component {nameof(ScrollRect)} not found on gameObject {gameObject.name} despite the RequireComponent attribute");
            }

            // Only one scroll axis is supported, since every position and bound check works on a
            // single axis.
            if (Vertical && Horizontal || (!Vertical && !Horizontal))
            {
                throw new Exception(
                    @"ScrollRect must be either vertical or horizontal. SmartScrollRect currently doesn't support both");
            }
            
            // Subscribed only after the axis checks pass, so scroll callbacks run only for a valid
            // setup.
            _scrollRect.onValueChanged.AddListener(OnScrollValueChanged);
            _lastScrollPosition = _scrollRect.normalizedPosition;

            // Items are built only when both the mutator and the model provider are present;
            // otherwise a warning is logged and nothing is built.
            if (_itemMutator == null)
            {
                Debug.LogWarning($"{nameof(PooledScrollRect)}: Item mutator is not set");
            }
            else if (_modelProvider == null)
            {
                Debug.LogWarning($"{nameof(PooledScrollRect)}: Model is not set");
            }
            else
            {
                RecreateItems();
            }
        }

        private void OnViewportDimensionsChanged(object sender, EventArgs args)
        {
            var viewportRect = _scrollRect.viewport.rect;
            
            // Size changes that arrive before a model provider is set are ignored.
            if (_modelProvider == null)
            {
                return;
            }
            
            UpdateNumItems();
        }

        private void OnScrollValueChanged(Vector2 contentPosition)
        {
            var distance = contentPosition - _lastScrollPosition;

            // Normalized y grows toward the top and normalized x shrinks toward the left. So 1
            // means scrolling back toward the start of the list and −1 toward its end, and no
            // change counts as −1.
            if (Mode == ScrollMode.Vertical)
            {
                CheckAndMoveElements(distance.y > 0 ? 1 : -1);
            }
            else
            {
                CheckAndMoveElements(distance.x < 0 ? 1 : -1);
            }
            _lastScrollPosition = contentPosition;
        }

        public void RecreateItems()
        {
            // Sizing the content first also resets it to the start of the list, which matches the
            // rebuilt items.
            UpdateScrollContentSize();
            // Destroy is deferred until the end of the frame, so the destroyed children are
            // detached first and InstantiateItems starts again from the first index.
            DestroyItems(_scrollRect.content.childCount);
            _scrollRect.content.DetachChildren();
            InstantiateItems(GetNumItemsRequired());
        }

        private void DestroyItems(int numItems)
        {
            // Removes items from the end. Destroy is deferred, so childCount does not drop during
            // the loop, and childCount − 1 − i walks down the last numItems children.
            for (var i = 0; i < numItems; i++)
            {
                var childIndex = _scrollRect.content.childCount - 1 - i;
                Destroy(_scrollRect.content.GetChild(childIndex).gameObject);
            }
        }

        private void InstantiateItems(int numItems)
        {
            int firstNewItemIndex;
            // New items continue after the last child's model index, read back from its position:
            // if the last child holds index 7, the new ones get 8, 9 and so on.
            if (_scrollRect.content.childCount == 0)
            {
                firstNewItemIndex = 0;
            }
            else
            {
                firstNewItemIndex = GetItemIndex(_scrollRect.content.childCount - 1) + 1;    
            }
            
            for (int i = 0; i < numItems; i++)
            {
                var newItem = Instantiate(_itemPrefab, _scrollRect.content);
                var newItemIndex = firstNewItemIndex + i;

                UpdateItemPosition(newItem, newItemIndex);
                UpdateItemData(newItem.gameObject, newItemIndex);
            }
        }

        private void UpdateNumItems()
        {
            var previousChildCount = _scrollRect.content.childCount;
            var requiredChildCount = GetNumItemsRequired();
            // Grows or shrinks the pool at its end only, so existing items keep their indices.
            if (requiredChildCount == previousChildCount)
            {
                return;
            }

            if (requiredChildCount > previousChildCount)
            {
                InstantiateItems(requiredChildCount - previousChildCount);
            }
            else if (requiredChildCount < previousChildCount)
            {
                DestroyItems(previousChildCount - requiredChildCount);
            }
        }
        
        private int GetNumItemsRequired()
        {
            int numItemsOnScreen;
            if (Mode == ScrollMode.Vertical)
            {
                var elementHeight = _itemPrefab.rect.height;
                var viewPortHeight = _scrollRect.viewport.rect.height;
                // The +1 covers an item split across both edges while scrolling. A viewport of 500
                // with item 90 and spacing 10 gives ceil(500/100) + 1 = 6, capped by NumItems.
                numItemsOnScreen = Mathf.CeilToInt(viewPortHeight / (elementHeight + ItemSpacing)) + 1;
            }
            else
            {
                var elementWidth = _itemPrefab.rect.width;
                var viewPortWidth = _scrollRect.viewport.rect.width;
                numItemsOnScreen = Mathf.CeilToInt(viewPortWidth / (elementWidth + ItemSpacing)) + 1;
            }

            return Mathf.Min(numItemsOnScreen, NumItems);
        }

        private void UpdateItemPosition(RectTransform item, int globalIndex)
        {
            // Index i has its top edge at i·(height+spacing) below the content top and stretches
            // across the width. Height 90, spacing 10 and index 3 give offsetMax.y −300 and
            // offsetMin.y −390. The horizontal case does the same along x from the left edge.
            if (Mode == ScrollMode.Vertical)
            {
                var elementHeight = ItemRect.height;
                var verticalPos = globalIndex * (elementHeight + ItemSpacing);
                item.anchorMin = new Vector2(0, 1);
                item.anchorMax = new Vector2(1, 1);
                item.offsetMin = new Vector2(0, -1 * verticalPos - _itemPrefab.rect.height);
                item.offsetMax = new Vector2(0, -1 * verticalPos);
            }
            else
            {
                var elementWidth = ItemRect.width;
                var horizontalPos = globalIndex * (elementWidth + ItemSpacing);
                item.anchorMin = new Vector2(0, 0);
                item.anchorMax = new Vector2(0, 1);
                item.offsetMin = new Vector2(horizontalPos, 0);
                item.offsetMax = new Vector2(horizontalPos + _itemPrefab.rect.width, 0);
            }
        }

        private void UpdateSiblingIndex(Transform item, int siblingIndex)    
        {
            item.SetSiblingIndex(siblingIndex);
        }

        private bool UpdateItemData(GameObject item, int index)
        {
            // Returns the mutator's answer on whether the item took the data for that index.
            return _itemMutator.MutateItem(item, index);
        }

        private void UpdateScrollContentSize()
        {
            if (Mode == ScrollMode.Vertical)
            {
                var elementHeight = ItemRect.height;
                // Each item takes its height plus spacing, trailing spacing included, so 10 items
                // of 90 with spacing 10 give 1000. The content is anchored to the top (or left),
                // and its position on the scrolling axis is reset to the start.
                var contentHeight = (elementHeight + ItemSpacing) * NumItems;
                _scrollRect.content.anchorMin = new Vector2(0, 1);
                _scrollRect.content.anchorMax = new Vector2(1, 1);
                _scrollRect.content.offsetMin = new Vector2(0, -1 * contentHeight);
                _scrollRect.content.offsetMax = new Vector2(0, 0);
                _scrollRect.content.localPosition = new Vector2(_scrollRect.content.localPosition.x, 0);
            }
            else
            {
                var elementWidth = ItemRect.width;
                var contentWidth = (elementWidth + ItemSpacing) * NumItems;
                _scrollRect.content.anchorMin = new Vector2(0, 0);
                _scrollRect.content.anchorMax = new Vector2(0, 1);
                _scrollRect.content.offsetMin = new Vector2(0, 0);
                _scrollRect.content.offsetMax = new Vector2(contentWidth, 0);
                _scrollRect.content.localPosition = new Vector2(0, _scrollRect.content.localPosition.y);
            }
        }

        private void CheckAndMoveElements(int scrollDirection)
        {
            var childCount = _scrollRect.content.childCount;
            var numItemsToMove = GetNumItemsToMove(scrollDirection);

            if (numItemsToMove == 0)
            {
                return;
            }
            
            // If every pooled item is out of view, as after a large jump, rotating cannot fill the
            // gap, so all items are reassigned from the first visible index.
            if (numItemsToMove == childCount)
            {
                // All of the items are outside bounds, reset all
                ResetItems();
                return;
            }
            
            // Each pass re-reads the current end child, since the previous pass moved one away.
            // Backward takes the last child to the front, and forward takes the first child to the
            // back.
            if (scrollDirection > 0) // BACKWARD
            {
                for (int i = 0; i < numItemsToMove; i++)
                {
                    var siblingIndex = childCount - 1;
                    MoveItemToSiblingIndex(siblingIndex, 0);
                }
            }
            else // FORWARD
            {
                for (var i = numItemsToMove - 1; i >= 0; i--)
                {
                    var siblingIndex = 0;
                    MoveItemToSiblingIndex(siblingIndex, childCount - 1);
                }
            }
        }

        /// <summary>
        /// Counts consecutive out-of-view items from the trailing end: the bottom or right end when
        /// scrolling back, the top or left end when scrolling forward. It stops at the first
        /// visible item, which relies on sibling order matching model order.
        /// </summary>
        private int GetNumItemsToMove(int scrollDirection)
        {
            var numItemsToMove = 0;
            if (scrollDirection > 0)
            {
                for (var i = _scrollRect.content.childCount - 1; i >= 0; i--)
                {
                    if ((Mode == ScrollMode.Vertical && !ItemOutsideBottomBound(i)) || (Mode == ScrollMode.Horizontal && !ItemOutsideRightBound(i)))
                    {
                        break;
                    }
                    numItemsToMove++;
                }
            }
            else
            {
                for (var i = 0; i < _scrollRect.content.childCount; i++)
                {
                    if ((Mode == ScrollMode.Vertical && !ItemOutsideTopBound(i)) || (Mode == ScrollMode.Horizontal && !ItemOutsideLeftBound(i)))
                    {
                        break;
                    }
                    numItemsToMove++;
                }
            }

            return numItemsToMove;
        }

        private void ResetItems()
        {
            var numChildren = _scrollRect.content.childCount;
            // Children keep their sibling order and get consecutive model indices starting at the
            // first visible one.
            var firstVisibleIndex = GetFirstVisibleIndex();
            
            // go through the scroll content's children and move them up/down based on current position.
            for (int i = 0; i < numChildren; i++)
            {
                MoveItemToSiblingIndex(i, i, firstVisibleIndex);
                firstVisibleIndex += 1;
            }
        }

        private int GetFirstVisibleIndex()
        {
            if (Mode == ScrollMode.Vertical)
            {
                // Rounded down to a whole item, so a partly scrolled item still counts as the
                // first visible index.
                return Mathf.FloorToInt(GetContentOffsetY() / (ItemRect.height + ItemSpacing));
            }
            else
            {
                // The content's left edge goes negative as it scrolls, so it is negated: an offset
                // of −250 with width plus spacing 100 gives index 2.
                return Mathf.FloorToInt((-1 * GetContentOffsetX()) / (ItemRect.width + ItemSpacing));
            }
        }

        /// <summary>
        /// Move child to SiblingIndex, and update the element with the data at newItemIndex
        /// </summary>
        /// <param name="siblingIndex">The sibling index of the child to move</param>
        /// <param name="newSiblingIndex">The new sibling index of the child</param>
        /// <param name="newItemIndex">The new item index. This is the index into the model to get the data for the item. If this is leftout, the method will attempt to guess the index</param>
        private void MoveItemToSiblingIndex(int siblingIndex, int newSiblingIndex, int? newItemIndex = null)
        {
            var item = GetItem(siblingIndex);
            
            var itemIndex = GetItemIndex(siblingIndex);
            int newItemIndexValue;
            if (!newItemIndex.HasValue)
            {
                // bit of a hacky way to find out newItemIndex automatically.
                newItemIndexValue = newSiblingIndex + (itemIndex - siblingIndex);
                if (newSiblingIndex > siblingIndex)
                    newItemIndexValue += 1;
                else
                    newItemIndexValue -= 1;
            }
            else
            {
                newItemIndexValue = newItemIndex.Value;
            }

            var updateItemResult = UpdateItemData(item.gameObject, newItemIndexValue);
            // Data is applied before position and order, so an index the mutator refuses leaves
            // the item where it was.
            if (!updateItemResult)
            {
                return;
            }
            
            UpdateItemPosition(item, newItemIndexValue);
            UpdateSiblingIndex(item, newSiblingIndex);
        }

        private int GetItemIndex(int siblingIndex)
        {
            int index;
            if (Mode == ScrollMode.Vertical)
            {
                var item = GetItem(siblingIndex);
                var offsetMaxY = -1f * item.offsetMax.y;
                // Rounding absorbs float error in the offsets: a top edge at −300 with height plus
                // spacing 100 reads back as index 3.
                index = Mathf.RoundToInt(offsetMaxY / (ItemRect.height + ItemSpacing));
            }
            else
            {
                var item = GetItem(siblingIndex);
                var offsetMinX = item.offsetMin.x;
                index = Mathf.RoundToInt(offsetMinX / (ItemRect.width + ItemSpacing));
            }
            return index;
        }

        private RectTransform GetItem(int siblingIndex)
        {
            return (RectTransform) _scrollRect.content.GetChild(siblingIndex);
        }

        /// <summary>
        /// An item is above the view once the content's top edge has moved further than the item's
        /// bottom edge lies below it.
        /// </summary>
        private bool ItemOutsideTopBound(int siblingIndex)
        {
            var item = GetItem(siblingIndex);
            var itemOffsetMaxY = -1f * item.offsetMax.y;
            var itemHeight = ItemRect.height;
            return GetContentOffsetY() > itemOffsetMaxY + itemHeight; 
        }

        /// <summary>
        /// An item is below the view once its top edge lies deeper in the content than the scrolled
        /// distance plus the viewport height.
        /// </summary>
        private bool ItemOutsideBottomBound(int siblingIndex)
        {
            var item = GetItem(siblingIndex);
            var itemOffsetMaxY = -1f * item.offsetMax.y;
            return itemOffsetMaxY > GetContentOffsetY() + _scrollRect.viewport.rect.height;
        }
        
        private bool ItemOutsideLeftBound(int siblingIndex)
        {
            var item = GetItem(siblingIndex);
            var itemOffsetMinX = item.offsetMin.x;
            var itemWidth = ItemRect.width;
            return -1 * GetContentOffsetX() > itemOffsetMinX + itemWidth; 
        }

        /// <summary>
        /// The item's left edge relative to the viewport is its offset plus the content's left
        /// edge; beyond the viewport width, the item is out of view to the right.
        /// </summary>
        private bool ItemOutsideRightBound(int siblingIndex)
        {
            var item = GetItem(siblingIndex);
            var itemOffsetMinX = item.offsetMin.x;
            return itemOffsetMinX + GetContentOffsetX() > _scrollRect.viewport.rect.width;
        }

        /// <summary>
        /// Left edge of the content in its parent's local space, found from its position and pivot.
        /// </summary>
        private float GetContentOffsetX() => 
            _scrollRect.content.localPosition.x - _scrollRect.content.pivot.x * _scrollRect.content.rect.width;
        
        /// <summary>
        /// Top edge of the content in its parent's local space, found from its position and pivot;
        /// it grows as the content scrolls up.
        /// </summary>
        private float GetContentOffsetY() => 
            _scrollRect.content.localPosition.y + (1f - _scrollRect.content.pivot.y) * _scrollRect.content.rect.height;
    }
}

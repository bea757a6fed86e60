using System;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Events;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.UIComponents.PooledScrollRect.V1.Core {
    /// <summary>
    /// Represents a vertical or horizontal, infinite scroll view. Instead of displaying all scroll content at once,
    /// it instantiates an appropriate amount of prefabs to fill the viewport. As the user scrolls, these prefabs
    /// are mutated and repositioned to form an infinite scroll box.
    ///
    /// Mutation is done through the IPooledScrollRectItemMutator interface, numbers of items from the IPooledScrollRectDataModelProvider interface.</summary>
    [RequireComponent(typeof(ScrollRect))]
    public class PooledScrollRect : MonoBehaviour, IPooledScrollRect {
        /// <summary>Represents a horizontal or vertical scroll</summary>
        [Serializable]
        public enum ScrollMode {
            Horizontal,
            Vertical
        }

        /// <summary>Size of required padding around the entire scroll rect</summary>
        [SerializeField]
        private RectOffset _padding = new RectOffset();
        /// <summary>Prefab to use for scrollable items</summary>
        [SerializeField]
        private RectTransform _itemPrefab;
        /// <summary>Amount of vertical space between scrollable items</summary>
        [SerializeField]
        private float _itemSpacing;

        private IPooledScrollRectItemMutator _itemMutator;
        private IPooledScrollRectDataModelProvider _modelProvider;
        private ScrollRect _scrollRect;
        private Vector2 _lastScrollPosition;
        private bool _started = false;
        private Rect _lastViewportRect;
        private UIBehaviourEventAdapter _uiBehaviourEventAdapter;

        /// <summary>Event to be triggered when a new item is instantiated</summary>
        public event GameObjectInstantiatedHandler ItemInstantiated;

        #region Public
        /// <summary>Prefab to use for scrollable items</summary>
        public RectTransform ItemPrefab {
            get { return _itemPrefab; }
            set { _itemPrefab = value; }
        }
        
        /// <summary>Amount of vertical space between scrollable items</summary>
        public float ItemSpacing {
            get { return _itemSpacing; }
            set { _itemSpacing = value; }
        }
        /// <summary>Size of required padding around the entire scroll rect</summary>
        public RectOffset Padding {
            get { return _padding; }
            set { _padding = value; }
        }
        /// <summary>Number of scrollable items, as returned by the DataModel</summary>
        public int NumItems {
            get { return _modelProvider.NumItems;}
        }
        /// <summary>Mutator that handles tying data items to scroll rectangles</summary>
        public IPooledScrollRectItemMutator ItemMutator {
            get { return _itemMutator; }
            set { _itemMutator = value; }
        }
        /// <summary>The model provider that supplies number of items</summary>
        public IPooledScrollRectDataModelProvider ModelProvider {
            get { return _modelProvider; }
            set {
                _modelProvider = value;
                if (_started) {
                    RecreateItems();
                    ResetItems();
                    Refresh();
                }
            }
        }
        #endregion

        private ScrollMode Mode {
            // Horizontal wins whenever the ScrollRect scrolls horizontally; Start rejects the case
            // where both axes or neither are enabled, so the other axis is never on here.
            get { return (_scrollRect.horizontal ? ScrollMode.Horizontal : ScrollMode.Vertical); }
        }
        private bool Horizontal {
            get { return _scrollRect.horizontal; }
        }
        private bool Vertical {
            get { return _scrollRect.vertical; }
        }
        private Rect ItemRect {
            get { return _itemPrefab.rect; }
        }

        #region Unity
        /// <summary>Initialize components, event setup</summary>
        protected void Awake() {
            _scrollRect = GetComponent<ScrollRect>();
            if (_scrollRect != null) {
                // The viewport needs an adapter to report its own size changes; an existing one is
                // reused so a second component is not added.
                _uiBehaviourEventAdapter = _scrollRect.viewport.GetComponent <UIBehaviourEventAdapter>();
                if (_uiBehaviourEventAdapter == null) {
                    _uiBehaviourEventAdapter = _scrollRect.viewport.gameObject.AddComponent<UIBehaviourEventAdapter>();
                }
                _uiBehaviourEventAdapter.RectTransformDimensionsChange += OnViewportDimensionsChanged;
                // This is stored here, but the resize handler recomputes the item count from the
                // current viewport rect rather than comparing against it.
                _lastViewportRect = _scrollRect.viewport.rect;
            }

        }

        /// <summary>Start scroll rect operation, populate items</summary>
        protected void Start() {
            // Set before the validation below, so assigning ModelProvider after a failed Start
            // still calls RecreateItems.
            _started = true;
            if (_scrollRect == null) {
                throw new Exception(string.Format("Component {0} not found on gameObject {1} despite the RequireComponent attribute",
                    typeof(ScrollRect).Name, gameObject.name));
            }
            else if ((Vertical && Horizontal) ||
                     (!Vertical && !Horizontal)) {
                throw new Exception(string.Format("ScrollRect must be either vertical or horizontal. SmartScrollRect currently doesn't support both"));
            }
            else {
                // Scroll tracking is hooked even when the mutator or model is missing, so
                // scrolling with zero items must stay harmless: GetNumItemsToMove returns 0 when
                // content has no children.
                _scrollRect.onValueChanged.AddListener(OnScrollValueChanged);
                _lastScrollPosition = _scrollRect.normalizedPosition;
                if (_itemMutator == null) {
                    Debug.LogWarning("PooledScrollRect: Item mutator is not set");
                }
                else {
                    if (_modelProvider == null) {
                        Debug.LogWarning("PooledScrollRect: Model is not set");
                    }
                    else {
                        RecreateItems();
                    }
                }
            }
        }
        /// <summary>register event handlers again after the component was disabled</summary>
        protected void OnEnable() {
            if (_uiBehaviourEventAdapter != null) {
                _uiBehaviourEventAdapter.RectTransformDimensionsChange -= OnViewportDimensionsChanged;
                _uiBehaviourEventAdapter.RectTransformDimensionsChange += OnViewportDimensionsChanged;
            }
            if (_started && _scrollRect != null) {
                _scrollRect.onValueChanged.RemoveListener(OnScrollValueChanged);
                _scrollRect.onValueChanged.AddListener(OnScrollValueChanged);
                _lastScrollPosition = _scrollRect.normalizedPosition;
            }
        }

        /// <summary>unregister event handlers</summary>
        protected void OnDisable() {
            if (_uiBehaviourEventAdapter != null) {
                _uiBehaviourEventAdapter.RectTransformDimensionsChange -= OnViewportDimensionsChanged;
            }
            if (_scrollRect != null) {
                _scrollRect.onValueChanged.RemoveListener(OnScrollValueChanged);
            }
        }

        /// <summary>Event handler when the viewports dimensions change (window resize, for example), recalculate amount of required instantiated items as needed</summary>
        /// <param name="sender">Event sender</param>
        /// <param name="args">Event args</param>
        private void OnViewportDimensionsChanged(object sender, System.EventArgs args) {
            var newRect = _scrollRect.viewport.rect;
            if (_modelProvider == null || _itemMutator == null) {
                return;
            }
            // The content size is not recomputed here, only how many pooled items are needed to
            // cover the new viewport.
            UpdateNumItems();
        }

        /// <summary>Event handler when the user scrolls</summary>
        /// <param name="contentPosition">Position of content</param>
        private void OnScrollValueChanged(Vector2 contentPosition) {
            var positionChange = contentPosition - _lastScrollPosition;
            if (Mode == ScrollMode.Vertical) {
                // Vertical: a rising normalized y means scrolling toward the top, which gives +1
                // and recycles items from the bottom. Horizontal: a falling x means scrolling
                // toward the left, which also gives +1. A zero change counts as -1; that is
                // harmless because only items already out of bounds are moved.
                CheckAndMoveElements((positionChange.y > 0) ? 1 : -1);
            }
            else {
                CheckAndMoveElements((positionChange.x < 0) ? 1 : -1);
                    
            }
            _lastScrollPosition = contentPosition;
        }
        #endregion

        /// <summary>Completely clear and recreate items (once modelprovider changes)</summary>
        public void RecreateItems() {
            // The content size must be set first, because NumItems drives it and the item
            // positions depend on the content anchors.
            UpdateScrollContentSize();
            UpdateNumItems();
        }

        /// <summary>Update data for each of the visible objects (when model provider data changes)</summary>
        private void Refresh() {
            var numItems = _scrollRect.content.childCount;
            for (var i = 0; i < numItems; i++) {
                var item = _scrollRect.content.GetChild(i).gameObject;
                // The model index is read back from each item's current position, not from its
                // sibling order.
                var index = GetItemIndex(i);
                UpdateItemData(item, index);
            }
        }

        /// <summary>Destroy all instantiated items in the scroll rect</summary>
        public void Clear() {
            DestroyItems(_scrollRect.content.childCount);
        }

        /// <summary>Destroy numItems amount of items, starting from the end</summary>
        /// <param name="numItems">Number of items to destroy</param>
        private void DestroyItems(int numItems) {
            var childCount = _scrollRect.content.childCount;
            for (var i = 0; i < numItems; i++) {
                // Indices come from the childCount captured before the loop, and each child is
                // detached after Destroy. Otherwise Destroy is deferred and the child would stay
                // in content, and later childCount reads in the same frame would still count it.
                var siblingIndex = childCount - 1 - i;
                var go = _scrollRect.content.GetChild(siblingIndex).gameObject;
                Destroy(go);
                go.transform.SetParent(null);
            }
        }

        /// <summary>Instantiate an amount of items, starting from the end</summary>
        /// <param name="numItems">Number of items to instantiate</param>
        private void InstantiateItems(int numItems) {
            // New items continue the model index after the last child, so the children stay a
            // contiguous run of indices in sibling order.
            var index = (_scrollRect.content.childCount == 0) ? 0 : GetItemIndex(_scrollRect.content.childCount - 1) + 1;
            for (var i = 0; i < numItems; i++) {
                var item = Instantiate(_itemPrefab, _scrollRect.content);
                // Subscribers see the item before its position and data are set.
                ItemInstantiated?.Invoke(this, new GameObjectInstantiatedEventArgs(item.gameObject));
                var itemGlobalIndex = index + i;
                UpdateItemPosition(item, itemGlobalIndex);
                UpdateItemData(item.gameObject, itemGlobalIndex);
            }
        }

        /// <summary>Update amount of items in viewport as necessary</summary>
        private void UpdateNumItems() {
            var numCurrentlyInstantiated = _scrollRect.content.childCount;
            var numRequired = GetNumItemsRequired();
            // Equal counts return early, so a resize that needs the same number of items does not
            // touch existing items.
            if (numRequired == numCurrentlyInstantiated) {
                return;
            }
            if (numRequired > numCurrentlyInstantiated) {
                InstantiateItems(numRequired - numCurrentlyInstantiated);
            }
            else if (numRequired < numCurrentlyInstantiated) {
                DestroyItems(numCurrentlyInstantiated - numRequired);
            }
        }

        /// <summary>Get number of items required to fit in viewport and have a buffer</summary>
        /// <returns>Number of items required (with buffer of 1)</returns>
        private int GetNumItemsRequired() {
            int numItemsRequired;
            if (Mode == ScrollMode.Vertical) {
                var itemHeight = _itemPrefab.rect.height;
                // Example: a viewport of 500, item height 90 and spacing 10 gives ceil(500/100)+1
                // = 6. That is capped by NumItems, so a short list creates only as many items as
                // it has data. A zero item size plus zero spacing divides by zero.
                numItemsRequired = Mathf.CeilToInt(_scrollRect.viewport.rect.height / (itemHeight + ItemSpacing)) + 1;
            }
            else {
                var itemWidth = _itemPrefab.rect.width;
                numItemsRequired = Mathf.CeilToInt(_scrollRect.viewport.rect.width / (itemWidth + ItemSpacing)) + 1;
            }
            return Mathf.Min(numItemsRequired, NumItems);
        }

        /// <summary>Calculate position of item in scrollrect</summary>
        /// <param name="item">Item to update</param>
        /// <param name="globalIndex">Model index of item</param>
        private void UpdateItemPosition(RectTransform item, int globalIndex) {
            if (Mode == ScrollMode.Vertical) {
                var itemHeight = ItemRect.height;
                // endPos is the item's top edge, measured downward from the content top. Example:
                // index 3, height 90, spacing 10, padding top 20 gives 320, so offsets span -410
                // to -320.
                var endPos = globalIndex * (itemHeight + ItemSpacing) + Padding.top;
                item.anchorMin = new Vector2(0, 1);
                item.anchorMax = new Vector2(1, 1);
                // Stretching across the full width with only the y offsets set makes offsetMax.y
                // encode the index. GetItemIndex and the bounds checks read it back.
                item.offsetMin = new Vector2(0, -1f * endPos - _itemPrefab.rect.height);
                item.offsetMax = new Vector2(0, -1f * endPos);
            }
            else {
                var itemWidth = ItemRect.width;
                var endPos = globalIndex * (itemWidth + ItemSpacing) + Padding.left;
                item.anchorMin = new Vector2(0, 0);
                item.anchorMax = new Vector2(0, 1);
                // In horizontal mode offsetMin.x encodes the index: left padding plus index times
                // (width + spacing).
                item.offsetMin = new Vector2(endPos, 0);
                item.offsetMax = new Vector2(endPos + _itemPrefab.rect.width, 0);
            }
        }

        /// <summary>Update the Transform sibling hierarchy index</summary>
        /// <param name="item">Transform to update</param>
        /// <param name="siblingIndex">New hierarchy position</param>
        private void UpdateSiblingIndex(Transform item, int siblingIndex) {
            item.SetSiblingIndex(siblingIndex);
        }

        /// <summary>Update item data, using the provided item mutator</summary>
        /// <param name="item"></param>
        /// <param name="index"></param>
        private bool UpdateItemData(GameObject item, int index) {
            // The mutator returns false to reject an index, and MoveItemToSiblingIndex then leaves
            // that item where it is.
            return _itemMutator.MutateItem(item, index);
        }

        /// <summary>Update the dimensions of the scrollpanel based on the number of items we have</summary>
        private void UpdateScrollContentSize() {
            if (Mode == ScrollMode.Vertical) {
                // The total length covers every model item plus its spacing, plus both paddings.
                // The scroll position is reset to the start whenever this is recomputed.
                var endPos = (ItemRect.height + ItemSpacing) * NumItems + Padding.vertical;
                _scrollRect.content.anchorMin = new Vector2(0, 1);
                _scrollRect.content.anchorMax = new Vector2(1, 1);
                _scrollRect.content.offsetMin = new Vector2(0, -1f * endPos);
                _scrollRect.content.offsetMax = new Vector2(0, 0);
                _scrollRect.content.localPosition = new Vector2(_scrollRect.content.localPosition.x, 0);
            }
            else {
                var endPos = (ItemRect.width + ItemSpacing) * NumItems + Padding.horizontal;
                _scrollRect.content.anchorMin = new Vector2(0, 0);
                _scrollRect.content.anchorMax = new Vector2(0, 1);
                _scrollRect.content.offsetMin = new Vector2(0, 0);
                _scrollRect.content.offsetMax = new Vector2(endPos, 0);
                _scrollRect.content.localPosition = new Vector2(0, _scrollRect.content.localPosition.y);

            }

        }

        /// <summary>Check to move elements up or down based on scrolling</summary>
        private void CheckAndMoveElements(int scrollDirection) {
            var childCount = _scrollRect.content.childCount;
            var numItemsToMove = GetNumItemsToMove(scrollDirection);
            if (numItemsToMove == 0) {
                return;
            }
            // When every item is out of view, for example after a large jump, the items are laid
            // out again around the new position instead of being rotated one by one.
            if (numItemsToMove == childCount) {
                ResetItems();
                return;
            }
            if (scrollDirection < 0) {
                for (var i = 0; i < numItemsToMove; i++) {
                    var firstSiblingIndex = 0;
                    // Scrolling toward the end: the first child is recycled as the last one,
                    // taking the index just after the current last item.
                    MoveItemToSiblingIndex(firstSiblingIndex, _scrollRect.content.childCount - 1);
                }
            }
            else {
                for (var i = numItemsToMove - 1; i >= 0; i--) {
                    var lastSiblingIndex = childCount - 1;
                    // Scrolling toward the start: the last child is recycled as the first one,
                    // taking the index just before the current first item.
                    MoveItemToSiblingIndex(lastSiblingIndex, 0);
                }
            }
        }

        /// <summary>Get number of items which are outside the viewport, on its way up or down</summary>
        /// <param name="scrollDirection">-1 if scrolling up, 1 if scrolling down</param>
        /// <returns>Number of items to move</returns>
        private int GetNumItemsToMove(int scrollDirection) {
            var ret = 0;
            if (scrollDirection < 0) {
                // The count stops at the first item still in view, so only a contiguous run at the
                // leading edge is counted.
                for (var siblingIndex = 0; siblingIndex < _scrollRect.content.childCount; siblingIndex++) {
                    if ((Mode == ScrollMode.Vertical && !ItemOutsideTopBound(siblingIndex)) ||
                        (Mode == ScrollMode.Horizontal && !ItemOutsideLeftBound(siblingIndex))) {
                        break;
                    }
                    ret++;
                }
            }
            else {
                for (var siblingIndex = _scrollRect.content.childCount-1; siblingIndex >= 0; siblingIndex--) {
                    if ((Mode == ScrollMode.Vertical && !ItemOutsideBottomBound(siblingIndex)) ||
                        (Mode == ScrollMode.Horizontal && !ItemOutsideRightBound(siblingIndex))) {
                        break;
                    }
                    ret++;
                }
            }
            return ret;
        }

        /// <summary>Completely reset all items back to initial position</summary>
        private void ResetItems() {
            var numItems = _scrollRect.content.childCount;
            // Items are reassigned consecutive indices from the first visible one, in sibling
            // order, so contiguity holds again.
            var firstVisibleIndex = GetFirstVisibleIndex();
            for (var i = 0; i < numItems; i++) {
                MoveItemToSiblingIndex(i, i, firstVisibleIndex);
                firstVisibleIndex++;
            }
        }

        /// <summary>Convenience method to get index of first visible item (if we were to scroll to top)</summary>
        /// <returns>Index of first visible item</returns>
        private int GetFirstVisibleIndex() {
            if (Mode == ScrollMode.Vertical) {
                //(contentpos.y - paddingTop) / (itemheight + itemspacing)
                // Rounded down so a partly scrolled item counts; 0 while within the top padding.
                return Mathf.Max(0, Mathf.FloorToInt((GetContentOffsetY() - Padding.top) / (ItemRect.height + ItemSpacing)));
            }
            else {
                // Content x moves negative when scrolling right, so it is negated to get the
                // distance scrolled.
                return Mathf.Max(0, Mathf.FloorToInt((-1 * GetContentOffsetX() - Padding.left) / (ItemRect.width + ItemSpacing)));
            }
        }
        /// <summary>Move item to new siblingindex, update the mutator</summary>
        /// <param name="siblingIndex">Current Hierarchy index</param>
        /// <param name="newSiblingIndex">New hierarchy index</param>
        /// <param name="newItemIndex">Model index (otherwise calculated by current position)</param>
        private void MoveItemToSiblingIndex(int siblingIndex, int newSiblingIndex, int? newItemIndex = null) {
            var item = GetItem(siblingIndex);
            var itemIndex = GetItemIndex(siblingIndex);
            int newItemXIndex;
            if (!newItemIndex.HasValue) {
                // Without an explicit index, the new index is worked out relative to the run.
                // Example: sibling 0 holds index 10 and 6 items exist. Moving it to sibling 5
                // gives 5+(10-0)+1 = 16, which is after the old last index of 15. Moving the last
                // item (sibling 5, index 15) to sibling 0 gives 0+(15-5)-1 = 9.
                newItemXIndex = newSiblingIndex + (itemIndex - siblingIndex);
                if (newSiblingIndex <= siblingIndex) {
                    newItemXIndex--;
                }
                else {
                    newItemXIndex++;
                }
            }
            else {
                newItemXIndex = newItemIndex.Value;
            }

            // Position and sibling order change only when the mutator accepts the index, so a
            // rejected item keeps its old slot.
            if (UpdateItemData(item.gameObject, newItemXIndex)) {
                UpdateItemPosition(item, newItemXIndex);
                UpdateSiblingIndex(item, newSiblingIndex);
            }
        }

        /// <summary>Calculate global item index, funny math</summary>
        /// <param name="siblingIndex">Current hierarchy index</param>
        /// <returns>Current model index</returns>
        private int GetItemIndex(int siblingIndex) {
            if (Mode == ScrollMode.Vertical) {
                var item = GetItem(siblingIndex);
                // This reverses UpdateItemPosition. Rounding absorbs small float error in the
                // stored offsets.
                return Mathf.RoundToInt(((-1 * item.offsetMax.y) - Padding.top) / (ItemRect.height + ItemSpacing));
            }
            else {
                var item = GetItem(siblingIndex);
                return Mathf.RoundToInt((item.offsetMin.x - Padding.left) / (ItemRect.width + ItemSpacing));
            }
        }

        /// <summary>Get item GameObject at provided hierarchy index</summary>
        /// <param name="siblingIndex">Hierarchy position</param>
        /// <returns>GameObject</returns>
        private RectTransform GetItem(int siblingIndex) {
            return (RectTransform)_scrollRect.content.GetChild(siblingIndex);
        }

        /// <summary>Check if the item is outside the top of the viewport (therefore require movement)</summary>
        /// <param name="siblingIndex">Hierarchy index</param>
        /// <returns>True if item is outside top bound</returns>
        private bool ItemOutsideTopBound(int siblingIndex) {
            var item = GetItem(siblingIndex);
            var itemTop = -1 * item.offsetMax.y;
            // The item counts as gone only once its bottom edge has passed above the top of the
            // viewport.
            return (GetContentOffsetY() > (itemTop + ItemRect.height));
        }

        /// <summary>Check if the item is outside below the bottom of the viewport (therefore require movement)</summary>
        /// <param name="siblingIndex">Hierarchy index</param>
        /// <returns>True if item is outside bottom bound</returns>
        private bool ItemOutsideBottomBound(int siblingIndex) {
            var item = GetItem(siblingIndex);
            var itemTop = -1 * item.offsetMax.y;
            // Only the item's top edge is compared, so an item partly visible at the bottom stays
            // in place.
            return (itemTop > (GetContentOffsetY() + _scrollRect.viewport.rect.height));
        }

        /// <summary>Check if the item is outside the left of the viewport (therefore require movement)</summary>
        /// <param name="siblingIndex">Hierarchy index</param>
        /// <returns>True if item is outside left bound</returns>
        private bool ItemOutsideLeftBound(int siblingIndex) {
            var item = GetItem(siblingIndex);
            var itemLeft = item.offsetMin.x;
            return ((-1 * GetContentOffsetX()) > (itemLeft + ItemRect.width));
        }

        /// <summary>Check if the item is outside the right of the viewport (therefore require movement)</summary>
        /// <param name="siblingIndex">Hierarchy index</param>
        /// <returns>True if item is outside right bound</returns>
        private bool ItemOutsideRightBound(int siblingIndex) {
            var item = GetItem(siblingIndex);
            var itemLeft = item.offsetMin.x;
            return ((itemLeft + GetContentOffsetX()) > _scrollRect.viewport.rect.width);
        }

        /// <summary>Get X offset of content, based on zero top/left</summary>
        /// <returns></returns>
        private float GetContentOffsetX() {
            // This converts the pivot-relative local position into the position of the content's
            // left edge.
            return _scrollRect.content.localPosition.x - _scrollRect.content.pivot.x * _scrollRect.content.rect.width;
        }

        /// <summary>Get Y offset of content, based on zero top/left</summary>
        /// <returns></returns>
        private float GetContentOffsetY() {
            // This gives how far the content's top edge has moved up, which is positive as the
            // user scrolls down.
            return _scrollRect.content.localPosition.y + (1 - _scrollRect.content.pivot.y) * _scrollRect.content.rect.height;
        }
    }
}

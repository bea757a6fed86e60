// Stand-in for EnhancedScroller (EnhancedUI.EnhancedScroller): a recycling list on a ScrollRect. It asks its delegate for the cell count,
// sizes and cell views, lays the cells out in a container, keeps only the visible ones active and recycles the rest.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
    public delegate void CellViewVisibilityChangedDelegate(EnhancedScrollerCellView cellView);

    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public class EnhancedScrollerCellView : MonoBehaviour
    {
        public string cellIdentifier;
        [System.NonSerialized] public int cellIndex;
        [System.NonSerialized] public int dataIndex;
        [System.NonSerialized] public bool active;

        public virtual void RefreshCellView() { }
    }

    [RequireComponent(typeof(ScrollRect))]
    public class EnhancedScroller : MonoBehaviour
    {
        public enum ScrollDirectionEnum { Vertical, Horizontal }

        public ScrollDirectionEnum scrollDirection;
        public float spacing;
        public RectOffset padding = new RectOffset();
        public CellViewVisibilityChangedDelegate cellViewVisibilityChanged;

        private ScrollRect _scrollRect;
        private RectTransform _container;
        private Transform _recycled;
        private IEnhancedScrollerDelegate _delegate;
        private bool _reloadData;
        private float _scrollPosition;
        private readonly List<float> _offsets = new List<float>();
        private readonly List<float> _sizes = new List<float>();
        private readonly Dictionary<int, EnhancedScrollerCellView> _active = new Dictionary<int, EnhancedScrollerCellView>();
        private readonly List<EnhancedScrollerCellView> _recycledCells = new List<EnhancedScrollerCellView>();

        public IEnhancedScrollerDelegate Delegate { get { return _delegate; } set { _delegate = value; _reloadData = true; } }
        public ScrollRect ScrollRect { get { Setup(); return _scrollRect; } }
        public Vector2 Velocity { get { return ScrollRect.velocity; } set { ScrollRect.velocity = value; } }

        /// <summary>How far the list can scroll: the content length less the view length.</summary>
        public float ScrollSize { get { return Mathf.Max(0f, ContentSize - ViewSize); } }

        public float ScrollPosition
        {
            get { return _scrollPosition; }
            set
            {
                Setup();
                _scrollPosition = Mathf.Clamp(value, 0f, ScrollSize);
                _container.anchoredPosition = Vertical ? new Vector2(_container.anchoredPosition.x, _scrollPosition) : new Vector2(-_scrollPosition, _container.anchoredPosition.y);
                RefreshVisible();
            }
        }

        private bool Vertical { get { return scrollDirection == ScrollDirectionEnum.Vertical; } }
        private float PadStart { get { return Vertical ? padding.top : padding.left; } }
        private float PadEnd { get { return Vertical ? padding.bottom : padding.right; } }
        private float ViewSize { get { var r = ((RectTransform)(ScrollRect.viewport != null ? ScrollRect.viewport : ScrollRect.transform)).rect; return Vertical ? r.height : r.width; } }
        private float ContentSize
        {
            get
            {
                int n = _sizes.Count;
                return n == 0 ? 0f : PadStart + _offsets[n - 1] + _sizes[n - 1] + PadEnd;
            }
        }

        private void Awake() { Setup(); }

        private void Setup()
        {
            if ((object)_scrollRect != null) return;
            _scrollRect = GetComponent<ScrollRect>();
            if (_scrollRect.content != null) Destroy(_scrollRect.content.gameObject);
            var container = new GameObject("Container", typeof(RectTransform));
            container.transform.SetParent(_scrollRect.viewport != null ? _scrollRect.viewport : _scrollRect.transform, false);
            _container = (RectTransform)container.transform;
            _container.anchorMin = Vertical ? new Vector2(0f, 1f) : Vector2.zero;
            _container.anchorMax = Vertical ? Vector2.one : new Vector2(0f, 1f);
            _container.pivot = new Vector2(0f, 1f);
            _scrollRect.content = _container;
            var recycled = new GameObject("Recycled Cells", typeof(RectTransform));
            recycled.transform.SetParent(_scrollRect.transform, false);
            recycled.SetActive(false);
            _recycled = recycled.transform;
            _scrollRect.onValueChanged.AddListener(OnScrolled);
        }

        private void Update() { if (_reloadData) ReloadData(); }

        /// <summary>Asks the delegate for the cells again, then scrolls to the factor (0 = start, 1 = end) of the scroll size.</summary>
        public void ReloadData(float scrollPositionFactor = 0f)
        {
            Setup();
            _reloadData = false;
            foreach (int i in new List<int>(_active.Keys)) Recycle(i);
            _sizes.Clear(); _offsets.Clear();
            int count = _delegate == null ? 0 : _delegate.GetNumberOfCells(this);
            float offset = 0f;
            for (int i = 0; i < count; i++)
            {
                float size = _delegate.GetCellViewSize(this, i);
                _offsets.Add(offset); _sizes.Add(size);
                offset += size + spacing;
            }
            _container.sizeDelta = Vertical ? new Vector2(_container.sizeDelta.x, ContentSize) : new Vector2(ContentSize, _container.sizeDelta.y);
            ScrollPosition = scrollPositionFactor * ScrollSize;
        }

        /// <summary>A recycled view made from the same prefab (same cellIdentifier), or a new copy of the prefab.</summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            Setup();
            EnhancedScrollerCellView view = _recycledCells.Find(c => c.cellIdentifier == cellPrefab.cellIdentifier);
            if (view != null) _recycledCells.Remove(view);
            else view = Instantiate(cellPrefab.gameObject).GetComponent<EnhancedScrollerCellView>();
            view.transform.SetParent(_container, false);
            view.gameObject.SetActive(true);
            return view;
        }

        public void RefreshActiveCellViews() { foreach (var view in _active.Values) view.RefreshCellView(); }

        public void ClearAll()
        {
            foreach (int i in new List<int>(_active.Keys)) Recycle(i);
            foreach (var view in _recycledCells) if (view != null) Destroy(view.gameObject);
            _recycledCells.Clear();
        }

        private void OnScrolled(Vector2 normalized)
        {
            _scrollPosition = Vertical ? _container.anchoredPosition.y : -_container.anchoredPosition.x;
            RefreshVisible();
        }

        /// <summary>Keeps active exactly the cells that overlap the view; a view with no size shows the first cell.</summary>
        private void RefreshVisible()
        {
            float start = _scrollPosition - PadStart, end = ViewSize > 0f ? start + ViewSize : Mathf.Max(start, 0f) + 0.001f;
            foreach (int i in new List<int>(_active.Keys))
                if (!Overlaps(i, start, end)) Recycle(i);
            for (int i = 0; i < _sizes.Count; i++)
                if (!_active.ContainsKey(i) && Overlaps(i, start, end)) Show(i);
        }

        private bool Overlaps(int i, float start, float end)
        {
            return i < _sizes.Count && _offsets[i] < end && _offsets[i] + _sizes[i] > start;
        }

        private void Show(int i)
        {
            // The same index is passed as both dataIndex and cellIndex because this stub has no
            // looping; in EnhancedScroller the two differ only when the list loops.
            EnhancedScrollerCellView view = _delegate.GetCellView(this, i, i);
            if (view == null) return;
            view.dataIndex = i; view.cellIndex = i; view.active = true;
            var rt = (RectTransform)view.transform;
            rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(0f, 1f);
            rt.anchoredPosition = Vertical ? new Vector2(padding.left, -(PadStart + _offsets[i])) : new Vector2(PadStart + _offsets[i], -padding.top);
            rt.sizeDelta = Vertical ? new Vector2(rt.sizeDelta.x, _sizes[i]) : new Vector2(_sizes[i], rt.sizeDelta.y);
            _active[i] = view;
            if (cellViewVisibilityChanged != null) cellViewVisibilityChanged(view);
        }

        private void Recycle(int i)
        {
            EnhancedScrollerCellView view = _active[i];
            _active.Remove(i);
            if (view == null) return;
            view.active = false;
            if (cellViewVisibilityChanged != null) cellViewVisibilityChanged(view);
            view.transform.SetParent(_recycled, false);
            _recycledCells.Add(view);
        }
    }
}

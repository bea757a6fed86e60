using System.Collections.Generic;
using System.Linq;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Core;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.PooledScroll
{
    class Row : IPooledScrollRectDataModel { public string Title; }

    /// <summary>A list of rows served through the typed provider interface.</summary>
    class Rows : List<Row>, IPooledScrollRectDataModelProvider<Row>
    {
        public Rows(int count) { for (int i = 0; i < count; i++) Add(new Row { Title = "Row " + i }); }
        public int NumItems => Count;
        public Row GetModel(int index) => this[index];
    }

    /// <summary>Names each item after its row; indices outside the rows are refused.</summary>
    class RowMutator : IPooledScrollRectItemMutator
    {
        public IPooledScrollRectDataModelProvider<Row> rows;
        public readonly List<int> calls = new List<int>();
        public bool MutateItem(GameObject item, int index)
        {
            calls.Add(index);
            if (index < 0 || index >= rows.NumItems) return false;
            item.name = rows.GetModel(index).Title;
            return true;
        }
    }

    public class PooledScrollRectTests
    {
        ScrollRect m_scroll;
        PooledScrollRect m_pooled;
        readonly RowMutator m_mutator = new RowMutator();
        readonly List<GameObject> m_instantiated = new List<GameObject>();

        public PooledScrollRectTests() { EngineLoop.Reset(); }

        /// <summary>A 300 x viewHeight scroll view (viewport and content pivoted at their top-left, as Unity's default
        /// Scroll View) over rows of items 90 high (or wide) spaced 10 apart; runs the frame that starts it.</summary>
        PooledScrollRect Build(int rows, bool vertical = true, float viewHeight = 500, RectOffset padding = null, bool withMutator = true)
        {
            var root = new GameObject("Scroll", typeof(RectTransform));
            ((RectTransform)root.transform).sizeDelta = new Vector2(300, viewHeight);
            var viewport = new GameObject("Viewport", typeof(RectTransform)).GetComponent<RectTransform>();
            viewport.SetParent(root.transform, false);
            viewport.anchorMin = Vector2.zero; viewport.anchorMax = Vector2.one; viewport.sizeDelta = Vector2.zero; viewport.pivot = new Vector2(0, 1);
            var content = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
            content.SetParent(viewport, false);
            content.pivot = new Vector2(0, 1);
            m_scroll = root.AddComponent<ScrollRect>();
            m_scroll.viewport = viewport; m_scroll.content = content;
            m_scroll.vertical = vertical; m_scroll.horizontal = !vertical;
            var prefab = new GameObject("ItemPrefab", typeof(RectTransform)).GetComponent<RectTransform>();
            prefab.sizeDelta = new Vector2(90, 90);

            m_pooled = root.AddComponent<PooledScrollRect>();
            m_pooled.ItemPrefab = prefab;
            m_pooled.ItemSpacing = 10;
            m_pooled.Padding = padding ?? new RectOffset();
            var model = new Rows(rows);
            m_mutator.rows = model;
            if (withMutator) m_pooled.ItemMutator = m_mutator;
            m_pooled.ModelProvider = model;
            m_pooled.ItemInstantiated += (sender, e) => m_instantiated.Add(e.GameObject);
            EngineLoop.RunFrame();
            return m_pooled;
        }

        string[] Shown() => Enumerable.Range(0, m_scroll.content.childCount).Select(i => m_scroll.content.GetChild(i).name).ToArray();
        static string[] RowNames(int from, int count) => Enumerable.Range(from, count).Select(i => "Row " + i).ToArray();

        void ScrollTo(float x, float y)
        {
            m_scroll.content.anchoredPosition = new Vector2(x, y);
            EngineLoop.RunFrame();
        }

        [Fact]
        public void Start_InstantiatesOnlyEnoughItemsToFillTheViewportPlusOne_AndSizesTheContentForAllRows()
        {
            Build(50);

            // ceil(500 / (90 + 10)) + 1 = 6 items for 50 rows.
            Assert.Equal(6, m_instantiated.Count);
            Assert.Equal(RowNames(0, 6), Shown());
            Assert.Equal(50, m_pooled.NumItems);
            Assert.Equal(5000f, m_scroll.content.rect.height, 3);
        }

        [Fact]
        public void ShortList_InstantiatesOnlyOneItemPerRow()
        {
            Build(3);

            Assert.Equal(RowNames(0, 3), Shown());
        }

        [Fact]
        public void ScrollingDown_RecyclesTheItemsThatLeftTheTopAsTheNextRows()
        {
            Build(50, padding: new RectOffset(0, 0, 20, 20));
            var pool = m_instantiated.ToList();

            // Rows 0 (top 20..110) and 1 (120..210) are above a content moved up by 250.
            ScrollTo(0, 250);

            Assert.Equal(RowNames(2, 6), Shown());
            Assert.Equal(pool, m_instantiated);
            var row7 = (RectTransform)m_scroll.content.GetChild(5);
            Assert.Equal(-(7 * 100 + 20), row7.offsetMax.y, 3);
            Assert.Equal(5040f, m_scroll.content.rect.height, 3);
        }

        [Fact]
        public void ScrollingBackUp_MovesTheItemsBelowTheViewToTheTop()
        {
            Build(50);
            ScrollTo(0, 250);
            m_mutator.calls.Clear();

            ScrollTo(0, 0);

            // Rows 7 and 6 start below the view (top 700 and 600 > 500) and become rows 1 and 0.
            Assert.Equal(new[] { 1, 0 }, m_mutator.calls);
            Assert.Equal(RowNames(0, 6), Shown());
        }

        [Fact]
        public void ScrollingToTheEnd_AnIndexPastTheLastRowIsRefused_AndThatItemKeepsItsSlot()
        {
            Build(8);
            m_mutator.calls.Clear();

            // 8 rows make 800 of content; at 300 rows 0, 1 and 2 are above the view and would become 6, 7 and 8.
            ScrollTo(0, 300);

            Assert.Equal(new[] { 6, 7, 8 }, m_mutator.calls);
            Assert.Equal(RowNames(2, 6), Shown());
            Assert.Equal(-200f, ((RectTransform)m_scroll.content.GetChild(0)).offsetMax.y, 3);
        }

        [Fact]
        public void JumpingPastEveryItem_LaysThemAllOutAgainFromTheFirstVisibleRow()
        {
            Build(50);

            ScrollTo(0, 2000);

            Assert.Equal(RowNames(20, 6), Shown());
        }

        [Fact]
        public void Horizontal_PlacesItemsLeftToRightAfterTheLeftPadding_AndRecyclesWhenScrollingRight()
        {
            Build(50, vertical: false, padding: new RectOffset(15, 15, 0, 0));
            // The viewport is 300 wide: ceil(300 / 100) + 1 = 4 items.
            Assert.Equal(RowNames(0, 4), Shown());
            Assert.Equal(115f, ((RectTransform)m_scroll.content.GetChild(1)).offsetMin.x, 3);
            Assert.Equal(5030f, m_scroll.content.rect.width, 3);

            ScrollTo(-250, 0);

            Assert.Equal(RowNames(2, 4), Shown());
        }

        [Fact]
        public void Clear_RemovesEveryItemAtOnce()
        {
            Build(50);

            m_pooled.Clear();

            Assert.Equal(0, m_scroll.content.childCount);
            EngineLoop.RunFrame();
            Assert.All(m_instantiated, go => Assert.True(go == null));
        }

        [Fact]
        public void NewModelProviderAfterStart_RecreatesTheItemsForItsRows()
        {
            Build(50);
            var fewer = new Rows(2);
            fewer[0].Title = "First"; fewer[1].Title = "Second";
            m_mutator.rows = fewer;

            m_pooled.ModelProvider = fewer;

            Assert.Equal(new[] { "First", "Second" }, Shown());
            Assert.Equal(200f, m_scroll.content.rect.height, 3);
        }

        [Fact]
        public void ViewportGrowing_InstantiatesTheExtraItemsItNowNeeds()
        {
            Build(50);

            ((RectTransform)m_scroll.transform).sizeDelta = new Vector2(300, 800);
            EngineLoop.RunFrame();

            Assert.Equal(RowNames(0, 9), Shown());
        }

        [Fact]
        public void ScrollRectOnBothAxes_FailsToStartAndCreatesNothing()
        {
            var errors = new List<string>();
            Application.LogCallback log = (message, stack, type) => { if (type == LogType.Exception || type == LogType.Error) errors.Add(message); };
            Application.logMessageReceived += log;
            try
            {
                var root = new GameObject("Scroll", typeof(RectTransform));
                var viewport = new GameObject("Viewport", typeof(RectTransform)).GetComponent<RectTransform>();
                viewport.SetParent(root.transform, false);
                var content = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
                content.SetParent(viewport, false);
                var scroll = root.AddComponent<ScrollRect>();
                scroll.viewport = viewport; scroll.content = content;
                var pooled = root.AddComponent<PooledScrollRect>();
                pooled.ItemPrefab = new GameObject("ItemPrefab", typeof(RectTransform)).GetComponent<RectTransform>();
                pooled.ItemMutator = m_mutator;
                pooled.ModelProvider = m_mutator.rows = new Rows(10);

                EngineLoop.RunFrame();

                Assert.Contains(errors, e => e.Contains("either vertical or horizontal"));
                Assert.Equal(0, content.childCount);
            }
            finally { Application.logMessageReceived -= log; }
        }

        [Fact]
        public void WithoutAMutator_NoItemsAreCreated_AndScrollingIsHarmless()
        {
            Build(50, withMutator: false);

            ScrollTo(0, 250);

            Assert.Equal(0, m_scroll.content.childCount);
            Assert.Empty(m_mutator.calls);
        }
    }
}

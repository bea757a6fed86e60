// Stand-in for the Unity engine: RectTransform (anchors, pivot, sizeDelta; the rect computed from them and the parent's rect).
using System;

namespace UnityEngine
{
    public sealed partial class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_SizeDelta = new Vector2(100f, 100f), m_Pivot = new Vector2(0.5f, 0.5f);

        public RectTransform() { }

        Vector2 ParentSize => m_Parent is RectTransform p ? p.rect.size : Vector2.zero;
        /// <summary>Where the anchors put the pivot inside the parent's rect (in the parent's local space).</summary>
        Vector2 AnchorReference
        {
            get
            {
                if (!(m_Parent is RectTransform p)) return Vector2.zero;
                Rect pr = p.rect;
                return new Vector2(pr.x + pr.width * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x),
                                   pr.y + pr.height * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y));
            }
        }

        /// <summary>
        /// Only localPosition is stored, and anchoredPosition is worked out from it and the
        /// parent's current rect. Resizing the parent therefore keeps the child's localPosition and
        /// shifts its anchoredPosition, whereas Unity keeps anchoredPosition and moves the child.
        /// Example: a centre-pivot parent widening from 200 to 300 moves AnchorReference.x for a
        /// child anchored at x = 1 from 100 to 150, so its anchoredPosition.x drops by 50.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { Vector2 r = AnchorReference; return new Vector2(localPosition.x - r.x, localPosition.y - r.y); }
            set { Vector2 r = AnchorReference; localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
            set { anchoredPosition = new Vector2(value.x, value.y); localPosition = new Vector3(localPosition.x, localPosition.y, value.z); }
        }
        public Vector2 anchorMin { get => m_AnchorMin; set => KeepAnchored(() => m_AnchorMin = value); }
        public Vector2 anchorMax { get => m_AnchorMax; set => KeepAnchored(() => m_AnchorMax = value); }
        public Vector2 pivot { get => m_Pivot; set => KeepAnchored(() => m_Pivot = value); }
        public Vector2 sizeDelta { get => m_SizeDelta; set { if (m_SizeDelta == value) return; m_SizeDelta = value; hasChanged = true; DimensionsChanged(); } }

        void KeepAnchored(Action change) { Vector2 a = anchoredPosition; Rect r = rect; change(); anchoredPosition = a; if (rect != r) DimensionsChanged(); }
        /// <summary>To this object, and on to each child whose rect follows its parent's size (anchors apart): a child of fixed size keeps its rect.</summary>
        void DimensionsChanged()
        {
            if (m_GameObject == null) return;
            m_GameObject.Notify("OnRectTransformDimensionsChange", false);
            foreach (Transform child in m_Children.ToArray()) if (child is RectTransform r && r.m_AnchorMin != r.m_AnchorMax) r.DimensionsChanged();
        }

        public Rect rect
        {
            get
            {
                Vector2 ps = ParentSize;
                float w = m_SizeDelta.x + (m_AnchorMax.x - m_AnchorMin.x) * ps.x, h = m_SizeDelta.y + (m_AnchorMax.y - m_AnchorMin.y) * ps.y;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get { Vector2 a = anchoredPosition; return new Vector2(a.x - m_SizeDelta.x * m_Pivot.x, a.y - m_SizeDelta.y * m_Pivot.y); }
            set
            {
                Vector2 cur = offsetMin, d = new Vector2(value.x - cur.x, value.y - cur.y), a = anchoredPosition;
                sizeDelta = new Vector2(m_SizeDelta.x - d.x, m_SizeDelta.y - d.y);
                anchoredPosition = new Vector2(a.x + d.x * (1f - m_Pivot.x), a.y + d.y * (1f - m_Pivot.y));
            }
        }
        public Vector2 offsetMax
        {
            get { Vector2 a = anchoredPosition; return new Vector2(a.x + m_SizeDelta.x * (1f - m_Pivot.x), a.y + m_SizeDelta.y * (1f - m_Pivot.y)); }
            set
            {
                Vector2 cur = offsetMax, d = new Vector2(value.x - cur.x, value.y - cur.y), a = anchoredPosition;
                sizeDelta = new Vector2(m_SizeDelta.x + d.x, m_SizeDelta.y + d.y);
                anchoredPosition = new Vector2(a.x + d.x * m_Pivot.x, a.y + d.y * m_Pivot.y);
            }
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4) { Debug.LogError("Calling GetLocalCorners with an array that is null or has less than 4 elements."); return; }
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            if (fourCornersArray == null || fourCornersArray.Length < 4) return;
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 ps = ParentSize;
            if (axis == Axis.Horizontal) sizeDelta = new Vector2(size - ps.x * (m_AnchorMax.x - m_AnchorMin.x), m_SizeDelta.y);
            else sizeDelta = new Vector2(m_SizeDelta.x, size - ps.y * (m_AnchorMax.y - m_AnchorMin.y));
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            bool vertical = edge == Edge.Top || edge == Edge.Bottom, end = edge == Edge.Top || edge == Edge.Right;
            float anchor = end ? 1f : 0f;
            Vector2 a = anchoredPosition;
            if (vertical) { m_AnchorMin.y = anchor; m_AnchorMax.y = anchor; m_SizeDelta.y = size; a.y = end ? -inset - size * (1f - m_Pivot.y) : inset + size * m_Pivot.y; }
            else { m_AnchorMin.x = anchor; m_AnchorMax.x = anchor; m_SizeDelta.x = size; a.x = end ? -inset - size * (1f - m_Pivot.x) : inset + size * m_Pivot.x; }
            anchoredPosition = a;
            DimensionsChanged();
        }

        /// <summary>
        /// Empty here because rect and anchoredPosition are recomputed from the stored fields on
        /// every read, so there is no cached layout to refresh.
        /// </summary>
        public void ForceUpdateRectTransforms() { }

        internal void CopyRectFrom(RectTransform src)
        {
            m_AnchorMin = src.m_AnchorMin; m_AnchorMax = src.m_AnchorMax; m_SizeDelta = src.m_SizeDelta; m_Pivot = src.m_Pivot;
        }
    }
}

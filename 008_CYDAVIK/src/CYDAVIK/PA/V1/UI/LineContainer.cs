/*
 * Draws one data series as a polyline of UI Images. Create sets the horizontal scale, the caller
 * fills m_points and then calls Draw once. Draw walks the points newest first, turns each date
 * into an x offset going left and each value into a height, and calls DrawLine for each pair.
 * DrawLine adds a rotated bar with a dot at its start. Awake must have cached the RectTransform
 * before Draw runs, because DrawLine measures against it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class LineContainer : MonoBehaviour
    {
        public static readonly String PREFAB_NAME = "LinesContainer";

        [SerializeField] public Color m_color = Color.red;
        [SerializeField] public float m_thikness = 2.0f;
        [SerializeField] private Sprite m_dotSprite;
        private RectTransform cachedTransform;
        public float stepSize
        {
            get { return m_stepSize; }
        }

        /// <summary>
        /// Pixel width of one month, 50 unless Create overwrites it with the graph's step size.
        /// </summary>
        private float m_stepSize = 50.0f;
        /// <summary>
        /// The dictionary's comparer decides the drawing order; LineGraph assigns a dictionary with
        /// a descending comparer, so Draw visits the newest date first.
        /// </summary>
        [SerializeField] public SortedDictionary<DateTime, float> m_points = new SortedDictionary<DateTime, float>();

        void Awake()
        {
            cachedTransform = GetComponent<RectTransform>();
        }

        public static LineContainer Create(Transform parent, float stepSize)
        {
            var go = Instantiate(ResultGraph.LoadFromResources(PREFAB_NAME));
            var target = go.GetComponent<LineContainer>();
            go.transform.SetParent(parent, false);
            target.m_stepSize = stepSize;

            return target;
        }

        public void Draw()
        {
            Vector2 lastPoint = Vector2.zero;
            Vector2 currentPoint = Vector2.zero;
            DateTime previousDate = DateTime.MinValue;
            float positionX = 0f;
            // Pixels per day, taking about 365/12 days per month; with stepSize 50 that is 600/365
            // ≈ 1.644.
            float KOEF = (stepSize * 12.0f) / 365f;
            RectTransform rectTransform = GetComponent<RectTransform>();
            bool isFirstDraw = true;
            float addedHeight = 0f;
            foreach (var item in m_points)
            {
                // The first (newest) point measures from the last day of its own month. 15 March
                // gives 31 March, so with stepSize 50 it lands 16 × 1.644 ≈ 26.3 px left of zero,
                // and a 15 February point lands a further 28 days, at about −72.3.
                if (previousDate == DateTime.MinValue)
                {
                    var currentDate = item.Key;
                    previousDate = currentDate.AddDays(DateTime.DaysInMonth(item.Key.Year, item.Key.Month) - item.Key.Day);
                }
                // previousDate is never earlier than the current key when iterating newest first,
                // so positionX only moves left (negative x).
                positionX -= KOEF * (float)(previousDate - item.Key).TotalDays;

                currentPoint.x = positionX;
                currentPoint.y = item.Value;

                // A segment needs two points, so the first point only records lastPoint; each
                // later point draws from the newer point to itself, putting that segment's dot on
                // the newer point.
                if (!isFirstDraw)
                {
                    DrawLine(lastPoint, currentPoint, m_color, m_thikness);
                }
                isFirstDraw = false;
                addedHeight += currentPoint.y;

                previousDate = item.Key;
                lastPoint = currentPoint;
            }
            // After the loop lastPoint equals currentPoint, so this draws a zero-length segment
            // whose dot marks the oldest point; n points therefore give n dots and n−1 visible
            // segments. With no points it still draws one dot at x 0, on the rect's lower edge.
            DrawLine(lastPoint, currentPoint, m_color, m_thikness);
            // The container's height grows by the sum of all point values.
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, rectTransform.sizeDelta.y + addedHeight);
        }

        /// <summary>
        /// Adds one line segment as a child Image, plus a dot at the segment's start. x is used as
        /// given, in pixels from the parent's lower-left corner. y is a 0–1 value mapped onto the
        /// container's height.
        /// </summary>
        void DrawLine(Vector3 from, Vector3 to, Color color, float thikness)
        {
            var cachRect = cachedTransform.rect;
            cachRect.x += cachedTransform.localPosition.x;
            cachRect.y -= cachedTransform.localPosition.y;
            // Mathf.Lerp clamps t to 0–1, so values outside that range stick to the lower or upper
            // edge: 0 maps to the shifted rect.y and 1 to rect.height.
            from.y = Mathf.Lerp(cachRect.y, cachRect.height, from.y);
            to.y = Mathf.Lerp(cachRect.y, cachRect.height, to.y);

            // The length and angle are taken after the y mapping, so the bar follows the on-screen
            // slope, not the raw value slope.
            float distance = Vector2.Distance(from, to);
            var difference = (to - from).normalized;
            float angle = Mathf.Atan2(difference.y, difference.x);
            angle = Mathf.Rad2Deg * angle;

            // Create line
            GameObject lineGo = new GameObject();
            lineGo.transform.SetParent(cachedTransform);
            lineGo.transform.localScale = Vector3.one;
            lineGo.transform.localPosition = Vector3.zero;
            Image imageLine = lineGo.AddComponent<Image>();
            imageLine.color = color;
            RectTransform rectTransLine = lineGo.GetComponent<RectTransform>();
            // The bar is anchored at the parent's lower-left corner and pivots at its left middle.
            // Its rect runs from `from` for `distance` pixels, thickness/2 above and below, and
            // rotating it about the pivot points it at `to`.
            rectTransLine.pivot = new Vector2(0f, 0.5f);
            rectTransLine.anchorMin = Vector2.zero;
            rectTransLine.anchorMax = Vector2.zero;
            Vector2 offsetMin = from;
            offsetMin.y -= thikness / 2f;
            rectTransLine.offsetMin = offsetMin;
            Vector2 offsetMax = from;
            offsetMax.y += thikness / 2f;
            offsetMax.x += distance;
            rectTransLine.offsetMax = offsetMax;
            rectTransLine.localEulerAngles = new Vector3(0, 0, angle);

            // Create a dot
            GameObject dotGo = new GameObject();
            // The dot is parented to the bar and anchored at the bar's left middle, so it sits
            // exactly on `from` and turns with the segment.
            dotGo.transform.SetParent(rectTransLine);
            dotGo.transform.localScale = Vector3.one;
            dotGo.transform.localPosition = Vector3.zero;
            Image imageDot = dotGo.AddComponent<Image>();
            imageDot.sprite = m_dotSprite;
            imageDot.color = color;
            RectTransform rectTransDot = dotGo.GetComponent<RectTransform>();
            rectTransDot.pivot = new Vector2(0.5f, 0.5f);
            rectTransDot.sizeDelta = new Vector2(10.1f, 10.1f);
            rectTransDot.anchorMin = new Vector2(0f, 0.5f);
            rectTransDot.anchorMax = new Vector2(0f, 0.5f);
            rectTransDot.anchoredPosition = new Vector2(0f, 0f);
        }
    }
}

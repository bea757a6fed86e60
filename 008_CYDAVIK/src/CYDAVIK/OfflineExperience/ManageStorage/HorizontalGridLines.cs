/*
 * Lays out evenly spaced horizontal lines over a grid at start-up. It forces a layout rebuild so
 * the content height is current, then works out how many 166-unit rows fit. It then clones the
 * prefab line that many times under the prefab's own parent, each copy one step lower than the
 * last.
 */
namespace CYDAVIK.OfflineExperience.ManageStorage
{
    using UnityEngine;
    using UnityEngine.UI;

    public class HorizontalGridLines : MonoBehaviour
    {
        private const float LINE_SPACING = 166f;

        public RectTransform horizontalLinePrefab;
        public RectTransform gridContent;

        public void Start()
        {
            SetHorizontalLines();
        }

        private void SetHorizontalLines()
        {
            // Rebuilding the parent first makes gridContent.sizeDelta.y reflect the current
            // content rather than a stale size.
            LayoutRebuilder.ForceRebuildLayoutImmediate(gridContent.parent.GetComponent<RectTransform>());

            float lineNumber = gridContent.sizeDelta.y + horizontalLinePrefab.anchoredPosition.y;
            lineNumber = lineNumber / LINE_SPACING;
            // The clamp keeps at least 4, and the loop's +1 makes at least 5 copies. For example,
            // height 800 with prefab y -30 gives 770 / 166 ≈ 4.64, so index runs 0 to 5 and makes
            // 6 lines.
            lineNumber = Mathf.Clamp(lineNumber, 4f, float.MaxValue);

            for (int index = 0; index < lineNumber + 1f; index++)
            {
                RectTransform horizontalLine = Instantiate(horizontalLinePrefab);
                horizontalLine.SetParent(horizontalLinePrefab.parent);
                horizontalLine.localScale = Vector3.one;
                Vector2 pos = horizontalLinePrefab.anchoredPosition;
                pos.y -= LINE_SPACING * index;
                horizontalLine.anchoredPosition = pos;
                // Zeroing both x offsets pins the copy's left and right edges to its anchors.
                horizontalLine.offsetMin = new Vector2(0, horizontalLine.offsetMin.y);
                horizontalLine.offsetMax = new Vector2(0, horizontalLine.offsetMax.y);
                horizontalLine.gameObject.name = "HorizontalLine" + (index + 1);
            }
        }
    }
}

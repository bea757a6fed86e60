/*
 * Brings a new UI panel to the front of its siblings, makes it fill its anchors at unit scale, and
 * flattens its local depth to zero.
 */
using UnityEngine;

namespace CYDAVIK.Assessments.Utils
{
    public static class GameObjectExtension
    {
        public static void NormalizeNewPanel(this GameObject panel)
        {
            panel.transform.SetAsLastSibling();
            var rectTransform = panel.GetComponent<RectTransform>();
            rectTransform.localScale = Vector3.one;
            // With both offsets at zero the panel's edges sit on its anchors, so it fills its
            // parent only when the anchors stretch to the parent's corners.
            rectTransform.offsetMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;
            rectTransform.transform.localPosition = new Vector3(rectTransform.transform.localPosition.x, rectTransform.transform.localPosition.y, 0);
        }

    }
}

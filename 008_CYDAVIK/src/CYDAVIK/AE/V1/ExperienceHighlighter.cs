/*
 * Static helpers that add an ImageHighlight or TextHighlight component to a parent for its first
 * masked image or first TextMeshPro text. After a short delay run by a MovementEffects coroutine,
 * they move the created highlight object under the parent as its first child and deactivate it.
 * Each helper returns the new component, or null when nothing suitable is found under the parent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MovementEffects;

namespace CYDAVIK.AE.V1 {
    public static class ExperienceHighlighter {

        public static ImageHighlight AddHighlighter(Transform parent, Sprite imageForHighliter) {
            // Searches the parent and its descendants for the first Mask; that Mask's own Image is
            // the one to highlight.
            Mask parentMask = parent.GetComponentInChildren<Mask>();
            Image maskedImage = null;
            if (parentMask != null) {
                maskedImage = parentMask.GetComponent<Image>();
            }

            if (maskedImage != null) {
                ImageHighlight highLighter = parent.gameObject.AddComponent<ImageHighlight>();
                highLighter.m_imageToHighlight = imageForHighliter;

                Image newHighlight = highLighter.Create(maskedImage.transform.gameObject);
                // Reparenting waits 0.25 s on the Timing scheduler instead of happening at once.
                Timing.RunCoroutine(SetParentHighlight(parent, newHighlight.transform));

                return highLighter;
            }

            return null;
        }

        public static IEnumerator<float> SetParentHighlight(Transform parent, Transform highlight) {
            yield return Timing.WaitForSeconds(.25f);

            // Unity's null check is also true for objects destroyed during the wait, so a
            // highlight that no longer exists is skipped.
            if (parent != null && highlight != null) {
                highlight.SetParent(parent, true);
                // As the first sibling, the highlight is drawn before the parent's other children,
                // so it sits behind them in uGUI.
                highlight.SetSiblingIndex(0);
                highlight.gameObject.SetActive(false);
            }
        }


        public static TextHighlight AddTextHighlighter(Transform parent,
                                     TextHighlight.HighlightMode textHighlightMode, Color textHighlightColor) {
            // Uses the first TextMeshPro text found in the parent or its descendants.
            TextMeshProUGUI textToHighlight = parent.GetComponentInChildren<TextMeshProUGUI>();
            if (textToHighlight != null) {
                TextHighlight highLighter = parent.gameObject.AddComponent<TextHighlight>();
                highLighter.Create(textToHighlight, textHighlightMode, textHighlightColor, Vector2.zero, 0, 0);
                // The transform passed is the parent itself.
                Timing.RunCoroutine(SetParentTextHighlight(parent.gameObject.gameObject.transform, highLighter));
                return highLighter;
            }

            return null;
        }

        /// <summary>
        /// Waits 0.1 s, then also requires the highlighter's m_highlightersTransform to exist
        /// before moving it.
        /// </summary>
        public static IEnumerator<float> SetParentTextHighlight(Transform parent, TextHighlight targetHighlight) {
            yield return Timing.WaitForSeconds(0.1f);

            if (parent != null && targetHighlight != null && targetHighlight.m_highlightersTransform != null) {
                targetHighlight.m_highlightersTransform.SetParent(parent, true);
                targetHighlight.m_highlightersTransform.SetSiblingIndex(0);
                targetHighlight.m_highlightersTransform.gameObject.SetActive(false);
            }
        }
    }
}

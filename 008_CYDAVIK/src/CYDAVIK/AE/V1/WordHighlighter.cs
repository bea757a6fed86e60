/*
 * Keeps one highlight image per TextMeshPro word index and runs a None/Hovered/Clicked state
 * machine over them. Each image is created lazily from a Resources prefab placed behind the text.
 * SetHighlightState recolours an image, runs Timing coroutines that grow it with an overshoot or
 * shrink it to zero, and raises WordSelected when a word becomes clicked or stops being clicked.
 * Positions and sizes come from the text's textInfo plus its local offset and padding, and every
 * highlight shares one height taken from the tallest line.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using UnityEngine.UI;
using MovementEffects;

using System.Collections;
using System;
using System.Linq;

namespace CYDAVIK.AE.V1
{
    public class WordHighlighter
    {
        [Flags]
        public enum HighlightState
        {
            None = 0,
            Hovered = 1,
            Clicked = 2
        }
        /// <summary>
        /// Each grow or shrink phase and each colour cross-fade lasts this long. LerpIn runs two
        /// phases, about 0.25 s in total.
        /// </summary>
        public const float TransitionTime = 0.125f;
        /// <summary>
        /// The overshoot added to both width and height: a target of (80, 40) first grows to (96,
        /// 56).
        /// </summary>
        private const float BounceSize = 16;

        private readonly TextMeshProUGUI _textMesh;
        private readonly float _tranistionTime;
        private readonly Vector2 _padding;
        /// <summary>
        /// Computed lazily and shared by every highlight; it is recomputed only while it is still 0
        /// or less.
        /// </summary>
        private float _height;
        /// <summary>
        /// These offsets are taken once, at construction, from the text's local position. They move
        /// text-local coordinates into the parent's space, where the highlights live, so a text
        /// moved later makes highlights use stale offsets.
        /// </summary>
        private float _xOffset;
        private float _yOffset;
        private float _zOffset;

        private Color _clearColor;
        private Color _hoverColor;
        private Color _selectedColor;

        public event Action<int, bool> WordSelected;
        /// <summary>
        /// Lists the keys whose state is exactly Clicked.
        /// </summary>
        public IEnumerable<int> SelectedIndecies =>
            _wordHighlights.Where(pair => pair.Value.State == HighlightState.Clicked).Select(pair => pair.Key);

        private readonly Dictionary<int, HighlightElement> _wordHighlights =
            new Dictionary<int, HighlightElement>();

        public WordHighlighter(TextMeshProUGUI textMesh, Vector2 padding, 
            Color clearColor, Color hoverColor, Color selectedColor)
        {
            _textMesh = textMesh;
            _padding = padding;

            _clearColor = clearColor;
            _hoverColor = hoverColor;
            _selectedColor = selectedColor;

            _xOffset = _textMesh.transform.localPosition.x;
            _yOffset = _textMesh.transform.localPosition.y;
            _zOffset = _textMesh.rectTransform.localPosition.z;
        }

        private void OnWordSelected(int index, bool selectedState)
        {
            WordSelected?.Invoke(index, selectedState);
        }

        /// <summary>
        /// Creates the highlight on first request and places it only then, so later layout changes
        /// do not move it. It starts with the clear colour.
        /// </summary>
        public HighlightElement GetHighlight(int wordIndex)
        {
            if (_height <= 0) { DetermineHeight(); }
            if (!_wordHighlights.ContainsKey(wordIndex))
            {
                HighlightElement hightlight = new HighlightElement
                {
                    GameObject = CreateHighlight()
                };

                hightlight.Image = hightlight.GameObject.GetComponent<Image>();
                hightlight.Color = _clearColor;

                Rect boundingRect = GetBoundingRect(wordIndex);

                // Its x is the midpoint of the word's left and right edges, and its y is the
                // middle of the word's line.
                hightlight.GameObject.GetComponent<RectTransform>().localPosition = 
                    new Vector3(boundingRect.x, boundingRect.y, _zOffset);

                _wordHighlights.Add(wordIndex, hightlight);
            }
            return _wordHighlights[wordIndex]; 
        }

        public Vector2 GetSize(int wordIndex)
        {
            if (_height <= 0) { DetermineHeight(); }
            Rect boundingRect = GetBoundingRect(wordIndex);
            return new Vector2(boundingRect.width, boundingRect.height);
        }

        /// <summary>
        /// Allowed moves: Clicked only to None (shrink); Hovered to Clicked (recolour) or None
        /// (shrink); None to Clicked or Hovered (grow). Any other request is ignored; for example,
        /// Clicked to Hovered does nothing, so a press keeps a selection.
        /// </summary>
        public void SetHighlightState(int wordIndex, HighlightState nextState)
        {
            var highlight = GetHighlight(wordIndex);

            if (highlight.State == HighlightState.Clicked)
            {
                // A clicked highlight can only be cleared.
                if (nextState == HighlightState.None)
                {
                    WordSelected(wordIndex, false);

                    highlight.State = nextState;
                    highlight.Color = _clearColor;
                    Timing.RunCoroutine(LerpOut(highlight));
                }
            }
            else if (highlight.State == HighlightState.Hovered)
            {
                // From Hovered the image has already grown, so a click only recolours it.
                if (nextState == HighlightState.Clicked)
                {
                    WordSelected(wordIndex, true);
                    highlight.Color = _selectedColor;
                    highlight.State = nextState;
                }

                if (nextState == HighlightState.None)
                {
                    highlight.State = nextState;
                    highlight.Color = _clearColor;
                    Timing.RunCoroutine(LerpOut(highlight));
                }
            }
            else if (highlight.State == HighlightState.None)
            {
                if (nextState == HighlightState.Clicked)
                {
                    WordSelected(wordIndex, true);
                    highlight.Color = _selectedColor;
                    highlight.State = nextState;
                    Timing.RunCoroutine(LerpIn(highlight, GetSize(wordIndex)));
                }

                if (nextState == HighlightState.Hovered)
                {
                    highlight.Color = _hoverColor;
                    highlight.State = nextState;
                    Timing.RunCoroutine(LerpIn(highlight, GetSize(wordIndex)));
                }
            }
        }

        public void ClearAllSelections() 
        {
            ClearAllWithState(HighlightState.Hovered | HighlightState.Clicked);
        }

        /// <summary>
        /// HasFlag checks that the element's state bits are inside the mask: Hovered|Clicked (3)
        /// passes a Clicked (2) element. A None element (0) always passes, but moving None to None
        /// does nothing. Enumerating Keys is fine here because SetHighlightState only looks up keys
        /// that already exist.
        /// </summary>
        public void ClearAllWithState(HighlightState highlightStateFlags)
        {
            foreach (int key in _wordHighlights.Keys)
            {
                if (highlightStateFlags.HasFlag(_wordHighlights[key].State))
                {
                    SetHighlightState(key, HighlightState.None);
                }
            }
        }

        public void ClearAllHoverStates() { ClearAllWithState(HighlightState.Hovered); }

        private GameObject CreateHighlight()
        {
            // Parented to the text's parent as the first sibling, so it draws behind the text.
            // Scale is reset to one after reparenting.
            GameObject highlight = UnityEngine.Object.Instantiate(Resources.Load("AssessmentExperience/Highlightfill") as GameObject);
            highlight.transform.SetParent(_textMesh.transform.parent);
            highlight.transform.SetAsFirstSibling();
            highlight.transform.localScale = Vector3.one;
            return highlight;
        }

        private Rect GetBoundingRect(int wordIndex)
        {
            float yPos = GetYPosition(wordIndex);
            float width = GetWidth(wordIndex, out float left, out float right);
            // Rect.x holds the centre x, not the left edge as Rect normally implies.
            return new Rect((left + right) / 2, yPos, width, _height);
        }

        /// <summary>
        /// The height is the tallest line plus the vertical padding; lines of 36 and 40 with
        /// padding y 15 give 55.
        /// </summary>
        private void DetermineHeight()
        {
            float maxHeight = 0;

            foreach (TMP_LineInfo line in _textMesh.textInfo.lineInfo)
            {
                if (maxHeight < line.lineHeight) { maxHeight = line.lineHeight; }
            }
            _height = maxHeight + _padding.y;
        }

        /// <summary>
        /// Starts from zero size and grows to target plus overshoot over one TransitionTime, then
        /// settles to the target over another. Vector2.Lerp clamps t, so a long last frame cannot
        /// overshoot, and the final assignment sets the exact size.
        /// </summary>
        private IEnumerator<float> LerpIn(HighlightElement element, Vector2 targetSize)
        {
            RectTransform rectTransform = element.GameObject.GetComponent<RectTransform>();
            rectTransform.sizeDelta = Vector2.zero;

            var startSize = rectTransform.sizeDelta;
            var bounceSize = targetSize + Vector2.one * BounceSize;

            float timeElapsed = 0;
            while (timeElapsed < TransitionTime)
            {
                timeElapsed += Time.deltaTime;
                rectTransform.sizeDelta = Vector2.Lerp(startSize, bounceSize, timeElapsed / TransitionTime);
                yield return 0;
            }


            timeElapsed = 0;

            startSize = rectTransform.sizeDelta;

            while (timeElapsed < TransitionTime)
            {
                timeElapsed += Time.deltaTime;
                rectTransform.sizeDelta = Vector2.Lerp(startSize, targetSize, timeElapsed / TransitionTime);
                yield return 0;
            }
            rectTransform.sizeDelta = targetSize;
        }

        /// <summary>
        /// Shrinks from the current size, whatever it is, down to zero over one TransitionTime.
        /// </summary>
        private IEnumerator<float> LerpOut(HighlightElement element)
        {
            RectTransform rectTransform = element.GameObject.GetComponent<RectTransform>();
            Vector2 startSize = rectTransform.sizeDelta;
            float timeElapsed = 0;
            while (timeElapsed < TransitionTime)
            {
                timeElapsed += Time.deltaTime;
                rectTransform.sizeDelta = Vector2.Lerp(startSize, Vector2.zero, timeElapsed / TransitionTime);
                yield return 0;
            }
            rectTransform.sizeDelta = Vector2.zero;
        }

        private float GetYPosition(int wordIndex)
        {
            TMP_WordInfo word = _textMesh.textInfo.wordInfo[wordIndex];
            float max = 0, min = 0;

            int i = 0;

            TMP_LineInfo line;
            do
            {
                line = _textMesh.textInfo.lineInfo[i];
                i++;
            } while (line.lastCharacterIndex < word.firstCharacterIndex);
            max = line.lineExtents.max.y;
            min = line.lineExtents.min.y;
            // Returns the midpoint of the line's vertical extents, shifted into the parent's
            // space.
            return ((max + min) / 2) + _yOffset;
        }

        private float GetWidth(int wordIndex, out float left, out float right)
        {
            var charInfo = _textMesh.textInfo.characterInfo;
            var words = _textMesh.textInfo.wordInfo;

            left = charInfo[words[wordIndex].firstCharacterIndex].bottomLeft.x + _xOffset;
            right = charInfo[words[wordIndex].lastCharacterIndex].bottomRight.x + _xOffset;
            // Width runs from the first character's bottomLeft.x to the last character's
            // bottomRight.x, plus horizontal padding: left 10, right 70 and padding 5 give 65.
            return Mathf.Abs(right - left) + _padding.x;
        }

        public class HighlightElement
        {
            private DG.Tweening.Tweener _tweener;

            public GameObject GameObject;
            public Image Image;
            public HighlightState State;

            public Color Color
            {
                get { return Image.color; }
                // CrossFadeColor tints the Image's canvas renderer over TransitionTime, ignoring
                // time scale and including alpha, rather than assigning Image.color.
                set { Image.CrossFadeColor(value, TransitionTime, false, true); }
            }
        }

    }
}

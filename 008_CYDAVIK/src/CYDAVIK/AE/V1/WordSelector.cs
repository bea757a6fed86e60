/*
 * Turns pointer input on a TextMeshPro label into word highlights. Pressing over a word hovers it;
 * releasing over a word toggles its clicked state. Leaving the label, or releasing the mouse
 * button anywhere, clears hover states. Awake builds the WordHighlighter from the serialized
 * colours and padding, and the WordSelected event forwards subscriptions straight to that
 * highlighter.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.AE.V1
{
    public class WordSelector : MonoBehaviour, IPointerDownHandler,
     IPointerExitHandler, IPointerUpHandler
    {
        private TextMeshProUGUI _textMesh;

        private WordHighlighter _highLighter;

        [SerializeField]
        private Camera _camera;

        /// <summary>
        /// The left button's state on the previous frame, used to detect the frame it is released.
        /// </summary>
        private bool _lastMouseInput;

        [SerializeField]
        private Color _clearColor = Color.clear;

        [SerializeField]
        private Color _highlightColor = Color.cyan;

        [SerializeField]
        private Color _selectedColor = Color.cyan;

        [SerializeField]
        private Vector2 _padding = new Vector2(5, 15);

        /// <summary>
        /// Add and remove go straight to _highLighter, so subscribers must attach after this
        /// component's Awake has run.
        /// </summary>
        public event Action<int, bool> WordSelected
        {
            add { _highLighter.WordSelected += value; }
            remove { _highLighter.WordSelected -= value; }
        }

        private void Awake()
        {
            _textMesh = GetComponent<TextMeshProUGUI>();
            _highLighter = new WordHighlighter(
                _textMesh, _padding, _clearColor, _highlightColor, _selectedColor);
        }

        private void Update()
        {
            bool mouseZero = Input.GetMouseButton(0);
            // Only the held-to-released edge clears hovers, which also covers releases outside the
            // label.
            if (_lastMouseInput != mouseZero)
            {
                if (mouseZero == false)
                {
                    _highLighter.ClearAllHoverStates();
                }
            }
            _lastMouseInput = mouseZero;
        }

        private int GetWordIndex()
        {
            if (_camera == null)
            {
                _camera = _textMesh.canvas.worldCamera;
            }
            // Returns -1 when no word is under Input.mousePosition.
            return TMP_TextUtilities.FindIntersectingWord(_textMesh, Input.mousePosition, _camera);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _highLighter.ClearAllHoverStates();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            int i = GetWordIndex();
            if (i != -1)
            {
                var element = _highLighter.GetHighlight(i);
                // A word that is already clicked is left alone on press, so it stays selected
                // until release toggles it.
                if (element.State != WordHighlighter.HighlightState.Clicked)
                {
                    _highLighter.SetHighlightState(i, WordHighlighter.HighlightState.Hovered);
                }
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            int wordIndex = GetWordIndex();
            if (wordIndex != -1)
            {
                var element = _highLighter.GetHighlight(wordIndex);
                if (element.State != WordHighlighter.HighlightState.Clicked)
                {
                    // Not clicked becomes Clicked (growing from None, recolouring from Hovered);
                    // Clicked becomes None.
                    _highLighter.SetHighlightState(wordIndex, WordHighlighter.HighlightState.Clicked);
                }
                else { _highLighter.SetHighlightState(wordIndex, WordHighlighter.HighlightState.None); }
            }
        }

        public void ClearSelections()
        {
            _highLighter.ClearAllSelections();
        }
    }
}

/*
 * Draws rectangles behind a TextMeshPro label, either one per word, one per line, or one per line
 * of the whole text, and fades them in and out with DOTween. Create or Show builds them: the draw
 * methods read the label's textInfo and place every rectangle under one stretched "Highlighters"
 * child, whose CanvasGroup alpha drives the fade. AnimateIn and AnimateOut chain through their
 * completion callbacks. Those callbacks add each fade time to m_duration and use m_isLoopNeed,
 * m_stillTime and m_isShowed to decide whether to start the next fade. AutoDestroy removes the
 * images and the container.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

namespace CYDAVIK.AE.V1
{
    public class TextHighlight : MonoBehaviour
    {
        public enum HighlightMode
        {
            Full,
            Line,
            Word
        }

        /// <summary>
        /// Measured in accumulated fade time, not wall-clock time: m_duration grows by m_fadeIn or
        /// m_fadeOut each time a fade completes, and the cycle winds down once it reaches this
        /// value.
        /// </summary>
        public float m_stillTime = 0f;          // if set, highlight loop will not stop forever, instead animate out after x second
        public bool m_isLoop = false;           // loop highlight
        public float m_fadeIn = 1f;               // fade in time
        public float m_fadeOut = 1f;             // fade out time
        public Vector2 m_highlightSize = new Vector2(10f, 10f);

        // current control status
        private bool m_isAnimationNeed = true;                      // is animate needed
        private bool m_isShowed = false;                            // is highlight showed
        private bool m_isLoopNeed = false;                          // is loop needed
        /// <summary>
        /// Only Create changes this in the shown code, so a component shown without Create draws
        /// word highlights.
        /// </summary>
        private HighlightMode m_highlightMode = HighlightMode.Word;          // highlight mode

        // runtime temp param
        private float m_duration = 0f;                              // show setting time
        private Color m_highlightColor = new Color();

        public TextMeshProUGUI m_textMesh { get; set; }          // text mesh component to calculate rectTransform
        public Vector2 m_Offset { get; set; }

        // transforms and components
        public Transform m_highlightersTransform;               // all highlighters
        private RectTransform m_textTransform;                  // text mesh transform
        /// <summary>
        /// DrawCharacters uses this to turn textInfo's local character coordinates into world
        /// points. Create and Show set it to the label's RectTransform before any drawing.
        /// </summary>
        private RectTransform m_highlightTransform;             // create highlighters container transform 
        /// <summary>
        /// Filled by DrawRect with every rectangle image. Show draws only while this is empty, and
        /// AutoDestroy empties it.
        /// </summary>
        public List<Image> m_highlightImages { get; set; }             // references of highlighters

        // line renderer and groups
        CanvasGroup m_highlightersGroup;                            // all highlighters parent groups
        private LineRenderer lineRenderer { get; set; }

        // API for non-alive object, can avoid GetComponent
        public void Create(TextMeshProUGUI textMesh, HighlightMode mode, Color color, Vector2 offset, float fadeIn = 0f, float fadeOut = 0f)
        {
            // All fields are set before Setup, because the draw methods read the mode, the colour
            // and m_highlightTransform. Create leaves the highlights at alpha 0 until Show runs.
            m_textMesh = textMesh;
            m_highlightMode = mode;
            m_highlightColor = color;
            m_Offset = offset;
            m_fadeIn = fadeIn;
            m_fadeOut = fadeOut;
            m_highlightImages = new List<Image>();
            m_highlightTransform = textMesh.rectTransform;

            Setup();
        }

        void Setup()
        {
            // Forces a mesh rebuild so textInfo holds the current character, word and line data
            // before the draw methods read it.
            m_textMesh.ForceMeshUpdate(false);
            if (m_textMesh.text != null)
            {
                switch (m_highlightMode)
                {
                    case HighlightMode.Full:
                        // DrawCharacters clamps the end index to characterCount - 1, so a string
                        // length larger than the parsed character count does not overrun.
                        DrawCharacters(0, m_textMesh.text.Length - 1, m_textMesh);
                        break;

                    case HighlightMode.Line:
                        DrawLines(m_textMesh);
                        break;

                    case HighlightMode.Word:
                        DrawWords(m_textMesh);
                        break;

                    default:
                        break;
                }
            }
        }

        #region HighLight Drawing
        /// <summary>
        /// Builds one Image anchored and pivoted at top-left, placed at tl and sized by br - tl,
        /// with y negated because y grows upward. Fixed pads are then added. Example: tl (100, 50)
        /// and br (160, 20) give position (100, 52) and size (60, 30) → (62, 40). The fill comes
        /// from m_highlightColor.
        /// </summary>
        private Transform DrawRect(Vector3 tl, Vector3 br, Color color)
        {
            GameObject cube = new GameObject("HighlightArea");

            Transform t = cube.transform;
            t.transform.localScale = Vector3.one;

            Image image = cube.AddComponent<Image>();
            RectTransform rectTrans = image.GetComponent<RectTransform>();

            rectTrans.anchorMin = new Vector2(0, 1);
            rectTrans.anchorMax = new Vector2(0, 1);
            rectTrans.pivot = new Vector2(0, 1);

            Vector2 pos = tl;
            pos.y += 2;
            Vector2 sizeDelta = br - tl;
            sizeDelta.y *= -1;

            sizeDelta.y += 10;
            sizeDelta.x += 2;
            rectTrans.anchoredPosition = pos;
            rectTrans.sizeDelta = sizeDelta;

            image.color = m_highlightColor;

            // insert Image into highlightImages
            m_highlightImages.Add(image);

            return rectTrans;
        }


        /// <summary>
        /// Of the four corners, only tl and br shape the rectangle.
        /// </summary>
        private Transform DrawRect(Vector3 bl, Vector3 tl, Vector3 tr, Vector3 br, Color color)
        {
            return DrawRect(tl, br, color);
        }

        /// <summary>
        /// Makes one DrawCharacters call per TMP line, from its first to its last character index,
        /// so each line gets its own rectangle.
        /// </summary>
        private Transform DrawLines(TextMeshProUGUI text = null)
        {
            if (text == null) { text = m_textMesh; }

            TMP_TextInfo info = text.textInfo;
            // Makes sure the container exists and sets its alpha to 0 before any rectangle is
            // added.
            CreateGameObject(text.transform);

            for (int i = 0; i < info.lineCount; i++)
            {
                TMP_LineInfo line = info.lineInfo[i];
                Transform t = DrawCharacters(line.firstCharacterIndex, line.lastCharacterIndex, text);
                t.SetParent(m_highlightersTransform, true);
            }

            return m_highlightersTransform;
        }

        /// <summary>
        /// Makes one DrawCharacters call per TMP word. The gaps between words stay uncovered.
        /// </summary>
        private Transform DrawWords(TextMeshProUGUI text = null)
        {
            if (text == null) { text = m_textMesh; }

            TMP_TextInfo info = text.textInfo;
            CreateGameObject(text.transform);

            for (int i = 0; i < info.wordCount; i++)
            {
                TMP_WordInfo word = info.wordInfo[i];
                Transform t = DrawCharacters(word.firstCharacterIndex, word.lastCharacterIndex, text);
                t.SetParent(m_highlightersTransform, true);
            }

            return m_highlightersTransform;
        }

        private Transform DrawCharacters(int from, int to, TextMeshProUGUI text = null)
        {
            if (text == null) { text = m_textMesh; }

            CreateGameObject(text.transform);

            if (to >= text.textInfo.characterCount) { to = text.textInfo.characterCount - 1; }

            // Also catches empty text. With characterCount 0, `to` clamps to -1, so from 0 > -1
            // and nothing is drawn.
            if (from > to)
            {
                Debug.Log("Highlight start index greater than last");
                return m_highlightersTransform;
            }

            int charAmount = to - from + 1;
            TMP_CharacterInfo[] cInfo = new TMP_CharacterInfo[charAmount];
            // Copies the range into a zero-based array, so cInfo[0] is the character at `from`.
            System.Array.Copy(text.textInfo.characterInfo, from, cInfo, 0, charAmount);

            bool isFirstInLine = false;
            Vector3 bottomLeft = Vector3.zero;
            Vector3 topLeft = Vector3.zero;
            Vector3 topRight = Vector3.zero;
            Vector3 bottomRight = Vector3.zero;
            float maxTop = -Mathf.Infinity;
            float minBase = Mathf.Infinity;
            Color c = m_highlightColor;


            for (int i = 0; i < cInfo.Length; i++)
            {
                int index = i;
                TMP_CharacterInfo charInfo = cInfo[index];
                int lineNumber = charInfo.lineNumber;

                bool isVisible = index > text.maxVisibleCharacters
                                      || charInfo.lineNumber > text.maxVisibleLines
                                      || (text.overflowMode == TextOverflowModes.Page && charInfo.pageNumber + 1 != text.pageToDisplay) ? false : true;
                isVisible = true;

                // Updated before the run-start test, so the first character of each run also
                // counts toward the extents.
                maxTop = Mathf.Max(maxTop, charInfo.topLeft.y);
                minBase = Mathf.Min(minBase, charInfo.baseLine);

                // Marks the start of a run. Only the x values recorded here survive, because the y
                // values are later replaced by maxTop and minBase.
                if (!isFirstInLine && isVisible)
                {
                    isFirstInLine = true;
                    bottomLeft = new Vector3(charInfo.bottomLeft.x, charInfo.baseLine, 0);
                    topLeft = new Vector3(charInfo.bottomLeft.x, charInfo.topLeft.y, 0);

                    // A one-character range is closed here. Clearing isFirstInLine stops the
                    // last-character branch below from drawing the same rectangle a second time.
                    if (cInfo.Length == 1)
                    {
                        isFirstInLine = false;

                        // Converts local text coordinates to world points. The right edge is the
                        // current character's topRight.x, and top and bottom are the run's
                        // extremes.
                        topLeft = m_highlightTransform.TransformPoint(new Vector3(topLeft.x, maxTop, 0));
                        bottomLeft = m_highlightTransform.TransformPoint(new Vector3(bottomLeft.x, minBase, 0));
                        bottomRight = m_highlightTransform.TransformPoint(new Vector3(charInfo.topRight.x, minBase, 0));
                        topRight = m_highlightTransform.TransformPoint(new Vector3(charInfo.topRight.x, maxTop, 0));

                        Transform rect = DrawRect(bottomLeft, topLeft, topRight, bottomRight, c);
                        rect.SetParent(m_highlightersTransform, true);

                        // Zeroing local z after the world-space reparent keeps the rectangle on
                        // the container's plane.
                        Vector3 localPos = rect.localPosition;
                        localPos.z = 0;
                        rect.localPosition = localPos;
                    }
                }

                // If this is the last character in the array
                if (isFirstInLine && i == cInfo.Length - 1)
                {
                    isFirstInLine = false;

                    topLeft = m_highlightTransform.TransformPoint(new Vector3(topLeft.x, maxTop, 0));
                    bottomLeft = m_highlightTransform.TransformPoint(new Vector3(bottomLeft.x, minBase, 0));
                    bottomRight = m_highlightTransform.TransformPoint(new Vector3(charInfo.topRight.x, minBase, 0));
                    topRight = m_highlightTransform.TransformPoint(new Vector3(charInfo.topRight.x, maxTop, 0));

                    Transform rect = DrawRect(bottomLeft, topLeft, topRight, bottomRight, c);
                    rect.SetParent(m_highlightersTransform, true);

                    Vector3 localPos = rect.localPosition;
                    localPos.z = 0;
                    rect.localPosition = localPos;
                    // Required: the line-change test below reads cInfo[i + 1], which does not
                    // exist for the last element.
                    continue;
                }

                // If next character in the array is last character in the line
                if (isFirstInLine && (lineNumber != cInfo[i + 1].lineNumber))
                {
                    isFirstInLine = false;

                    // Closes the run at the current character, because the next character starts a
                    // different line.
                    topLeft = m_highlightTransform.TransformPoint(new Vector3(topLeft.x, maxTop, 0));
                    bottomLeft = m_highlightTransform.TransformPoint(new Vector3(bottomLeft.x, minBase, 0));
                    bottomRight = m_highlightTransform.TransformPoint(new Vector3(charInfo.topRight.x, minBase, 0));
                    topRight = m_highlightTransform.TransformPoint(new Vector3(charInfo.topRight.x, maxTop, 0));

                    Transform rect = DrawRect(bottomLeft, topLeft, topRight, bottomRight, c);
                    rect.SetParent(m_highlightersTransform, true);

                    Vector3 localPos = rect.localPosition;
                    localPos.z = 0;
                    rect.localPosition = localPos;

                    // reset for next line
                    maxTop = -Mathf.Infinity;
                    minBase = Mathf.Infinity;
                    continue;
                }
            }

            return m_highlightersTransform;
        }
        #endregion

        #region Control and Vars
        /// <summary>
        /// Lazily creates one "Highlighters" child stretched over the given parent. Its CanvasGroup
        /// fades every rectangle together, and repeated draws reuse it. Every call resets the group
        /// alpha to 0, even when the container already exists.
        /// </summary>
        private Transform CreateGameObject(Transform transform)
        {
            if (m_highlightersTransform == null)
            {
                GameObject highlighter = new GameObject("Highlighters");

                // With worldPositionStays false, the container keeps its local values relative to
                // the text.
                highlighter.transform.SetParent(transform, false);

                RectTransform rTransform = highlighter.AddComponent<RectTransform>();
                m_highlightersGroup = highlighter.AddComponent<CanvasGroup>();

                // set anchors, full sized
                rTransform.anchorMin = Vector2.zero;
                rTransform.anchorMax = Vector2.one;
                rTransform.sizeDelta = Vector2.zero;

                m_highlightersTransform = rTransform;
            }

            m_highlightersGroup.alpha = 0f;

            return m_highlightersTransform;
        }

        private void Clear()
        {
            // Destroying the container also destroys every rectangle parented under it.
            Destroy(m_highlightersTransform.gameObject);
        }
        #endregion

        #region Monobehavior Functions
        private void Awake()
        {
            // Awake and Start both fall back to a TextMeshProUGUI on this GameObject when nothing
            // has assigned m_textMesh yet.
            if (m_textMesh == null) { m_textMesh = this.GetComponent<TextMeshProUGUI>(); }
            if (m_textTransform == null && m_textMesh != null) { m_textTransform = m_textMesh.GetComponent<RectTransform>(); }
        }

        private void Start()
        {
            if (m_textMesh == null) { m_textMesh = this.GetComponent<TextMeshProUGUI>(); }
            if (m_textTransform == null) { m_textTransform = m_textMesh.GetComponent<RectTransform>(); }
        }
        #endregion

        #region public API for prefab features
        public void Show()
        {
            // Draws only when no images exist. If the text changes after the first Show, the old
            // rectangles stay until AutoDestroy empties the list.
            if (m_highlightImages == null || m_highlightImages.Count == 0)
            {
                if (m_highlightImages == null) { m_highlightImages = new List<Image>(); }
                if (m_highlightTransform == null) { m_highlightTransform = m_textMesh.rectTransform; }
                switch (m_highlightMode)
                {
                    case HighlightMode.Word:
                        DrawWords();
                        break;

                    case HighlightMode.Line:
                        DrawLines();
                        break;

                    case HighlightMode.Full:
                        // Passes the full string length; DrawCharacters clamps it to the last
                        // parsed character.
                        DrawCharacters(0, m_textMesh.text.Length);
                        break;
                }
            }

            // Resetting m_duration restarts the m_stillTime budget for this showing.
            m_duration = 0f;
            m_isLoopNeed = m_isLoop;
            m_isShowed = true;

            // AnimateOutDone reads m_isAnimationNeed to decide on another fade-in. With
            // m_stillTime and m_fadeIn both 0, the highlight fades in once and then stays.
            if (m_stillTime > 0f || m_fadeIn > 0f) { m_isAnimationNeed = true; }
            else { m_isAnimationNeed = false; }

            foreach (Image i in m_highlightImages)
            {
                i.gameObject.SetActive(true);
                i.color = m_highlightColor;
            }
            // Starting at alpha 0 makes every AnimateIn fade up from invisible.
            m_highlightersGroup.alpha = 0f;
            m_highlightersGroup.gameObject.SetActive(true);

            // Animate in
            AnimateIn();
        }

        public void ShowOrHide()
        {
            // AnimateOutDone can clear m_isShowed once m_stillTime runs out, so the next toggle
            // after that shows the highlight again.
            if (!m_isShowed) { Show(); }
            else { Hide(); }
        }

        // stop highlight
        public void Hide()
        {
            // Clearing both flags before AnimateOut stops AnimateOutDone from starting another
            // fade-in.
            m_isAnimationNeed = false;
            m_isLoopNeed = false;
            m_isShowed = false;
            AnimateOut();
        }

        // destroy highlighter
        private void AutoDestroy()
        {
            // Destroys each rectangle and then the container. Emptying the list makes a later Show
            // draw again.
            foreach (Image i in m_highlightImages)
            {
                Destroy(i.gameObject);
            }
            m_highlightImages.Clear();

            Clear();
        }

        public void DestroyHighLightImmediate()
        {
            AutoDestroy();
        }

        // destroy highlighter after x seconds
        public void DestroyHighLight(float time)
        {
            // Invoke finds AutoDestroy by its name string, so renaming that method silently breaks
            // this delay.
            Invoke("AutoDestroy", time);
        }
        #endregion

        #region control
        /// <summary>
        /// Example, with fade times of 1, m_stillTime 3 and no loop: the first in ends at 1 and
        /// fades out; out ends at 2 and fades in; in ends at 3, clears m_isAnimationNeed and fades
        /// out; out ends at 4, clears m_isShowed and stops.
        /// </summary>
        private void AnimationInDone()
        {
            m_duration += m_fadeIn;

            if (m_stillTime > 0f && m_duration >= m_stillTime)
            {
                m_isAnimationNeed = false;
            }

            // Fades out again while looping or until the still time has run out.
            if (m_isLoopNeed || (m_stillTime > 0f && m_isShowed))
            {
                AnimateOut();
            }
        }

        private void AnimateOutDone()
        {
            // Once the budget is used up, clearing m_isShowed ends the cycle and lets ShowOrHide
            // show the highlight again.
            m_duration += m_fadeOut;

            if (m_stillTime > 0f && m_duration >= m_stillTime)
            {
                m_isAnimationNeed = false;
                m_isShowed = false;
            }

            if (m_isLoopNeed || m_isAnimationNeed)
            {
                AnimateIn();
            }
        }
        #endregion

        #region virtual function
        // override if animation setting need changed, this is default FadeIn
        public virtual void AnimateIn()
        {
            // Fades the whole group up to the highlight colour's alpha; AnimationInDone then
            // decides whether to fade out.
            m_highlightersGroup.DOFade(m_highlightColor.a, m_fadeIn).OnComplete(AnimationInDone);
        }

        // override if animation setting need changed, this is default FadeOut
        public virtual void AnimateOut()
        {
            // Fades the group to 0; AnimateOutDone then decides whether to fade in again.
            m_highlightersGroup.DOFade(0f, m_fadeOut).OnComplete(AnimateOutDone);
        }
        #endregion
    }
}

/*
 * Adds a fading highlight image over a UI object. Create builds a hidden filled Image child that
 * stretches over its parent. Show resets the elapsed time and starts DOTween fades, and the
 * completion callbacks AnimationInDone and AnimateOutDone chain fade-in and fade-out until the
 * accumulated fade time reaches m_stillTime or, when looping, indefinitely. Hide stops the chain
 * by clearing both flags and fading out.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

namespace CYDAVIK.AE.V1
{
    public class ImageHighlight : MonoBehaviour
    {
        private static string CONTAINER_NAME = "ImageHighlightObject";

        //*********************************
        //Public Members
        //*********************************
        [SerializeField]
        public Sprite m_imageToHighlight;
        /// <summary>
        /// Half the extra size added around the parent; with the default 25 by 25, the highlight is
        /// 50 units wider and 50 units taller than the parent.
        /// </summary>
        public Vector2 m_highlightSize = new Vector2(25.0f, 25.0f);
        public float m_stillTime = 0.0f;
        public float m_fadeIn = 0.0f;
        public float m_fadeOut = 0.0f;
        public bool m_isLoop = false;

        //*********************************
        //Private Members
        //*********************************
        private float m_duration = 0.0f;
        private bool m_isAnimationNeed = true;
        private RectTransform m_highlightTransform;
        private Image m_highlightImage;
        private bool m_isShowed = false;
        private bool m_isLoopNeed = false;

        //*********************************
        void Awake()
        {
        }

        //*********************************
        public Image Create(GameObject parent)
        {
            var containerObject = new GameObject(CONTAINER_NAME);
            containerObject.transform.SetParent(parent.transform, false);
            m_highlightImage = containerObject.AddComponent<Image>();
            // The Image is stretched to the parent through anchors 0 to 1, so sizeDelta adds to
            // the parent's size rather than setting it.
            m_highlightImage.type = Image.Type.Filled;
            m_highlightImage.sprite = m_imageToHighlight;
            m_highlightTransform = (RectTransform)containerObject.transform;
            m_highlightTransform.anchorMin = Vector2.zero;
            m_highlightTransform.anchorMax = Vector2.one;
            m_highlightTransform.localPosition = Vector3.zero;
            m_highlightTransform.localScale = Vector3.one;
            m_highlightTransform.sizeDelta = m_highlightSize * 2.0f;
            m_highlightTransform.anchoredPosition = Vector2.zero;
            m_highlightImage.gameObject.SetActive(false);
            return m_highlightImage;
        }

        //*********************************
        public static List<ImageHighlight> CreateFromParent(GameObject parentObject, Sprite highlightSprite, float stillTime, float fadeIn = 0.0f, float fadeOut = 0.0f)
        {
            // The Image list is taken before any highlight is added, so the highlight images
            // created by Show below are not themselves highlighted; the parent's own Image is
            // included.
            Image[] buttons = parentObject.GetComponentsInChildren<Image>();
            List<ImageHighlight> result = new List<ImageHighlight>();
            foreach (var button in buttons)
            {
                var gui = button.gameObject.AddComponent<ImageHighlight>();
                gui.transform.SetParent(button.transform, false);
                gui.transform.SetSiblingIndex(-1);
                gui.transform.localScale = Vector3.one;
                gui.m_imageToHighlight = highlightSprite;
                gui.m_stillTime = stillTime;
                gui.m_fadeIn = fadeIn;
                gui.m_fadeOut = fadeOut;
                gui.Show();
                result.Add(gui);
            }
            return result;
        }

        //*********************************
        public void ShowOrHide()
        {
            if (!m_isShowed)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }

        //*********************************
        public void Show()
        {
            if (m_highlightImage == null)
            {
                Create(gameObject);
            }
            m_duration = 0.0f;
            m_isLoopNeed = m_isLoop;
            m_isShowed = true;

            // With both m_stillTime and m_fadeIn at zero, one instant fade-in runs and the chain
            // stops unless m_isLoop is set.
            if (m_stillTime > 0.0f || m_fadeIn > 0.0f)
            {
                m_isAnimationNeed = true;
            }
            else
            {
                m_isAnimationNeed = false;
            }
            m_highlightImage.gameObject.SetActive(true);
            // Alpha starts at 0 so that the first fade-in always runs from fully transparent to
            // opaque.
            Color32 color = m_highlightImage.color;
            color.a = 0;
            m_highlightImage.color = color;
            AnimateIn();
        }

        //*********************************
        public void Hide()
        {
            m_isAnimationNeed = false;
            m_isLoopNeed = false;
            m_isShowed = false;
            AnimateOut();
        }

        //*********************************
        private void AnimationInDone()
        {
            m_duration += m_fadeIn;
            // With m_stillTime at zero this check never ends the chain, so a positive m_fadeIn
            // keeps cycling until Hide is called.
            if (m_stillTime > 0.0f)
            {
                if (m_duration >= m_stillTime)
                {
                    m_isAnimationNeed = false;
                }
            }
            // Stopping here leaves the highlight fully visible. For example, with still time 3 and
            // fades of 1, the sequence is in (1), out (2), in (3), and it then stays on.
            if (!m_isLoopNeed && !m_isAnimationNeed)
            {
                return;
            }
            AnimateOut();
        }

        //*********************************
        private void AnimateOutDone()
        {
            m_duration += m_fadeOut;
            if (m_stillTime > 0.0f)
            {
                // Stopping here leaves it faded out and marked hidden. For example, with still
                // time 2 and fades of 1, the sequence is in (1), out (2), and it then ends.
                if (m_duration >= m_stillTime)
                {
                    m_isAnimationNeed = false;
                    m_isShowed = false;
                }
            }

            if (!m_isLoopNeed && !m_isAnimationNeed)
            {
                return;
            }
            AnimateIn();
        }

        //*********************************
        public virtual void AnimateIn()
        {
            m_highlightImage.DOFade(1.0f, m_fadeIn).OnComplete(AnimationInDone);
        }

        //*********************************
        public virtual void AnimateOut()
        {
            m_highlightImage.DOFade(0.0f, m_fadeOut).OnComplete(AnimateOutDone);
        }
    }
}

/*
 * Fades an assessment panel in and out through a CanvasGroup with DOTween, and exposes child UI
 * elements that ChildReference and AssetReference fill by path. Awake caches the parent transform
 * and the CanvasGroup, which the fade and enable/disable methods then use. AnimateOut ends by
 * blocking input and destroying the GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UIServices.V1.Interfaces;
using DG.Tweening;

namespace CYDAVIK.AE.V1
{
    public class AssessmentExperienceView : View, IAssessmentExperienceView
    {
        /// <summary>
        /// RGB 50, 161 and 255 with alpha 149/255, about 0.58, so the highlight is partly
        /// transparent.
        /// </summary>
        private static readonly Color _highlightColor = new Color(50.0f / 255.0f, 161.0f / 255.0f, 1, 149.0f / 255.0f);
        private const float FADE_DURATION = 0.1f;
        private CanvasGroup _canvasgroup;

        public Transform UICanvas { get; set; }

        [ChildReference("QuestionCardController")]
        public IQuestionPanelViewController QuestionPanelViewController { get; set; }
        [ChildReference("BackButton")]
        public Button BackButton { get; set; }

        /// <summary>
        /// Uses the same child path as QuestionPanelViewController, read here as a plain
        /// GameObject.
        /// </summary>
        [ChildReference("QuestionCardController")]
        public GameObject QuestionCardControllerObject { get; set; }

        [ChildReference("QuestionCardController/QuestionCardProgressPanel/AssessmentSkillInfo/GroupNameLabel")]
        public TMP_Text GroupNameLabel { get; set; }

        [ChildReference("QuestionCardController/QuestionCardProgressPanel/AssessmentSkillInfo/SkillNameLabel")]
        public TMP_Text SkillNameLabel { get; set; }

        [ChildReference("QuestionCardController/QuestionCardProgressPanel")]
        public GameObject ProgressBarObj { get; set; }

        [ChildReference("QuestionCardController/CardParent/SkipButton")]
        public Button SkipButton { get; set; }

        [ChildReference("QuestionCardController/CardParent/isNoResponse")]
        public Toggle NoResponseToggle { get; set; }

        [AssetReference("AssessmentExperience/image_highlight")]
        public Sprite HighlightImage { get; set; }
        public Color HighlightColor
        {
            get
            {
                return _highlightColor;   
            }
        }

        /// <summary>
        /// Expects a CanvasGroup on this GameObject; every fade and enable/disable method uses this
        /// cached one.
        /// </summary>
        private void Awake()
        {
            UICanvas = transform.parent;
            _canvasgroup = GetComponent<CanvasGroup>();
        }

        public void AnimateIn(bool isResuming, TweenCallback callback)
        {
            _canvasgroup.DOFade(1, FADE_DURATION).OnComplete(callback);
        }

        /// <summary>
        /// After the 0.1 s fade, AnimationOutDone blocks input and destroys the object, so the view
        /// cannot be shown again after this call.
        /// </summary>
        public void AnimateOut()
        {
            _canvasgroup.DOFade(0, FADE_DURATION).OnComplete(AnimationOutDone);
        }

        public void DisablePanel()
        {
            _canvasgroup.blocksRaycasts = false;
            _canvasgroup.interactable = false;
        }
        public void EnablePanel()
        {
            _canvasgroup.blocksRaycasts = true;
            _canvasgroup.interactable = true;
        }
        private void AnimationOutDone()
        {
            DisablePanel();
            Destroy(gameObject);
        }
    }
}

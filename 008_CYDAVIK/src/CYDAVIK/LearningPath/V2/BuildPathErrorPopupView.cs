/*
 * Popup view with a title, body text, an overlay and two call-to-action buttons. Init binds the
 * overlay and both buttons: the two buttons forward to callbacks assigned by the view controller,
 * and the overlay click only logs. Awake attaches a PopupAnimationController, which AnimateUp uses
 * to bring the popup in.
 */
using CYDAVIK.IOC.V1.UI;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CYDAVIK.LearningPath.V2
{
    public class BuildPathErrorPopupView : View, IBuildPathErrorPopupView
    {
        [ChildReference("Overlay")] private Button _overlayButton;

        [ChildReference("DynamicContainer/PopupContainer/Title")] private TMPro.TMP_Text _title;

        [ChildReference("DynamicContainer/PopupContainer/Text")] private TMPro.TMP_Text _text;

        [ChildReference("DynamicContainer/PopupContainer/ButtonPanel/CTAButton_GoTo")]
        private Button _goToButton;

        [ChildReference("DynamicContainer/PopupContainer/ButtonPanel/CTAButton_Continue")]
        private Button _continueButton;

        private PopupAnimationController _animator;

        public Action ContinueButtonClickCallback { get; set; }
        public Action GoToButtonClickCallback { get; set; }

        public override void Init()
        {
            base.Init();
           
            // Clearing listeners first keeps a repeated Init from attaching a handler twice, which
            // would run each callback twice per click.
            _overlayButton.onClick.RemoveAllListeners();
            _overlayButton.onClick.AddListener(OverlayButtonClickHandler);

            _continueButton.onClick.RemoveAllListeners();
            _continueButton.onClick.AddListener(ContinueButtonOnClickHandler);

            _goToButton.onClick.RemoveAllListeners();
            _goToButton.onClick.AddListener(GoToButtonClickHandler);
        }

        public void AnimateUp()
        {
            // Relies on _animator having been added in Awake.
            _animator.AnimateUp();
        }

        private void OverlayButtonClickHandler()
        {
            Debug.Log("BuildPathErrorPopupview.OverlayButtonClickHandler()");
        }

        private void ContinueButtonOnClickHandler()
        {
            // The callback is null until the controller wires it, and the click is ignored in that
            // case.
            if (ContinueButtonClickCallback != null)
            {
                ContinueButtonClickCallback();
            }
        }

        private void GoToButtonClickHandler()
        {
            if (GoToButtonClickCallback != null)
            {
                GoToButtonClickCallback();
            }
        }


        #region Mono

        private void Awake()
        {
            _animator = this.gameObject.AddComponent<PopupAnimationController>();
        }

        /// <summary>
        /// These explicit interface members forward to the MonoBehaviour methods of the same name,
        /// so callers that hold only the interface can run coroutines on this view.
        /// </summary>
        Coroutine ILearningPathView.StartCoroutine(IEnumerator co)
        {
            return StartCoroutine(co);
        }

        void ILearningPathView.StopCoroutine(IEnumerator co)
        {
            StopCoroutine(co);
        }

        #endregion
    }
}

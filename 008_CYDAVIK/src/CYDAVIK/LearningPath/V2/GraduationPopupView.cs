/*
 * Shows the graduation popup. It sets the completion text, fires the up and down animator
 * triggers, and reports continue clicks and hiding through two Action properties that its
 * controller assigns. Init hashes both trigger names once and hooks the continue button, so the
 * animation methods depend on Init having run.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.IOC.V1.UI;
using TMPro;

namespace CYDAVIK.LearningPath.V2
{
    public class GraduationPopupView : View, IGraduationPopupView
    {
        const string ANIMATOR_TRIGGER_UP ="PopupUp";
        const string ANIMATOR_TRIGGER_DOWN="PopupDown";
        
        /// <summary>
        /// Hashes of the trigger names, filled in Init so each animation call skips string hashing.
        /// </summary>
        private int _animhash_trigger_up;
        private int _animhash_trigger_down;
        
        #region Injected Properties

        [ChildReference]
        private Animator _animator;

        [ChildReference("DynamicContainer/PopupContainer/Text")]
        private TMP_Text _levelCompletedText;

        [ChildReference("DynamicContainer/PopupContainer/CTAButton")]
        private Button _continueButton;
        #endregion

        #region Public Properties
        public string LevelCompletedText
        {
            get { return _levelCompletedText.text; }
            set { _levelCompletedText.text = value; }
        }

        public Action OnContinueButtonClicked{ get; set; }
        public Action OnHidePopupCallback{ get; set; }


        #endregion
        

        #region Unity Handlers

        public override void Init()
        {
          base.Init();

          _animhash_trigger_up = Animator.StringToHash(ANIMATOR_TRIGGER_UP);
          _animhash_trigger_down = Animator.StringToHash(ANIMATOR_TRIGGER_DOWN);

          _continueButton.onClick.AddListener(ContinueButtonClicked);
        }

        #endregion

        #region Interface Handlers

        public void AnimateUp()
        {
            _animator.SetTrigger(_animhash_trigger_up);
        }

        public void AnimateDown()
        {
            _animator.SetTrigger(_animhash_trigger_down);

            // Hiding is reported as soon as the down trigger is set, before the animation plays
            // out; the callback must be assigned before this runs.
            OnHidePopupCallback();
        }

        #endregion

        #region Internal Handlers

        private void ContinueButtonClicked()
        {
            // With no handler assigned, a click does nothing.
            if (OnContinueButtonClicked != null)
            {
                OnContinueButtonClicked();
            }
        }

        #endregion

        UnityEngine.Coroutine ILearningPathView.StartCoroutine(IEnumerator co)
        {
            return StartCoroutine(co);
        }

        void ILearningPathView.StopCoroutine(IEnumerator co)
        {
            StopCoroutine(co);
        }
    }
}

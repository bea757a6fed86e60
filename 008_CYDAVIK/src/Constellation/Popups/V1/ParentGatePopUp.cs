/*
 * Runs either the code gate or the swipe gate and reports the outcome through the
 * ParentGatePopUpArgs event. OpenPopup resets success and starts the chosen controller. A
 * controller calls Complete, which stores the result and closes the popup. The event fires only
 * after the close animation completes, following the base hide-or-destroy step. Closing by the
 * back button leaves success false.
 */
using System;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.Core.V1.Settings;
using Constellation.Utils.V1;
using TMPro;
using UnityEngine;

namespace Constellation.Popups.V1
{
    /// <summary>
    /// For use with CYDAVIKPopUp. This popup type requires that you listen for
    /// the callback OnParentGateComplete() to determine whether the user
    /// passed the test or not.
    /// </summary>
    public class ParentGatePopUp : CYDAVIKPopUp
    {
        /// <summary>
        /// Pass to PopUpUtils.OpenParentGateType() to open a specific
        /// ParentGatePopUp type.
        /// </summary>
        public enum ParentGateType
        {
            PARENTGATESWIPE,  //default
            PARENTGATECODE
        }

        public class ParentGatePopUpArgs : PopUpArgs
        {
            public event Action<bool> OnParentGateComplete
            {
                add
                {
                    // Removing before adding keeps a handler registered at most once, however
                    // often it is added.
                    m_onParentGateComplete -= value;
                    m_onParentGateComplete += value;
                }
                remove
                {
                    m_onParentGateComplete -= value;
                }
            }
            private event Action<bool> m_onParentGateComplete;

            public void ParentGateComplete(bool success)
            {
                // Nothing happens when there are no subscribers.
                if (m_onParentGateComplete != null)
                {
                    m_onParentGateComplete(success);
                }
            }
        }

        public TextMeshProUGUI m_header;

        // INTERNAL VARIABLES
        
        private bool success;

        /// <summary>
        /// Set per prefab; without an override, the swipe gate is used.
        /// </summary>
        [SerializeField] protected ParentGateType m_parentGateType = ParentGateType.PARENTGATESWIPE;

        public override void OpenPopup()
        {
            base.OpenPopup();
            success = false;

            //kinda like strategy partern or pattern
            switch (m_parentGateType)
            {
                case ParentGateType.PARENTGATECODE:
                    {
                        GetComponent<ParentGateCodeController>().Show();
                        break;
                    }

                case ParentGateType.PARENTGATESWIPE:
                    {
                        SetHeader();
                        GetComponent<ParentGateSwipeController>().Enable();
                        // ParentGateSwipeController.Awake adds this SwipeManager disabled; it is
                        // enabled here, and the base ClosePopup disables it again.
                        GetComponent<SwipeManager>().enabled = true;
                        break;
                    }
            }
        }

        protected override void OnPopUpCloseAnimationComplete()
        {
            // RemovePopUp runs first. Destroy is deferred to the end of the frame, so the event
            // below still fires.
            base.OnPopUpCloseAnimationComplete();

            if(PopUpArgs != null && PopUpArgs is ParentGatePopUpArgs)
			{
                (PopUpArgs as ParentGatePopUpArgs).ParentGateComplete(success);
			}
        }

        public void Complete(bool success)
        {
            // The result is held until the close animation completes, when it is reported.
            this.success = success;
            ClosePopup();
        }

        private void SetHeader()
        {
            m_header.text = "Parents, swipe right to continue.";
        }
    }
}

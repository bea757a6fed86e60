/*
 * A popup that ignores the native back button and, on close, reports true through the
 * MembershipVerificationPopupArgs event. The report happens as closing starts, before the close
 * animation finishes.
 */
using CYDAVIK.DalneTia.Popups;
using Constellation.Popups.V1;
using System;
using UnityEngine;

public class MembershipVerificationPopUp : CYDAVIKPopUp
{
    private const string TEACHER_HEADER = "Save Your Tickets";
    private const string TEACHER_HEADER_KEY = "titleteachersmembershipverification";
    private const string TEACHER_MESSAGE = "It is time to save your Tickets! Click OK to add them to your ABCmouse account now.";
    private const string TEACHER_MESSAGE_KEY = "instructionsteachermembershipverification";
    private const string PARENT_HEADER = "Membership Verification";
    private const string PARENT_HEADER_KEY = "titleparentsmembershipverification";
    private const string PARENT_MESSAGE = "Please go online so we can briefly verify your member status.";
    private const string PARENT_MESSAGE_KEY = "instructionsparentsmembershipverification";

    public class MembershipVerificationPopupArgs : PopUpArgs
    {
        public event Action<bool> OnMembershipVerificationComplete
        {
            add
            {
                // Removing before adding keeps a handler registered at most once.
                m_onMembershipVerificationComplete -= value;
                m_onMembershipVerificationComplete += value;
            }
            remove
            {
                m_onMembershipVerificationComplete -= value;
            }
        }

        private event Action<bool> m_onMembershipVerificationComplete;

        public void MembershipVerificationComplete(bool success)
        {
            // Nothing happens when there are no subscribers.
            if (m_onMembershipVerificationComplete != null)
            {
                m_onMembershipVerificationComplete(success);
            }
        }
    }

    //Block back button press
    public override void HandleSC(NativeBackButtonPressedSC command)
    {
        //Intentionally left empty
    }

    public override void OpenPopup()
    {
        base.OpenPopup();
    }

    public override void ClosePopup()
    {
        base.ClosePopup();
        // True is reported on every close, when the args are of this type.
        if (PopUpArgs != null && PopUpArgs is MembershipVerificationPopupArgs)
        {
            (PopUpArgs as MembershipVerificationPopupArgs).MembershipVerificationComplete(true);
        }
    }

    #region Dynamic Translations

    private void UpdateCopy()
    {
    }

    #endregion
}

/*
 * Shows two confirmation modals on the HUD layer: one asking the user to confirm skipping a skill,
 * and one reporting that assessment content failed to load and offering an exit. Each method fills
 * a parameters object with fixed text and the caller's accept callback. It then creates the popup
 * on the layer returned by UILayer.Find, registers it with ShowModal and calls Show. The network
 * popup also logs an error first.
 */
#region

using System;
using CYDAVIK.Assessments.V1;
using CYDAVIK.Assessments.V1.UI;
using CYDAVIK.AE.V1.UI;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.Core.V1.UI;

#endregion

namespace CYDAVIK.AE.V1
{
    public class AssessmentExperienceModalService : IAssessmentExperienceModalService
    {
        #region Public Methods

        public SkipSkillPopup ShowSkipSkillPopup(Action onSkipCallback)
        {
            Modal.Parameters parameters = new Modal.Parameters
            {
                m_title = "Are you sure you want to skip skill?",
                m_message = "The remaining questions for this skill will be scored as incorrect.",
                m_acceptCallback = onSkipCallback
            };

            SkipSkillPopup skipSkillPopup = SkipSkillPopup.Create(UILayer.Find(), parameters);
            UILayer.Find().ShowModal(skipSkillPopup);
            skipSkillPopup.Show();
            
            // The popup is returned but not stored here, so only the caller can hold on to it.
            return skipSkillPopup;
        }
        
        public ConfirmPopup ShowNetworkFailedPopup(Action onAccept)
        {
            CYDAVIKLog.LogError(AssessmentLogCat.WebServices, "Network Failed Popup");
            ConfirmPopup.ConfirmPopUpParameters parameters = new ConfirmPopup.ConfirmPopUpParameters
            {
                m_message = "Content in this assessment failed to load.\n\nWould you like to return to the Assessment Center?",
                m_acceptText = "Exit Assessment",
                m_title = string.Empty,
                m_acceptCallback = onAccept
            };
            
            ConfirmPopup confirmPopup = ConfirmPopup.Create(UILayer.Find(), parameters);
            UILayer.Find().ShowModal(confirmPopup);
            confirmPopup.Show();

            
            // The caller decides what accepting means; this method only wires onAccept to the exit
            // button.
            return confirmPopup;
        }

        #endregion Public Methods
    }
}

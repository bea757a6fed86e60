/*
 * Opens a swipe parent gate when the serialized button is clicked. On a successful swipe it
 * records the success through the offline-experience tracker and then opens the logout
 * confirmation window. A failed or cancelled swipe does nothing. The click handler is attached in
 * OnEnable and removed in OnDisable, so a disabled handler ignores clicks.
 */
using CYDAVIK.DalneTia;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.OfflineExperience.V2.Analytics;
using Constellation.Popups.V1;
using UnityEngine;

namespace CYDAVIK.OfflineExperience
{
    /// <summary>
    /// Deals with parent gate confirmation
    /// </summary>
    public class ParentGateHandler : MonoBehaviour
    {
        [SerializeField]
        private OfflineExperienceAnimatedButton _parentGateButton;

        private OfflineExperienceTracker _tracker;

        private void Awake()
        {
            _tracker = new OfflineExperienceTracker();
        }

        private void OnEnable()
        {
            _parentGateButton.OnClick += OpenParentGate;
        }

        private void OnDisable()
        {
            _parentGateButton.OnClick -= OpenParentGate;
        }

        private void OpenParentGate()
        {
            PopUpUtils.OpenParentGateType(ParentGatePopUp.ParentGateType.PARENTGATESWIPE, OnSwipeSuccess);
        }

        private void OnSwipeSuccess(bool success)
        {
            if (success)
            {
                _tracker.ParentGateSuccess();

                WindowsManager.instance.OpenLogoutConfirmation();
            }
        }
    }
}

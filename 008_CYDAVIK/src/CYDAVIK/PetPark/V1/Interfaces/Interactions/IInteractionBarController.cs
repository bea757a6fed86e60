using System;
using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine;

namespace CYDAVIK.PetPark.V1.Interfaces.Interactions
{
    public delegate void InteractionBarControllerEventHandler(string interactionType);

    /// <summary>
    /// Contract with a class which handles behavior for the Interaction bar, navigating between activities
    /// </summary>
    public interface IInteractionBarController : IViewController
    {
        /// <summary>
        /// Call Populate before showing the bar; the callback signals that the buttons exist.
        /// </summary>
        void Populate(Action setupCompleteCallback);
        void UpdateMoodInfo();
        void UpdateNextActivityInfo();
        /// <summary>
        /// Returns the button for an interaction type, such as a target for the pointer.
        /// </summary>
        GameObject GetButton(string interactionType);
        void SetButtonEnabled(string interactionType, bool value);
        void Show(Action completeCallback = null);
        void Hide();
        /// <summary>
        /// Stops pointer input without hiding the bar, for use during animations.
        /// </summary>
        void SetPointerEventsEnabled(bool enabled);
        event InteractionBarControllerEventHandler InteractionButtonClicked;
    }
}

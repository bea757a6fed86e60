/*
 * Declares the service that shows the Pet Park's three modals: first pet choice, activity badge
 * and pet level-up. Each Show method takes its data, parameterless callbacks and a parent
 * Transform, and a settable defaultParent Transform sits alongside them.
 */
using CYDAVIK.PetPark.V1.Interfaces.Modals;
using UnityEngine;

namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// Contract for the Modal Service in the Pet Park.
    /// </summary>
    public interface IPetParkModalService
    {
        Transform defaultParent { get; set; }
        void CleanUp();

        /// <summary>
        /// The first pet modal takes only an accept callback, unlike the two below, which also take
        /// a cancel callback.
        /// </summary>
        void ShowFirstPetModal(IPetParkGetFirstPetPayload payload, PetParkFirstPetModalAcceptHandler acceptedCallback, Transform parent);

        void ShowActivityBadgeModal(IPetInfo petInfo,
            PetParkActivityBadgeModalResponseHandler acceptedCallback,
            PetParkActivityBadgeModalResponseHandler cancelCallback, Transform parent);

        void ShowPetLevelUpModal(IPetInfo petInfo,
            PetParkLevelUpPetModalResponseHandler acceptCallback,
            PetParkLevelUpPetModalResponseHandler cancelCallback, Transform parent);
    }
}

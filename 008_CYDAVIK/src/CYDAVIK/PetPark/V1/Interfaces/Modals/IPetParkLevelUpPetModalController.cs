using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine;

namespace CYDAVIK.PetPark.V1.Interfaces.Modals
{
    /// <summary>
    /// Expected handler for the event of the Level Up Modal being cancelled
    /// </summary>
    public delegate void PetParkLevelUpPetModalResponseHandler();
    
    /// <summary>
    /// Contract for the controller for the level up modal opened when the child beats the top level of achievements in a pet
    /// </summary>
    public interface IPetParkLevelUpPetModalController : IViewController
    {
        /// <summary>
        /// Unlike the activity badge modal, this one takes its parent directly.
        /// </summary>
        void Show(IPetInfo petInfo,
            PetParkLevelUpPetModalResponseHandler acceptCallback,
            PetParkLevelUpPetModalResponseHandler cancelCallback,
            Transform parent);
    }
}

using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine.UI;

namespace CYDAVIK.PetPark.V1.Interfaces.Modals
{
    /// <summary>
    /// Contract for the View for the level up modal opened when the child beats the top level of achievements in a pet
    /// </summary>
    public interface IPetParkLevelUpPetModalView : IView
    {
        /// <summary>
        /// Holds the badges earned at the top level.
        /// </summary>
        UnityEngine.Transform BadgesContainer { get; set; }
        
        UnityEngine.GameObject Accept { get; set; }
        
        UnityEngine.GameObject Cancel { get; set; }
        
        Button Close { get; set; }
        
        Button Overlay { get; set; }
    }
}

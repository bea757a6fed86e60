using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine.UI;

namespace CYDAVIK.PetPark.V1.Interfaces.Modals
{
    /// <summary>
    /// Contract for the View of a Select Pet Card which appears in the Select Pet Modal within the Pet Park game
    /// </summary>
    public interface IPetParkFirstPetCardView : IView
    {
        /// <summary>
        /// Only the image is exposed; the name comes from the payload.
        /// </summary>
        Image PetImage { get; set; }
    }
}

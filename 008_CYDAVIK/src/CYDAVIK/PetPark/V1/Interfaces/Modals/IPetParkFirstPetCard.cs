using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.PetPark.V1.Interfaces.Modals
{
    /// <summary>
    /// Expected handler to handle a click event on a select pet card in the Pet Park game
    /// </summary>
    /// <param name="petInfo">Data for the pet</param>
    public delegate void PetParkFirstPetCardHandler(IPetParkFirstPetInfo petInfo);
    
    /// <summary>
    /// Contract for the controller for a select pet card
    /// </summary>
    public interface IPetParkFirstPetCard : IViewController
    {
        /// <summary>
        /// clickCallback receives the card's pet info.
        /// </summary>
        void Populate(IPetParkFirstPetInfo petInfo, PetParkFirstPetCardHandler clickCallback);
    }
}

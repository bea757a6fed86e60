using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.PetPark.V1.Interfaces
{    
    /// <summary>
    /// Pets are identified by a long id, matching the sku type.
    /// </summary>
    public delegate void PetSelectedHandler(long petId);
    
    /// <summary>
    /// Contract with a class which handles all behavior for a pet card in the Pet Selector in the Pet Park
    /// </summary>
    public interface IPetParkSelectPetCard : IViewController
    {
        event PetSelectedHandler PetSelected;

        /// <summary>
        /// Populate takes raw payload data; UpdateInfo refreshes the card from model data
        /// afterwards.
        /// </summary>
        void Populate(IPetInfoPayload petInfoPayload);
        void UpdateInfo(IPetInfo petInfo);
        /// <summary>
        /// Disable keeps the card visible but stops PetSelected from being raised.
        /// </summary>
        void Disable();
    }
}

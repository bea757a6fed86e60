using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.PetPark.V1.Interfaces.Modals
{
    
    /// <summary>
    /// Handler definition for the first modal being sent
    /// </summary>
    public delegate void PetParkFirstPetModalAcceptHandler();
    
    /// <summary>
    /// Contract with the controller for the modal which appears when no pets are found within the Pet Park
    /// </summary>
    public interface IPetParkFirstPetModalController : IViewController
    {
        /// <summary>
        /// Accept takes no arguments; the chosen pet is not passed back through it.
        /// </summary>
        void Show(IPetParkGetFirstPetPayload payload, PetParkFirstPetModalAcceptHandler acceptedCallback);
    }
}

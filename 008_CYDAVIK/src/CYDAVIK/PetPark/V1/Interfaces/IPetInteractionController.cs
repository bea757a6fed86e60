/*
 * Starts pet interactions by key through StartInteraction, prepares special interaction audio, and
 * raises InteractionComplete for finished interactions.
 */
namespace CYDAVIK.PetPark.V1.Interfaces
{
    using CYDAVIK.AnimationLayer.V1.Interfaces;
    using CYDAVIK.PetPark.V1.Interfaces.Interactions;
    using CYDAVIK.UIServices.V1.Interfaces;

    public interface IPetInteractionController : IViewController, IPetParkUIController
    {
        event PetActionControllerEventHandler InteractionComplete;

        void SetupSpecialInteractionAudio();
        void StartInteraction(string interactionKey);
    }
}

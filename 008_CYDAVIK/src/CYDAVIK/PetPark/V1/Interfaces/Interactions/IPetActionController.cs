using CYDAVIK.UIServices.V1.Interfaces;
using System;

namespace CYDAVIK.PetPark.V1.Interfaces.Interactions
{
    /// <summary>
    /// Expected delegate for a handler on the pet action controller
    /// </summary>
    /// <param name="interactionType">String ref to the selected interaction type</param>
    public delegate void PetActionControllerEventHandler(string interactionType);

    /// <summary>
    /// Contract with the main controller class for the Pet Interactions
    /// </summary>
    public interface IPetActionController : IViewController
    {
        /// <summary>
        /// The callback receives the interaction type once the action finishes.
        /// </summary>
        void Begin(PetActionControllerEventHandler callback);
        /// <summary>
        /// Call after the callback so the action's views can be torn down.
        /// </summary>
        void CleanUp();
    }
}

using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// Main UI Controller for the Pet Park Game
    /// </summary>
    public interface IPetParkController : IViewController
    {
        /// <summary>
        /// Go to Next Activity in the Lesson
        /// </summary>
        void GoToNextActivity();
    }
}

using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.PetPark.V1.Interfaces.Interactions
{
    /// <summary>
    /// Contract for a View for the different Pet Actions within the Pet Park
    /// </summary>
    public interface IPetActionView : IView
    {
        /// <summary>
        /// Kill ends the action view immediately.
        /// </summary>
        void Kill();
    }
}

using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// Contract with a class which handlers behavior for the Canvas which is used by all UI components
    /// </summary>
    public interface IPetParkUICanvasController : IViewController
    {
        /// <summary>
        /// Tracked controllers report their busy state, and the canvas can block input while any of
        /// them is busy.
        /// </summary>
        void Track(IPetParkUIController uiController);
        void Untrack(IPetParkUIController uiController);
    }
}

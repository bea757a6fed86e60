namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// isBusy is true while a resource load is in progress.
    /// </summary>
    public delegate void PetParkControllerStateChangeHandler(bool isBusy);

    /// <summary>
    /// Contract for a Class which handles behavior for a UI controller which tries to load resources
    /// </summary>
    public interface IPetParkUIController
    {
        /// <summary>
        /// Raised when IsBusy flips; handlers should read the argument rather than poll.
        /// </summary>
        event PetParkControllerStateChangeHandler BusyStateChanged;
        bool IsBusy { get; }
    }
}

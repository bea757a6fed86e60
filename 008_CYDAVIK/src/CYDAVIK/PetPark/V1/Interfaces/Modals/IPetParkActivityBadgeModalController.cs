using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.PetPark.V1.Interfaces.Modals
{
    /// <summary>
    /// Expected event handler for the modal for the activity badge.
    /// </summary>
    public delegate void PetParkActivityBadgeModalResponseHandler();

    /// <summary>
    /// Contract for the Controller of the modal which appears when the user clicks a badge in the pet profile page
    /// </summary>
    public interface IPetParkActivityBadgeModalController : IViewController
    {
        /// <summary>
        /// Both callbacks share one delegate type and take no arguments.
        /// </summary>
        void Show(IPetInfo petInfo, PetParkActivityBadgeModalResponseHandler acceptedCallback, PetParkActivityBadgeModalResponseHandler cancelCallback);
    }
}

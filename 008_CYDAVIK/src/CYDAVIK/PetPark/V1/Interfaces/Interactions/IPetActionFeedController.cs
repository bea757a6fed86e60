namespace CYDAVIK.PetPark.V1.Interfaces.Interactions
{
    /// <summary>
    /// Contract for the controller of the feed pet action
    /// </summary>
    public interface IPetActionFeedController : IPetActionController
    {
    }
}

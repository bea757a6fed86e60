namespace CYDAVIK.PetPark.V1.Interfaces.Interactions
{
    /// <summary>
    /// Contract for the controller of the celebrate pet action
    /// </summary>
    public interface IPetActionCelebrateController : IPetActionController
    {
    }
}

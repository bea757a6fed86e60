namespace CYDAVIK.PetPark.V1.Interfaces.Interactions
{
    /// <summary>
    /// Contract for the controller of the wash pet action
    /// </summary>
    public interface IPetActionWashController : IPetActionController
    {
    }
}

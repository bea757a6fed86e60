namespace CYDAVIK.PetPark.V1.Interfaces.Interactions
{
    /// <summary>
    /// Contract for the controller of the learn pet action
    /// </summary>
    public interface IPetActionLearnController : IPetActionController
    {
    }
}

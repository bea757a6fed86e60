namespace CYDAVIK.PetPark.V1.Interfaces.Interactions
{
    /// <summary>
    /// Contract for the controller of the petting pet action
    /// </summary>
    public interface IPetActionPettingController : IPetActionController
    {
    }
}

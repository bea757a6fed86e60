namespace CYDAVIK.PetPark.V1.Interfaces.Interactions
{
    /// <summary>
    /// Contract for the controller of the play pet action
    /// </summary>
    public interface IPetActionPlayController : IPetActionController
    {
    }
}

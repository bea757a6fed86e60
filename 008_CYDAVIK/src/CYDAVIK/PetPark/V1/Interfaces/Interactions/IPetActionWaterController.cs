namespace CYDAVIK.PetPark.V1.Interfaces.Interactions
{
    /// <summary>
    /// Contract for the controller of the water pet action
    /// </summary>
    public interface IPetActionWaterController : IPetActionController
    {
    }
}

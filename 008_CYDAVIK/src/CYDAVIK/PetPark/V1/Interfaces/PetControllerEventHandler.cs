namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// Expected handler for events raised by the Pet Controller
    /// </summary>
    public delegate void PetControllerEventHandler();
}

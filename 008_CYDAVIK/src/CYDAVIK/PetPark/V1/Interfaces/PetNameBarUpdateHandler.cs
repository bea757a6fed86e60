namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// Expected handler for an update of the pet name bar
    /// </summary>
    public delegate void PetNameBarUpdateHandler();
}

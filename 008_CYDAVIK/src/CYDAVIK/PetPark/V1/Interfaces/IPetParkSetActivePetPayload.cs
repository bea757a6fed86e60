namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// Contract for the data returned from the server when calling PetParkSkusServerEndpoint.SET_ACTIVE_PET
    /// </summary>
    public interface IPetParkSetActivePetPayload
    {
        /// <summary>
        /// Id of the pet the server now treats as active.
        /// </summary>
        long ActivePet { get; }
    }
}

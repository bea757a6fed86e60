namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// Contract for the data returned from the server when calling PetParkSkusServerEndpoint.GET_OWNED_PETS
    /// </summary>
    public interface IPetParkOwnedPetsPayload
    {
        /// <summary>
        /// Each entry has the same shape as ActivePet in the info payload.
        /// </summary>
        IPetInfoPayload[] OwnedPets { get; }
    }
}

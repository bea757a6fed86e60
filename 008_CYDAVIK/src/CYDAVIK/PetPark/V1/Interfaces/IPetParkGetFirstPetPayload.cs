namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// Contract for the data returned from the server when calling PetParkSkusServerEndpoint.GET_FIRST_PET
    /// </summary>
    public interface IPetParkGetFirstPetPayload
    {
        /// <summary>
        /// A method rather than a property, so each call may build the array; the array may be
        /// empty.
        /// </summary>
        IPetParkFirstPetInfo[] PetOptions();
    }
}

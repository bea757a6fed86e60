namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// List of endpoints used by the Pet Park game to communicate with FrontEndApi and CMS-Pet_Park Data Server
    /// </summary>
    public interface IPetParkEndpoints
    {
        /// <summary>
        /// Endpoint names used as keys when calling the data server; the actual paths live in the
        /// implementation.
        /// </summary>
        string GET_UNITY_ASSETS { get; }
        string GET_PLATFORM_STORE { get; }
        string GET_INFO { get; }
        string SAVE_NAME { get; }
        string INTERACTION_COMPLETE { get; }
        string GET_FIRST_PET { get; }
        string GET_OWNED_PETS { get; }
        string ADD_PET { get; }
        string SET_ACTIVE_PET { get; }        
        
        /// <summary>
        /// Releases the endpoint set once the Pet Park closes.
        /// </summary>
        void CleanUp();
        
    }
}

using CYDAVIK.WebServices.V1;

namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// Contract for the data returned from the server when calling PetParkSkusServerEndpoint.SAVE_NAME
    /// </summary>
    public interface IPetParkSaveNamePayload
    {
        /// <summary>
        /// The server may change the name, so show AcceptedName rather than what was typed.
        /// </summary>
        string AcceptedName { get; set; }
        /// <summary>
        /// Check Error before relying on AcceptedName.
        /// </summary>
        ErrorCode Error { get; }
    }
}

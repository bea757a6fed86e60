/*
 * Payload carrying the same two dictionaries as IInteractionInfo plus an InteractionTypes array.
 */
namespace CYDAVIK.PetPark.V1.Interfaces
{
    using System.Collections.Generic;

    public interface IInteractionInfoPayload
    {
        Dictionary<string, IInteractionInfoData> Interactions { get; }
        Dictionary<string, string> CommonAudio { get; }
        string[] InteractionTypes { get; }
    }
}

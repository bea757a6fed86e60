/*
 * String-keyed interaction data plus common audio; IInteractionInfoPayload adds a type list.
 */
namespace CYDAVIK.PetPark.V1.Interfaces
{
    using System.Collections.Generic;

    public interface IInteractionInfo
    {
        Dictionary<string, IInteractionInfoData> Interactions { get; }
        Dictionary<string, string> CommonAudio { get; }
    }
}

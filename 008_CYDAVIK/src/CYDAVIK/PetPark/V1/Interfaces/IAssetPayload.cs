/*
 * Asset info as a dictionary of string dictionaries, keyed by string at both levels.
 */
namespace CYDAVIK.PetPark.V1.Interfaces
{
    using System.Collections.Generic;

    public interface IAssetPayload
    {
        Dictionary<string, Dictionary<string, string>> ASSET_INFO { get; }
    }
}

/*
 * Exposes asset info as a two-level string map: an outer key to an inner key-value dictionary.
 */
using System.Collections.Generic;

namespace CYDAVIK.Store.Interface
{
    public interface IAssetPayload
    {

        Dictionary<string, Dictionary<string, string>> ASSET_INFO { get; }

    }

}

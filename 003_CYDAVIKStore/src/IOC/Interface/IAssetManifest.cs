/*
 * Describes one downloadable asset bundle: name, key, url, version, crc, storage priority and
 * whether it is required.
 */
namespace CYDAVIK.Store.IOC.Interface
{
    public interface IAssetManifest
    {
        string name {get;set;}
        string key {get;set;}
        string url {get;set;}
        bool isRequired {get;set;}
        int storagePriority {get;set;}
        uint crc {get;set;}
        int version {get;set;}
    }
}

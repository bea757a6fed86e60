namespace CYDAVIK.Bundles.V2 {
    /// <summary>
    /// One entry of the bundle list written at build time (AssetBundles.json); keyTemp holds the
    /// file extension split off pathToBundle when the list is read.
    /// </summary>
    public class BundleDescription {
        public string key;
        public string keyTemp;
        public string pathToBundle;
        public uint crc;
        public int version;
        public bool isPermanent;
        public bool isRequired;
    }
}
